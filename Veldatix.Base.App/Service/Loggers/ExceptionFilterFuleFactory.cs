/*
 * Supplies the rule list used to classify exceptions for logging. Each rule says whether it
 * matches, whether the exception should be ignored, and what error code to report.
 * DefaultExceptionFilterRule matches anything and is placed last, so it covers whatever the
 * earlier rules do not.
 */
using System.Collections.Generic;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Service.Exceptions;
using SQLite;

namespace Veldatix.Base.App.Service.Loggers
{
    public class ExceptionFilterFuleFactory : IExceptionFilterRuleFactory
    {
        public IEnumerable<IExceptionFilterRule> GetExceptionFilterRules()
        {
            return new IExceptionFilterRule[]
            {
                new NoNetworkExceptionFilterRule(),
                new UnauthorizedExceptionFilterRule(),
                new SqliteExceptionFilterRule(),
                new PlatformExceptionFilterRule(),
                new ServerInvalidOperationExceptionFilterRule(),
                new DefaultExceptionFilterRule()
            };
        }
    }

    internal class NoNetworkExceptionFilterRule : ExceptionFilterRuleBase<NoNetworkException>
    {
        public override bool ShouldIgnore(NoNetworkException exception)
        {
            // Network failures are ignored unless the message contains "SSL handshake aborted".
            // The inner exception's message is checked when there is one, otherwise the outer one.
            // A reported one always gets servererror-ssl.
            if ((exception.InnerException ?? exception).Message.Contains("SSL handshake aborted"))
                return false;

            return true;
        }

        public override string CreateErrorCode(NoNetworkException exception)
        {
            return "servererror-ssl";
        }
    }

    internal class UnauthorizedExceptionFilterRule : ExceptionFilterRuleBase<UnauthorizedException>
    {
        public override bool ShouldIgnore(UnauthorizedException exception)
        {
            // Unauthorized exceptions are never reported.
            return true;
        }

        public override string CreateErrorCode(UnauthorizedException exception)
        {
            return Uncategorized;
        }
    }

    internal class SqliteExceptionFilterRule : ExceptionFilterRuleBase<SQLiteException>
    {
        public override bool ShouldIgnore(SQLiteException exception)
        {
            return false;
        }

        public override string CreateErrorCode(SQLiteException exception)
        {
            // Example: a Result of Busy gives sqlite-busy; a null exception yields plain sqlite-.
            return $"sqlite-{exception?.Result}".ToLowerInvariant();
        }
    }

    internal class PlatformExceptionFilterRule : ExceptionFilterRuleBase<PlatformException>
    {
        public override bool ShouldIgnore(PlatformException exception)
        {
            // Only the Android startActivity-outside-an-Activity message is ignored; all other
            // platform exceptions are reported as platform-uncategorized.
            return exception.Message.Contains("Calling startActivity() from outside of an Activity");
        }

        public override string CreateErrorCode(PlatformException exception)
        {
            return $"platform-{Uncategorized}";
        }
    }

    internal class ServerInvalidOperationExceptionFilterRule : ExceptionFilterRuleBase<System.InvalidOperationException>
    {
        public override bool ShouldIgnore(System.InvalidOperationException exception)
        {
            return false;
        }

        /// <summary>
        /// Narrows the default type check. Only an InvalidOperationException whose message contains
        /// "500 (Internal Server Error)", in any case, matches; other ones fall to later rules.
        /// </summary>
        public override bool IsMatch(System.Exception exception)
        {
            return IsTypeMatch(exception) &&
                exception.Message.ToLower().Contains("500 (Internal Server Error)".ToLower());
        }

        public override string CreateErrorCode(System.InvalidOperationException exception)
        {
            return "servererror-500";
        }
    }

    internal class DefaultExceptionFilterRule : IExceptionFilterRule
    {
        /// <summary>
        /// Kept as its own constant because this class implements the interface directly rather
        /// than deriving from ExceptionFilterRuleBase.
        /// </summary>
        public const string Uncategorized = "uncategorized";

        public bool IsMatch(System.Exception exception)
        {
            return true;
        }

        public bool ShouldIgnore(System.Exception exception)
        {
            return false;
        }

        public string CreateErrorCode(System.Exception exception)
        {
            return Uncategorized;
        }
    }
}
