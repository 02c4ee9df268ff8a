/*
 * Removes context menu actions from a list cell each time its binding context changes. When
 * IsEditable is false, every action is removed. Otherwise only actions whose command reports it
 * cannot execute with a null parameter are removed. Removals are queued to the main thread, and
 * any exception is logged as a warning rather than propagated.
 */
using System;
using Veldatix.Base.App.Service.Loggers;
using Xamarin.Forms;

namespace Veldatix.Base.App.Controls
{
    public class MenuItemsDisablingViewCell : ViewCell
    {
        public static readonly BindableProperty IsEditableProperty = BindableProperty.Create("IsEditable", typeof(bool),
            typeof(MenuItemsDisablingViewCell), true);

        public bool IsEditable
        {
            get => (bool) GetValue(IsEditableProperty);
            set => SetValue(IsEditableProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            updateContextActions();
        }

        private void updateContextActions()
        {
            try
            {
                if (ContextActions == null)
                    return;

                if (!IsEditable)
                {
                    foreach (var menuItem in ContextActions)
                    {
                        var item = menuItem;
                        // The removal is posted instead of done inline because changing
                        // ContextActions while the foreach walks it would break the enumeration.
                        // The local copy item binds each lambda to its own menu item.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            ContextActions.Remove(item);
                        });
                    }
                }
                else
                {
                    foreach (var menuItem in ContextActions)
                    {
                        var item = menuItem;
                        // CanExecute(null) is checked only at context change, so an action removed
                        // here does not come back if its command later becomes executable.
                        if (item?.Command != null && !item.Command.CanExecute(null))
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                ContextActions.Remove(item);
                            });
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LoggerService.GetInstance().Warn(e, null, "");
            }
        }
    }
}
