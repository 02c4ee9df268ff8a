/*
 * Embeddable content view, not a page, whose layout comes entirely from its compiled XAML markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Veldatix.Base.App.Images;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Common;
using Veldatix.Base.App.Behaviors;

namespace Veldatix.Base.App.Controls
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class DocumentsPage : ContentView
  {
    public DocumentsPage()
    {
      // Builds the elements declared in XAML; without this call the view renders empty.
      InitializeComponent();
    }
  }
}
