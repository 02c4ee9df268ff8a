/*
 * Holds the shared state and formatting for the filter services: subclasses call Reset, append
 * entries to Filter, then call GetFilterText.
 */
using System.Collections.Generic;
using System.Linq;
using Veldatix.Torvalix.App.Service.Localization;

namespace Veldatix.Torvalix.App.Service.Other
{
    public abstract class FilterServiceBase
    {
        /// <summary>
        /// False with empty text signals that no filter is active.
        /// </summary>
        protected static (bool IsNoFilter, string filterString) NoFilter = (false, string.Empty);

        protected readonly EmbeddedResources EmbeddedResources = EmbeddedResources.Instance;

        protected IEnumerable<string> Filter = new List<string>();

        protected void Reset()
        {
            this.Filter = new List<string>();
        }

        protected (bool IsFilter, string filterText) GetFilterText()
        {
            // Example: entries "open" and "closed" give the filter caption followed by ": open,
            // closed".
            return this.Filter.Any()
                ? (true, $"{this.EmbeddedResources.Filter}: {string.Join(", ", this.Filter)}")
                : NoFilter;
        }
    }
}
