/*
 * Adds ordering helpers for overview lists whose item view models compare to one another.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Veldatix.Base.App.ViewModel.Interfaces.EntityViewModels;
using Prism.Navigation;

namespace Veldatix.Base.App.ViewModel.Other
{
    public abstract class ComparableOverviewViewModelBase<T> : OverviewViewModelBase<T>
        where T : IComparable<T>, INavigateToDetailsAware
    {

        #region Sorting

        protected virtual int GetInsertIndex(T vmToInsert, IEnumerable<T> vmCollection)
        {
            // Counts every item the new one does not sort before; with items 1, 3, 5, inserting 3
            // gives 2, after the equal item.
            return vmCollection.Count(vm => !ABeforeB(vmToInsert, vm));
        }
        protected bool ABeforeB(T a, T b)
        {
            return a.CompareTo(b) < 0;
        }
        #endregion
    }
}
