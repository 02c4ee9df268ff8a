/*
 * Defines a Xamarin.Forms resource dictionary whose entries come from compiled XAML markup.
 */
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Themes {
    [Xamarin.Forms.Xaml.XamlFilePathAttribute("View\\Themes\\BaseTheme.xaml")]
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class BaseTheme : global::Xamarin.Forms.ResourceDictionary {
        
        public BaseTheme() {
            // Loads the XAML-declared resources into this dictionary; skipping it leaves the theme
            // empty.
            this.InitializeComponent();
        }
    }
}
