// Stand-in for the platform's security and notification interfaces, and a plain sign-in service in
// place of the platform's: it accepts the current OS account without a form and writes each audit
// event to the log.
using System;
using Prism.Events;
using SecurityInterfaces;
using Serilog;

namespace NanoDropOne.Clients.Core.Interfaces.Security
{
    /// <summary>
    /// Where the data security of the client is managed.
    /// </summary>
    public enum DataSecurityEntitlement
    {
        None,
        Local,
        Distributed
    }

    /// <summary>
    /// Signs the user in and keeps the audit trail.
    /// </summary>
    public interface ISecurityService
    {
        bool AuthenticateUser();

        void AddAuditEvent(AuditEventId eventId, AuditEventCategory category, AuditEventSeverity severity, string details);
    }

    /// <summary>
    /// Accepts the current OS account and writes audit events to the log.
    /// </summary>
    public class CurrentUserSecurityService : ISecurityService
    {
        public bool AuthenticateUser()
        {
            Log.Logger.Information("Signed in as {User}", Environment.UserName);
            return true;
        }

        public void AddAuditEvent(AuditEventId eventId, AuditEventCategory category, AuditEventSeverity severity, string details)
        {
            Log.Logger.Information("Audit event {EventId} ({Category}, {Severity}) by {User}: {Details}",
                eventId, category, severity, Environment.UserName, details);
        }
    }
}

namespace SecurityInterfaces
{
    public enum AuditEventId
    {
        PegasusClientShutdown
    }

    public enum AuditEventCategory
    {
        Operational
    }

    public enum AuditEventSeverity
    {
    }
}

namespace NanoDropOne.Clients.Core.Interfaces.Notifications
{
    /// <summary>
    /// Tells the main window about navigation, such as "ReloadTabNavigationIndexes".
    /// </summary>
    public class NotifyNavigationEvent : PubSubEvent<string>
    {
    }
}
