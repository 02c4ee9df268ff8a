/*
 * Code-behind for a XAML page that only loads its markup.
 */
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageQueueDetailsPage
    {
        public MessageQueueDetailsPage()
        {
            // Builds the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
