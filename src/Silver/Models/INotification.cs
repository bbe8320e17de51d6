/*
 * Marker interface that defines the Info and Error notification types.
 */
namespace Silver.Models
{
    public interface INotification
    {
        public enum NotificationType
        {
            Info,
            Error
        }
    }
}
