namespace Veldatix.Torvalix.App.Views;

/// <summary>
/// The popup page of the base app, as the views of this app name it.
/// </summary>
public class PopupBasePage : Veldatix.Base.App.Views.PopupBasePage
{
}
