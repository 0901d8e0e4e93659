/*
 * Declares a disposable page contract with separate appearing and disappearing notifications.
 */
namespace Synelin.Abstractions
{
    using System;

    public interface IContentPageBase : IDisposable
    {
        void SendAppearing();

        void SendDisappearing();
    }
}
