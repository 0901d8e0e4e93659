/*
 * Three button kinds; implicit values follow declaration order, so reordering renumbers them.
 */
using Xamarin.Forms;

namespace Synelin.ViewModel
{
    public enum ButtonType
    {
        Skip,
        Submit,
        Cancel
    }
}
