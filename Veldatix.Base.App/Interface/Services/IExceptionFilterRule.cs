/*
 * Declares rules that match an exception, decide whether to ignore it and build an error code for
 * it, plus a factory supplying the set of rules.
 */
using System;
using System.Collections.Generic;

namespace Veldatix.Base.App.Interface.Services
{
    public interface IExceptionFilterRule
    {
        bool IsMatch(Exception exception);

        bool ShouldIgnore(Exception exception);

        string CreateErrorCode(Exception exception);
    }

    public interface IExceptionFilterRuleFactory
    {
        IEnumerable<IExceptionFilterRule> GetExceptionFilterRules();
    }
}
