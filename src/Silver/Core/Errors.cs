/*
 * A list of Error objects, with no members of its own.
 */
namespace Silver.Core
{
    public class Errors : List<Error>
    {
    }
}
