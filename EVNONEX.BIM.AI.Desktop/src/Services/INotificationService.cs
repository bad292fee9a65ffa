namespace EVNONEX.BIM.AI.Desktop.Services
{
    /// <summary>
    /// Contract for user notifications by level.
    /// </summary>
    public interface INotificationService
    {
        void ShowInfo(string title, string message);
        void ShowWarning(string title, string message);
        void ShowError(string title, string message);
        void ShowSuccess(string title, string message);
    }
}
