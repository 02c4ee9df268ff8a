/*
 * A Xamarin.Forms page that, once its binding context is a copy-lines view model, listens for that
 * view model's tablet navigation event and then selects the list item the view model names.
 */
namespace Veldatix.Torvalix.App.Views
{
  using System;
  using Veldatix.Torvalix.App.Service.Other;
  using Veldatix.Torvalix.App.ViewModel.PageViewModels;
  using Xamarin.Forms.Xaml;

  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ChecklistCopyLinesPage : EventAwareContentPage
  {
    private ChecklistCopyLinesPageViewModel _checklistCopyLinesPageViewModel;

    public ChecklistCopyLinesPage()
    {
      this.InitializeComponent();

      if (AppDevice.IsTablet())
      {
        this.Title = "Default";
      }
    }

    protected override void OnBindingContextChanged()
    {
      base.OnBindingContextChanged();

      // The cast throws if the context is of another type, while a null context passes through and
      // is skipped below.
      this._checklistCopyLinesPageViewModel = (ChecklistCopyLinesPageViewModel)this.BindingContext;

      if (this._checklistCopyLinesPageViewModel != null)
      {
        this._checklistCopyLinesPageViewModel.PageNavigatedTablet += this.onPageNavigatedTablet;
      }
    }

    private void onPageNavigatedTablet(object sender, EventArgs args)
    {
      // Selection goes to whatever GetViewModelToFocus returns, so that value must be an item of
      // the list's source.
      this._listView.SelectedItem = this._checklistCopyLinesPageViewModel.GetViewModelToFocus();
    }
  }
}
