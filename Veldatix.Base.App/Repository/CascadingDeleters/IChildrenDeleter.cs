namespace Veldatix.Base.App.Repository.CascadingDeleters
{
    /// <summary>
    /// Deletes what belongs to an entity before the entity itself is deleted.
    /// </summary>
    public interface IChildrenDeleter<in T>
    {
        /// <summary>
        /// Removes the dependents of entity, and is called while the entity itself is still stored.
        /// </summary>
        void DeleteChildren(T entity);
    }
}
