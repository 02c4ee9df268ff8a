/*
 * Base class for validators. Subclasses implement Execute and record findings with addResult, and
 * callers then query IsCheckOk or GetGroupedMessage. Nothing here ever clears Results, so findings
 * pile up across Execute calls unless a caller replaces or empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Enums;

namespace Veldatix.Base.App.Interface.Validators
{
    public abstract class ValidateBase<T> : IValidate<T>
    {
        public abstract void Execute(T entity);

        public bool IsCheckOk(ValidationResultType threshold)
        {
            // Passes when no result's Type is at or above the threshold in the enum's underlying
            // order, so an empty Results list always passes.
            return !Results.Exists(r => r.Type >= threshold);
        }

        /// <returns>Returns a string of the validationResult's messages grouped by category and on separate lines.</returns>
        public string GetGroupedMessage()
        {
            var groupedMessages = string.Empty;
            // Groups keep the order in which each MessageType first appears. Results added through
            // the two-argument addResult have a null MessageType and form one group whose header
            // is just ":".
            var resultGroups = Results.GroupBy(r => r.MessageType).ToList();
            for (int counter = 0; counter < resultGroups.Count; counter++)
            {
                var resultGroup = resultGroups[counter];
                groupedMessages += resultGroup.Key + ":";
                foreach (var result in resultGroup)
                {
                    groupedMessages += Environment.NewLine + result.Message;
                }

                // A newline goes only between groups, so the text has no trailing newline: groups
                // A{x} and B{y} give "A:", "x", "B:", "y" on separate lines.
                if (counter < (resultGroups.Count - 1))
                {
                    groupedMessages += Environment.NewLine;
                }
            }

            return groupedMessages;
        }

        protected void addResult(ValidationResultType type, string message)
        {
            Results.Add(new ValidationResult { Type = type, Message = message });
        }

        protected void addResult(ValidationResultType type, string message, string messageType)
        {
            Results.Add(new ValidationResult { Type = type, Message = message, MessageType = messageType });
        }

        public List<IValidationResult> Results { get; set; } = new List<IValidationResult>();
    }
}
