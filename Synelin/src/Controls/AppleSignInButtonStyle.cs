/*
 * Lists the three visual variants available for an Apple sign-in button.
 */
using Xamarin.Forms;

namespace Synelin.Controls
{
    public enum AppleSignInButtonStyle
    {
        Black,
        White,
        WhiteOutline,
    }
}
