/*
 * Android renderer for popup pages that passes touch events to the base renderer, but swallows any
 * exception it throws and reports the touch as not handled.
 */
using Android.Content;
using Android.Views;
using Rg.Plugins.Popup.Droid.Renderers;
using System;

namespace MyApp.Droid.CustomRenderers.Controls
{
    public class ExtendedPopupPageRenderer : PopupPageRenderer
    {
        public ExtendedPopupPageRenderer(Context context) : base(context)
        {
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            try
            {
                return base.DispatchTouchEvent(e);
            }
            catch (Exception)
            {
                return false;
            }
        }

    }
}
