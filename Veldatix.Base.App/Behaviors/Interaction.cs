/*
 * Provides an attached Behaviors property. Setting a collection first detaches every behavior of
 * the previous collection, then attaches the new collection's behaviors to the element.
 */
using Xamarin.Forms;

namespace Veldatix.Base.App.Behaviors
{
    /// <summary>Attaches a collection of behaviors to an element.</summary>
    public static class Interaction
    {
        public static readonly BindableProperty BehaviorsProperty = BindableProperty.CreateAttached("Behaviors",
            typeof(BehaviorCollection), typeof(Interaction), null, propertyChanged: onBehaviorsChanged);

        public static BehaviorCollection GetBehaviors(BindableObject view) => (BehaviorCollection)view.GetValue(BehaviorsProperty);

        public static void SetBehaviors(BindableObject view, BehaviorCollection value) => view.SetValue(BehaviorsProperty, value);

        /// <summary>
        /// A null on either side counts as an empty collection, so a first assignment only attaches
        /// and clearing the property only detaches.
        /// </summary>
        private static void onBehaviorsChanged(BindableObject view, object oldValue, object newValue)
        {
            foreach (var behavior in (oldValue as BehaviorCollection) ?? new BehaviorCollection())
            {
                behavior.Detach();
            }

            foreach (var behavior in (newValue as BehaviorCollection) ?? new BehaviorCollection())
            {
                behavior.Attach(view);
            }
        }
    }
}
