/*
 * Topic kinds numbered implicitly 0 to 4; Privacy is the default value.
 */
namespace Synelin.ViewModel
{
    public enum TopicType
    {
        Privacy,
        ContactUs,
        GetHelp,
        Terms,
        ChatScript
    }
}
