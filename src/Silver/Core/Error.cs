/*
 * One error message with its type, which is "Error" unless set otherwise.
 */
namespace Silver.Core
{
    public class Error
    {
        public Error(string message)
        {
            Message = message;
        }

        public string Message { get; }

        public string ErrorType { get; set; } = "Error";
    }
}
