/*
 * A notification with a title, a message and an Info or Error type.
 */
namespace Silver.Models
{
    public class Notification : INotification
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public INotification.NotificationType TypeOfNotification { get; set; }
    }
}
