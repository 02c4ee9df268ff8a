using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Views;

namespace Veldatix.Torvalix.App.Views;

public abstract class EventAwareContentPage : SafeAreaContentPage
{
    /// <summary>
    /// Since Oninitialized/ondestroyed only gets called once, 
    /// this handles the case where getting hidden/shown is happening
    /// </summary>
    private object _bindingContext;

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        // Null is never stored, so a cleared BindingContext still leaves the last view model for
        // the disappearing notification.
        if (BindingContext != null)
            _bindingContext = BindingContext;
    }

    protected override void OnAppearing()
    {
        (BindingContext as IPageAppearanceAware)?.OnPageAppearing();
        base.OnAppearing();
    }

    /// <summary>
    /// Uses the cached context because BindingContext may already be null here.
    /// </summary>
    protected override void OnDisappearing()
    {
        (_bindingContext as IPageAppearanceAware)?.OnPageDisappearing();
        base.OnDisappearing();
    }
}
