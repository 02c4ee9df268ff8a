/*
 * Code-behind for a XAML page built on SafeAreaContentPage, whose constructor loads the compiled
 * markup.
 */
using Veldatix.Base.App.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Mvvm;
namespace Veldatix.Base.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemPickerPage : SafeAreaContentPage
    {
        public ItemPickerPage()
        {
            // Named XAML elements stay null until this call builds the page.
            InitializeComponent();
        }
    }
}
