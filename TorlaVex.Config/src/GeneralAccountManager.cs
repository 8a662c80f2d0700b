/*
 * Declares an empty class that has no members and no behavior.
 */
namespace TorlaVex.Config
{
    public class GeneralAccountManager
    {
    }
}
