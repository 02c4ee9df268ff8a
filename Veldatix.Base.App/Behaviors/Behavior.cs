using Xamarin.Forms;

namespace Veldatix.Base.App.Behaviors
{
    /// <summary>
    ///  Base class for implementing a behavior
    /// </summary>
    public abstract class Behavior: BindableObject, IBehavior
    {
        #region Methods

        /// <summary>
        /// Called when [attach].
        /// </summary>
        protected abstract void OnAttach();

        /// <summary>
        /// Called when [detach].
        /// </summary>
        protected abstract void OnDetach();

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the associated object.
        /// </summary>
        /// <value>The associated object.</value>
        public virtual BindableObject AssociatedObject { get; private set; }

        #endregion

        #region IBehavior Members

        /// <summary>
        /// Attaches the specified bindable.
        /// </summary>
        /// <param name="dependencyObject">The bindable.</param>
        public virtual void Attach(BindableObject dependencyObject)
        {
            // AssociatedObject is set before OnAttach runs, so overrides can already use it.
            AssociatedObject = dependencyObject;
            OnAttach();
        }

        /// <summary>
        /// Detaches this instance from its associated object.
        /// </summary>
        public virtual void Detach()
        {
            // OnDetach runs while AssociatedObject is still set, so overrides can reach the object
            // to undo what they attached; it is cleared only afterwards.
            OnDetach();
            AssociatedObject = null;
        }

        #endregion
    }
}
