/*
 * Declares a parameterless contract for dismissing the on-screen keyboard on demand.
 */
namespace Synelin.Abstractions
{
    public interface  IForceKeyboardDismissalService
    {
        void DismissKeyboard();
    }
}
