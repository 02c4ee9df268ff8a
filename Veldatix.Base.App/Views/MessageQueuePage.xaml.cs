/*
 * A Xamarin.Forms content page whose layout is compiled from XAML at build time.
 */
namespace Veldatix.Base.App.Views
{
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public  partial class MessageQueuePage : Xamarin.Forms.ContentPage
    {
        public MessageQueuePage()
        {
            // Builds the XAML-declared controls; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
