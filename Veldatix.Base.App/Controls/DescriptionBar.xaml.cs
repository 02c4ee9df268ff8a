/*
 * A Grid whose three string properties pass reads and writes straight through to the Text of the
 * XAML-defined Description1, Description2 and Description3 elements.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DescriptionBar : Grid
    {
        public DescriptionBar()
        {
            // This creates the named XAML elements, so it must run before any of the description
            // properties below is read or set.
            InitializeComponent();
        }
        public string FirstDescription { get => Description1.Text; set => Description1.Text = value; }
        public string SecondDescription { get => Description2.Text; set => Description2.Text = value; }
        public string ThirdDescription { get => Description3.Text; set => Description3.Text = value; }
    }
}
