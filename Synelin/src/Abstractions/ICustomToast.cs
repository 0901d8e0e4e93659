/*
 * Declares a one-method contract that takes a message string to show as a toast.
 */
namespace Synelin.Abstractions
{
    public interface ICustomToast
    {
        void Show(string msg);
    }
}
