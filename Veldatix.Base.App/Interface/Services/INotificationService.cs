/*
 * Declares showing notifications by title and message, optionally persistent, removing one by its
 * message, and showing a toast.
 */
namespace Veldatix.Base.App.Interface.Services
{
    public interface INotificationService
    {
        void ShowNotification(string title, string message);
        void ShowNotification(string title, string message, bool persistent);

        void RemoveNotification(string message);

        void ShowToastMessage(string message);
    }
}
