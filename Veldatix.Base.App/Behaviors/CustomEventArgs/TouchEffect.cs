using Xamarin.Forms;

namespace Veldatix.Base.App.Behaviors.CustomEventArgs
{
    /// <summary>Reports the touches on the element it is attached to; the platform's effect calls OnTouchAction.</summary>
    public class TouchEffect : RoutingEffect
    {
        /// <summary>
        /// The id must match the name under which the platform effect is exported.
        /// </summary>
        public TouchEffect() : base("Veldatix.TouchEffect")
        {
        }

        public event TouchActionEventHandler TouchAction;

        public bool Capture { get; set; }

        /// <summary>
        /// Passes the element as sender; does nothing without subscribers.
        /// </summary>
        public void OnTouchAction(Element element, TouchActionEventArgs args)
        {
            TouchAction?.Invoke(element, args);
        }
    }
}
