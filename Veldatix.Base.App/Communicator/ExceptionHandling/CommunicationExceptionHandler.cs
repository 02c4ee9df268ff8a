/*
 * Turns a failed HTTP call into the exception callers see by asking an ordered array of error
 * rules which one applies. The first rule whose IsMatch accepts the exception, status code and
 * body builds the replacement, which is tagged with the status code and thrown. The constructor
 * moves the first DefaultExceptionRule, which matches everything, to the end so it cannot shadow
 * the specific rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Veldatix.Base.App.Communicator.ExceptionHandling.Rules;
using Veldatix.Base.App.Interface.ExceptionHandlers;

namespace Veldatix.Base.App.Communicator.ExceptionHandling
{
    public class CommunicationExceptionHandler : ICommunicationExceptionHandler
    {
        private readonly IErrorRule[] _errorRules;

        public CommunicationExceptionHandler(IErrorRule[] errorRules)
        {
            _errorRules = errorRules;
            ensureCorrectOrder(errorRules);
        }

        public void HandleException(
            Exception exception,
            HttpStatusCode? statusCode,
            string responseContent,
            Dictionary<string, string> additionalInfo = null)
        {
            if (additionalInfo != null)
            {
                exception.Data.Add("additionalInfo", additionalInfo);
            }

            IErrorRule rule = _errorRules.First(r => r.IsMatch(exception, statusCode, responseContent));
            var newException = rule.HandleError(exception, statusCode, responseContent);
            // The indexer overwrites an existing entry instead of throwing on a duplicate key.
            newException.Data["HttpStatusCode"] = statusCode;
            throw newException;
        }

        private static void ensureCorrectOrder(IErrorRule[] errorRules)
        {
            int errorRulePosition = 0;

            if (errorRules == null)
            {
                return;
            }

            foreach (var errorRule in errorRules)
            {
                if (errorRule is DefaultExceptionRule)
                {
                    break;
                }

                errorRulePosition++;
            }

            // Example: four rules with the default at index 1 give position 1; 1 + 1 < 4, so
            // indexes 1 and 3 swap in the caller's own array. A default already last, or none at
            // all, leaves the array unchanged.
            if (errorRulePosition + 1 >= errorRules.Length)
            {
                return;
            }

            var errorRuleLast = errorRules.Last();
            var errorRuleFirst = errorRules[errorRulePosition];

            errorRules[errorRulePosition] = errorRuleLast;
            errorRules[errorRules.Length - 1] = errorRuleFirst;
        }
    }
}
