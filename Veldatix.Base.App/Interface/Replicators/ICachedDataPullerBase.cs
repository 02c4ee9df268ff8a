using System.Collections.Generic;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Replicators
{
    /// <summary>
    /// Order of use: PullIntoCacheAsync per batch, then HasErrorOccurredWhilePulling, then
    /// FlushCacheToRepository only when no error occurred, or a partial pull is persisted.
    /// </summary>
    public interface ICachedDataPullerBase<T>
    {
        /// <summary>
        /// Pull the data into the cache
        /// </summary>
        Task PullIntoCacheAsync(IEnumerable<T> entities);

        /// <summary>
        /// When all data has been loaded into the cache this method should be called.
        /// This flushes all the data which has been pulled into the cache into persistence.
        /// </summary>
        void FlushCacheToRepository();

        /// <summary>
        /// At some points, during a pull, the pull could lead to a critical error, these erors may 
        /// be surpressed during pull, to avoid data loss, once these errors have been detected the flush should not be performed
        /// <returns>True when an specific error has occured during the pull</returns>
        /// </summary>
        bool HasErrorOccurredWhilePulling(string companyName, string entityNo);
    }
}
