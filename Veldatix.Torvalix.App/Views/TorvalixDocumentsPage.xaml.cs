using System;
using Veldatix.Base.App.Behaviors;
using Veldatix.Base.App.Controls;
using Veldatix.Base.App.Images;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.UserControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
  /// <summary>
  /// A page showing the grouped list of documents.
  /// </summary>
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public abstract partial class TorvalixDocumentsPage : EventAwareContentPage
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TorvalixDocumentsPage" /> class.
    /// </summary>
    protected TorvalixDocumentsPage()
    {
      // This builds the XAML-defined controls, including _listView, which the refresh handler
      // reads. It must run before that handler can be used.
      InitializeComponent();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Called, when the list is refreshing.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
    private void ListView_OnRefreshing(object sender, EventArgs e)
    {
      // Each refresh leaves the list without a header. The check skips the assignment when the
      // header is already gone.
      if (_listView.Header != null)
      {
        _listView.Header = null;
      }
    }

    #endregion
  }
}
