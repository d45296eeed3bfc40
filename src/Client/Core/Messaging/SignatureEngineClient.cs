namespace Pegasus.Client.Core.Messaging
{
    /// <summary>
    /// Client of the signature engine; no message of it is handled yet, so it binds none.
    /// </summary>
    public interface ISignatureEngineClient
    {
    }

    public class SignatureEngineClient : ISignatureEngineClient
    {
    }
}
