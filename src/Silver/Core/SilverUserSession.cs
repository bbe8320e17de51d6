/*
 * A user's session data, holding only the user name.
 */
namespace Silver.Core
{
    public class SilverUserSession
    {
        public string UserName { get; set; }
    }
}
