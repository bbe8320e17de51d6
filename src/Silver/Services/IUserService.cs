using Silver.Core;
using Silver.Models;

namespace Silver.Services
{
    public interface IUserService
    {
        /// <summary>
        /// The signed-in user, null when nobody is signed in
        /// </summary>
        SilverUserSession GetLoggedInUser();

        void SetNotification(Notification notification);
    }
}
