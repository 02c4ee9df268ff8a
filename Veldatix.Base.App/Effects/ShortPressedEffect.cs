using System.Windows.Input;
using Xamarin.Forms;

namespace Veldatix.Base.App.Effects
{
    /// <summary>Runs the attached command when the element is pressed briefly; the platform's effect reports the press.</summary>
    public class ShortPressedEffect : RoutingEffect
    {
        /// <summary>
        /// Attached property. It is set on the element carrying the effect and read through
        /// GetCommand.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(ShortPressedEffect), null);

        /// <summary>
        /// This id must match the resolution group and effect name that each platform effect
        /// exports.
        /// </summary>
        public ShortPressedEffect() : base("Veldatix.ShortPressedEffect")
        {
        }

        public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);

        public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);
    }
}
