/*
 * Declares enums for login provider, device platform, payment mode and server environment;
 * LoginType, Payment and Server fix their numbers explicitly.
 */
namespace Synelin.Helpers
{
    public enum LoginType
    {
        Facebook = 0,
        Google = 1,
        Email = 2,
        Apple = 3
    }

    /// <summary>
    /// Platform members take implicit values 0 to 2, so inserting a member renumbers later ones.
    /// </summary>
    public enum Platform
    {
        iOS,
        Android,
        None
    }

    public enum Payment
    {
        Sandbox = 0,
        Live = 1
    }

    public enum Server
    {
        Dev = 0,

        Test = 1,

        Live = 2,

        UAT = 3
    }
}
