/*
 * Wraps AppConfigRepository with an in-memory copy of the configuration record and keeps a startup
 * issue in step with it. The first Get loads the record from the wrapped repository, and every
 * later call returns that same object, so edits made by callers stay in memory until Flush writes
 * them back through Modify. Each Get also raises or clears StartupIssue.MustAskLink depending on
 * whether ProxyUrl is set.
 */
using System.Collections.Generic;
using Veldatix.Base.App.Interface.Enums;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Repository.Repositories
{
    public class AppConfigCachedRepository : IAppConfigRepository
    {
        private readonly AppConfigRepository _actual;
        private readonly IStartupIssues _startupIssues;

        
        private AppConfig _cachedAppConfig;
        internal int PublishIssuesDelayInMilliSec = 10 * 1000;
        
        public AppConfigCachedRepository(AppConfigRepository appConfigRepository ,IStartupIssues startupissues)
        {
            _actual = appConfigRepository;
            _startupIssues = startupissues;
        }

        public AppConfig Get(bool suppressWarnings = false)
        {
            // The assignment inside ?? fills the cache only on first use, and no other member of
            // this class resets it.
            var result = _cachedAppConfig ?? (_cachedAppConfig = _actual.Get());

            if (string.IsNullOrEmpty(result.ProxyUrl))
            {
                // suppressWarnings only skips adding the issue; a non-empty ProxyUrl still clears
                // it in the else branch.
                if(!suppressWarnings)
                    _startupIssues.Add(StartupIssue.MustAskLink);
            }
            else
            {
                _startupIssues.Remove(StartupIssue.MustAskLink);
            }

            return result;
        }

        public void Flush()
        {
            // Nothing is written if Get was never called, because there is no cached record to
            // save.
            if(_cachedAppConfig != null)
                _actual.Modify(_cachedAppConfig, false);
        }
    }
}
