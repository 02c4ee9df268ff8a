using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Essential.Controls;
using Essential.Helpers;
using Essential.Localization;
using Essential.Mvvm;
using Essential.Renderering;
using Veldatix.Base.App.Images;
using ServiceLocator = Essential.Mvvm.ServiceLocator;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Common;
using Veldatix.Base.App.Behaviors;
using Xamarin.Forms.Internals;

namespace Veldatix.Base.App.Controls
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class DocumentsPage : ContentView
  {
    public DocumentsPage()
    {
      InitializeComponent();
    }
  }
}
