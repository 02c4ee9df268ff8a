/*
 * Gives the page's progress bar control to its view model: a handler on the page's own property
 * changes waits for BindingContext to be set and, if it is a ProgressBarPopupPageViewModel,
 * assigns SendDataProgressBar to it.
 */
using System.ComponentModel;
using Veldatix.Base.App.ViewModel.Other;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProgressBarPopupPage
	{
		ProgressBarPopupPageViewModel _progressPopupPageViewModel;

		public ProgressBarPopupPage()
		{
			InitializeComponent();
			this.PropertyChanged += SendDataProgressPopupPage_PropertyChanged;
		}

		private void SendDataProgressPopupPage_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != nameof(BindingContext)) return;

			if (BindingContext == null) return;

			// A context of any other type leaves the field null and nothing is assigned.
			_progressPopupPageViewModel = BindingContext as ProgressBarPopupPageViewModel;

			if (_progressPopupPageViewModel != null)
			{
				_progressPopupPageViewModel.ProgressBarControl = SendDataProgressBar;
			}
		}
	}
}
