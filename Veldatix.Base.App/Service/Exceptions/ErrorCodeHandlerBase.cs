/*
 * Recognises error-coded exceptions by a "#APP#code#" pattern in any message along the
 * inner-exception chain and hands them to the first injected processor that accepts the code. The
 * untyped HandleErrorCode pulls the codes out with the regex and wraps the match in an
 * ErrorCodeException. It then follows the same processor lookup as the typed overload, returning
 * false when no code or no processor is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Veldatix.Base.App.Interface.ExceptionHandlers;

namespace Veldatix.Base.App.Service.Exceptions
{
    public abstract class ErrorCodeHandlerBase<T> : IErrorCodeHandler<T>
    {
        /// <summary>
        /// Group 1 is an upper-case app code and group 2 a code of letters, digits and underscores;
        /// the closing # is optional, so "x #ABC#Err_1 y" matches with groups ABC and Err_1.
        /// </summary>
        const string _errorCodeRegularExpression = @"#([A-Z]+)#([a-zA-Z0-9_]+)#*";

        protected IList<IErrorCodeProcessor<T>> ErrorCodeProcessors;

        protected ErrorCodeHandlerBase(IEnumerable<IErrorCodeProcessor<T>> errorCodeProcessors)
        {
            ErrorCodeProcessors = errorCodeProcessors.ToList();
        }

        public bool ExceptionIsErrorCode(Exception e)
        {
            if (e is ErrorCodeException)
                return true;

            for (var exception = e; exception != null; exception = exception.InnerException)
            {
                if (Regex.IsMatch(exception.Message, _errorCodeRegularExpression))
                {
                    return true;
                }
            }

            return false;
        }
        
        public virtual bool HandleErrorCode(T queueItem, ErrorCodeException exception)
        {
            if (string.IsNullOrEmpty(exception.ErrorCode))
            {
                return false;
            }

            // Processors are tried in the order they were injected, and the first whose IsMatch
            // accepts the code wins.
            var processor = ErrorCodeProcessors.FirstOrDefault(x => x.IsMatch(exception.ErrorCode));

            return processor != null && processor.Process(queueItem, exception);
        }

        public virtual bool HandleErrorCode(T queueItem, Exception exception)
        {
            if (exception is ErrorCodeException ece)
            {
                return HandleErrorCode(queueItem, ece);
            }
            string errorCode = string.Empty;
            string appCode = string.Empty;
            string message = string.Empty;
            // Walks from the outermost exception inward and stops at the first matching message,
            // leaving exception pointing at it so it becomes the new exception's inner exception.
            for (; exception != null; exception = exception.InnerException)
            {
                Match match = Regex.Match(exception.Message, _errorCodeRegularExpression);
                if (match.Success)
                {
                    appCode = match.Groups[1].Value;
                    errorCode = match.Groups[2].Value;
                    message = exception.Message;
                    break;
                }
            }
            if (string.IsNullOrEmpty(errorCode))
            {
                return false;
            }

            IErrorCodeProcessor<T> processor = ErrorCodeProcessors.FirstOrDefault(x => x.IsMatch(errorCode));

            if (processor == null)
            {
                return false;
            }

            return processor.Process(queueItem, new ErrorCodeException(appCode, errorCode, message, exception));
        }
    }
}
