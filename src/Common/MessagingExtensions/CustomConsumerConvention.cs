/*
 * Lets MassTransit bind consumers by their IMessageHandler<T> interfaces: the convention lists one
 * message type per such interface, each type builds connectors around a filter, and the filter
 * casts the consumer and calls its Handle before passing the context on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GreenPipes;
using MassTransit;
using MassTransit.ConsumeConnectors;

namespace Pegasus.Common.MessagingExtensions.MassTransit
{
    /// <summary>
    /// A consumer that handles messages of a type.
    /// </summary>
    public interface IMessageHandler<in TMessage>
    {
        /// <summary>
        /// Runs synchronously inside the pipe; an exception thrown here leaves Send before the rest
        /// of the pipe runs.
        /// </summary>
        void Handle(TMessage message);
    }

    /// <summary>
    /// Binds to a consumer each message type for which it implements <see cref="IMessageHandler{TMessage}"/>.
    /// </summary>
    public class CustomConsumerConvention : IConsumerConvention
    {
        public IConsumerMessageConvention GetConsumerMessageConvention<T>() where T : class
        {
            return new MessageHandlerConvention<T>();
        }

        private class MessageHandlerConvention<TConsumer> : IConsumerMessageConvention where TConsumer : class
        {
            public IEnumerable<IMessageInterfaceType> GetMessageTypes()
            {
                // A consumer that implements IMessageHandler<A> and IMessageHandler<B> yields
                // MessageHandlerType<A> and MessageHandlerType<B>, and one with no such interface
                // yields nothing; a value-type message argument makes MakeGenericType throw,
                // because of the class constraint.
                return typeof(TConsumer).GetInterfaces()
                    .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IMessageHandler<>))
                    .Select(i => (IMessageInterfaceType)Activator.CreateInstance(
                        typeof(MessageHandlerType<>).MakeGenericType(i.GetGenericArguments())));
            }
        }

        private class MessageHandlerType<TMessage> : IMessageInterfaceType where TMessage : class
        {
            public Type MessageType => typeof(TMessage);

            public IConsumerMessageConnector<T> GetConsumerConnector<T>() where T : class
            {
                // The consumer connector and the instance connector below wrap the same kind of
                // filter, so both ways of consuming end in Handle.
                return new ConsumerMessageConnector<T, TMessage>(new MessageHandlerFilter<T, TMessage>());
            }

            public IInstanceMessageConnector<T> GetInstanceConnector<T>() where T : class
            {
                return new InstanceMessageConnector<T, TMessage>(new MessageHandlerFilter<T, TMessage>());
            }
        }

        /// <summary>
        /// Hands the message to the consumer's Handle method.
        /// </summary>
        private class MessageHandlerFilter<TConsumer, TMessage> : IFilter<ConsumerConsumeContext<TConsumer, TMessage>>
            where TConsumer : class where TMessage : class
        {
            /// <summary>
            /// The cast holds because the consumer was listed for TMessage only through
            /// IMessageHandler&lt;TMessage&gt;.
            /// </summary>
            public Task Send(ConsumerConsumeContext<TConsumer, TMessage> context, IPipe<ConsumerConsumeContext<TConsumer, TMessage>> next)
            {
                ((IMessageHandler<TMessage>)context.Consumer).Handle(context.Message);
                return next.Send(context);
            }

            public void Probe(ProbeContext context)
            {
                context.CreateFilterScope("messageHandler");
            }
        }
    }
}
