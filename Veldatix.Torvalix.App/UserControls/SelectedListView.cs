/*
 * Each selection change gathers all items from ItemsSource, flattening groups when grouping is
 * enabled, switches IsExpanded off wherever it is set, then switches it on for the new selection.
 */
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;

namespace Veldatix.Torvalix.App.UserControls
{
	/// <summary>
	/// List view that expands the selected item and collapses all other items.
	/// </summary>
	public class SelectedListView : ListView
	{
				
		public SelectedListView()
			:base()
		{
			ItemSelected += onItemSelected;
		}

		public SelectedListView(ListViewCachingStrategy cachingStrategy)
			: base(cachingStrategy)
		{
			ItemSelected += onItemSelected;
			if (Device.RuntimePlatform == Device.iOS && Device.Idiom == TargetIdiom.Desktop)
			{
				this.BackgroundColor = Color.White;
			}
		}

		private void onItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			if (ItemsSource == null)
				return;

			var items = new List<ISelectable>(0);
			if (IsGroupingEnabled)
			{
				foreach (var parent in ItemsSource)
				{
					// With grouping, each top-level entry is itself enumerated as a group, and
					// every element must implement ISelectable or the cast throws.
					foreach (ISelectable item in (IEnumerable)parent)
						items.Add(item);
				}
			}
			else
			{
				foreach (ISelectable item in ItemsSource)
					items.Add(item);
			}

			foreach (ISelectable item in items)
			{
				if (item.IsExpanded)
				{
					item.IsExpanded = false;
				}
			}

			// A null selection, as when the selection is cleared, leaves every item collapsed.
			if (e.SelectedItem != null)
			{
				(((ISelectable)e.SelectedItem).IsExpanded) = true; ;
			}
		}
	}
}
