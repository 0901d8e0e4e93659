/*
 * Enumerates two error kinds, for location problems and missing internet.
 */
namespace Synelin
{
    public enum ErrorMessage
    {
        LocationIssue,
        NoInternet
    }
}
