/*
 * Contract for a behavior that attaches to a Xamarin.Forms bindable object, exposes it and
 * detaches.
 */
using Xamarin.Forms;

namespace Veldatix.Base.App.Behaviors
{
    public interface IBehavior
    {
        BindableObject AssociatedObject { get; }

        void Attach(BindableObject associatedObject);

        void Detach();
    }
}
