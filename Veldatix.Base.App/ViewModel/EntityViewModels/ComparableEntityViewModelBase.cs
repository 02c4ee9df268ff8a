/*
 * Orders entity view models by the Idx of the entity each one wraps, so that collections of them
 * can be sorted. CompareTo asks the overridable ABeforeB in both directions and returns 0 when
 * neither item comes first. Items whose entity or Idx is missing therefore compare equal to
 * everything.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.ViewModel.Other;
using Prism.Navigation;
using System;

namespace Veldatix.Base.App.ViewModel.EntityViewModels
{
    /// <summary>
    /// TV must be the deriving class itself, because CompareTo casts this to TV; a subclass naming
    /// some other TV throws InvalidCastException when compared.
    /// </summary>
    public abstract class ComparableEntityViewModelBase<T, TV> : EntityViewModelBase<T>, IComparable<TV>
        where T : ModelBase
        where TV : ComparableEntityViewModelBase<T, TV>
    {
        protected ComparableEntityViewModelBase(T entity, IViewModelEssentials essentials, INavigationService navigationService, IRepository<T> entityRepository, Action<int?> onAfterDeleteAction = null, bool isEditable = false)
            : this(entity, essentials, navigationService, entityRepository, null, onAfterDeleteAction, isEditable)
        { }

        protected ComparableEntityViewModelBase(T entity, IViewModelEssentials essentials, INavigationService navigationService, IRepository<T> entityRepository, string detailPageUiExperience, Action<int?> onAfterDeleteAction = null, bool isEditable = false)
            : base(entity, essentials, navigationService, entityRepository, detailPageUiExperience, onAfterDeleteAction, isEditable)
        { }

        protected ComparableEntityViewModelBase(T entity) : base(entity) { }

        /// <summary>
        /// A null other sorts after this one. Otherwise the result is -1 when this comes first, 1
        /// when other comes first, and 0 when neither does; for Idx 3 against Idx 5 that gives -1.
        /// </summary>
        public int CompareTo(TV other)
        {
            if (ReferenceEquals(this, other)) return 0;
            if (other == null) return 1;
            if (ABeforeB((TV)this, other)) return -1;
            return ABeforeB(other, (TV)this) ? 1 : 0;
        }

        /// <summary>
        /// Returns false unless both Idx values exist, so any item without an index is neither
        /// before nor after another item.
        /// </summary>
        protected virtual bool ABeforeB(TV a, TV b)
        {
            var c = ((EntityViewModelBase<T>)a)?.Entity?.Idx;
            var d = ((EntityViewModelBase<T>)b)?.Entity?.Idx;

            return c.HasValue && d.HasValue && c.Value.CompareTo(d.Value) < 0;
        }
    }
}
