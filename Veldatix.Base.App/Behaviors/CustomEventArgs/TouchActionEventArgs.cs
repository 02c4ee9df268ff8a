/*
 * Carries one touch report, raised through TouchEffect.OnTouchAction to TouchAction handlers: the
 * touch's id, its kind of action, where it happened and whether it still touches.
 */
using System;
using Xamarin.Forms;

namespace Veldatix.Base.App.Behaviors.CustomEventArgs
{
    public delegate void TouchActionEventHandler(object sender, TouchActionEventArgs args);

    public class TouchActionEventArgs : EventArgs
    {
        public TouchActionEventArgs(long id, TouchActionType type, Point location, bool isInContact)
        {
            Id = id;
            Type = type;
            Location = location;
            IsInContact = isInContact;
        }

        public long Id { get; }

        public TouchActionType Type { get; }

        public Point Location { get; }

        public bool IsInContact { get; }
    }
}
