/*
 * Describes one numeric telemetry measurement: a LogEventName, a long Value, a Unit string and
 * AdditionalInformation. The Time and Quantity factories add the subject text to the information
 * through AddMessage. Time then uses Timing with the unit "ms", and Quantity uses Quantity with
 * the unit "x". Subjects supplies standard subject strings to pass to these factories.
 */
using Veldatix.Base.Shared.Model.Services;

namespace Veldatix.Base.App.Interface.Services.Logging
{
    public class TelemetryEvent
    {
        public readonly LogEventName LogEventName;
        public readonly long Value;
        public readonly string Unit;

        public TelemetryEvent(LogEventName logEventName, long value, string unit, AdditionalInformation additionalInformation = null)
        {
            LogEventName = logEventName;
            Value = value;
            Unit = unit;
            // A null argument becomes an empty instance, so AdditionalInformation is never null.
            AdditionalInformation = additionalInformation ?? new AdditionalInformation();
        }

        public AdditionalInformation AdditionalInformation { get; }

        public static class Subjects
        {
            public static string PersistEntities(string entityName)
            {
                // For example, the entity name "Orders" yields "PersistEntities-Orders".
                return "PersistEntities-" + entityName;
            }

            public static string PersistEntities<T>()
            {
                // Uses Type.Name, which has no namespace; a generic type keeps its arity suffix,
                // so List<int> yields "PersistEntities-List`1".
                return PersistEntities(typeof(T).Name);
            }

            public static string PullCommonData
            {
                get { return "PullCommonData"; }
            }

            public static string PageNavigation
            {
                get { return "PageNavigation"; }
            }

            public static string PageNavigationBack
            {
                get { return "PageNavigationBack"; }
            }
        }

        public static TelemetryEvent Time(string subjectOfTiming, long milliSeconds, AdditionalInformation additionalInformation = null)
        {
            // A missing information object is created here so that the subject can always be added
            // before the event is built.
            additionalInformation = additionalInformation ?? new AdditionalInformation();
            additionalInformation.AddMessage(subjectOfTiming);
            return new TelemetryEvent(LogEventName.Timing, milliSeconds, unit: "ms", additionalInformation);
        }

        public static TelemetryEvent Quantity(string subjectOfQuantity, int quantity, AdditionalInformation additionalInformation = null)
        {
            additionalInformation = additionalInformation ?? new AdditionalInformation();
            additionalInformation.AddMessage(subjectOfQuantity);
            // The int quantity widens to the long Value without loss.
            return new TelemetryEvent(LogEventName.Quantity, quantity, unit: "x", additionalInformation);
        }
    }
}
