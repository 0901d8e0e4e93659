/*
 * Enumerates the user login states: guest, logged in, or None.
 */
namespace Synelin.Helpers
{
    public enum LoggedUserType
    {
        GuestUser,
        LoggedUser,
        None
    }
}
