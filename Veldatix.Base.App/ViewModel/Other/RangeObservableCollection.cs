/*
 * An ObservableCollection whose bulk operations mute per-item change events and then raise a
 * single Reset, so bound views refresh once per batch rather than once per item. A private flag
 * checked in OnCollectionChanged does the muting. Each bulk method sets the flag, works through
 * the base item methods, clears the flag and then notifies.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Veldatix.Base.App.ViewModel.Other;

public class RangeObservableCollection<T> : ObservableCollection<T>
{
    private bool _suppressNotification;

    public RangeObservableCollection() { }

    public RangeObservableCollection(IEnumerable<T> enumerable) : base(enumerable) { }

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        if (!_suppressNotification)
            base.OnCollectionChanged(e);
    }

    public void AddRange(IEnumerable<T> list)
    {
        // Throws for null, but an empty sequence still raises one Reset.
        if (list == null) throw new ArgumentNullException("list");

        _suppressNotification = true;

        foreach (var item in list)
        {
            Add(item);
        }

        _suppressNotification = false;

        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    public void ResetCollection(IList<T> list)
    {
        if (list == null) throw new ArgumentNullException("list");

        _suppressNotification = true;

        // ClearItems is the base hook behind Clear, so while the flag is set, clearing here raises
        // nothing.
        ClearItems();

        AddRange(list);

        _suppressNotification = false;

        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    public void ResetCollection()
    {
        _suppressNotification = true;

        ClearItems();

        _suppressNotification = false;

        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    public void RemoveRange(IEnumerable<T> list)
    {
        if (list == null) throw new ArgumentNullException("list");

        _suppressNotification = true;
         
        // Walks backwards so RemoveAt does not shift indexes still to be visited. list.Contains
        // runs for each item, so 3 items checked against a 2-element list take up to 6
        // comparisons.
        for(var i = Count -1; i >=0; i--)
        {
            if (list.Contains(this[i]))
            {
                RemoveAt(i);
            }
        }
        _suppressNotification = false;

        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    /// <summary>
    /// Clears the flag but raises no Reset, so bound views keep showing the old items until the
    /// next notification.
    /// </summary>
    public void ClearWithoutNotifying()
    {
        _suppressNotification = true;

        ClearItems();

        _suppressNotification = false;
    }

    /// <summary>
    /// Removes only the first item the predicate matches and raises a normal Remove notification.
    /// For reference types, a null from FirstOrDefault means no match, and nothing is removed.
    /// </summary>
    public void Remove(Func<T, bool> predicate)
    {
        var toRemove = this.FirstOrDefault(predicate);

        var index = toRemove == null ? -1 : IndexOf(toRemove);

        if (index != -1) RemoveAt(index);
    }
}
