/*
 * Extends Xamarin.Forms INavigation with view-model-aware pushes and user dialogs, so one service
 * handles both the page stack and prompts. Every generic push constrains its view-model type to
 * INavigableViewModel, whose InitWithNavParam accepts an object parameter.
 */
namespace Synelin.Abstractions
{
    using System.Threading.Tasks;

    using Xamarin.Forms;

    public interface INavigationService : INavigation
    {
        Task PushAsync<TViewModel>(Page page, TViewModel parameter, bool animated = true)
            where TViewModel : INavigableViewModel;

        /// <summary>
        /// Unlike the other overloads, animated has no default here, and TPage must have a public
        /// parameterless constructor so the page can be created from its type alone.
        /// </summary>
        Task PushAsync<TPage, TViewModel>(TViewModel parameter, bool animated)
            where TPage : Page, new()
            where TViewModel : INavigableViewModel;

        Task PushAsync<TParameter>(TParameter parameter, bool animated = true)
            where TParameter : INavigableViewModel;

        Task PushAsync<TViewModel>(object param = null, bool animated = true)
            where TViewModel : INavigableViewModel;

        Task PushModelAsync<TViewModel>(object param = null, bool animated = true)
            where TViewModel : INavigableViewModel;

        Task PushPageAsync(Page page);

        void ShowMessage(string title, string message, string cancel, System.Action callback = null);

        /// <summary>
        /// This ShowMessage returns a Task&lt;bool&gt; for a choice between accept and cancel,
        /// while the overload above has one button and an optional callback.
        /// </summary>
        Task<bool> ShowMessage(string title, string message, string accept, string cancel);

        void ShowToast(string message);

        void ShowLoading(string message);

        void HideLoading();

        Task<bool> ShowNonDismissiblePopup(string message, string accept, string cancel);
    }
}
