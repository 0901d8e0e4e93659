// Stand-in for the Acr.UserDialogs package (not served by any registry here): the loading
// indicator and toasts are one line each on the screen's output, and a confirmation is asked
// through the current page's alert.
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black,
        Clear,
        Gradient,
        None
    }

    public enum ToastPosition
    {
        Top,
        Bottom
    }

    public class ToastConfig
    {
        public ToastConfig(string message) { Message = message; }
        public string Message { get; set; }
        public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(3);
        public System.Drawing.Color? BackgroundColor { get; set; }
        public System.Drawing.Color? MessageTextColor { get; set; }
        public ToastPosition Position { get; set; } = ToastPosition.Bottom;
    }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
        IDisposable Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
        IDisposable Toast(ToastConfig config);
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogs();

        /// <summary>Whether the loading indicator shows.</summary>
        public static bool IsLoading { get; private set; }

        /// <summary>
        /// This only sets IsLoading and writes the title to the console, and the mask type is
        /// ignored; Acr.UserDialogs shows a progress dialog on screen.
        /// </summary>
        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            IsLoading = true;
            Console.WriteLine($"[loading] {title}");
        }

        public void HideLoading() => IsLoading = false;

        public IDisposable Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            if (show)
                ShowLoading(title, maskType);
            return new Hider(this);
        }

        /// <summary>
        /// The cancel token is ignored here, unlike Acr.UserDialogs, where cancelling it dismisses
        /// the dialog.
        /// </summary>
        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            var main = Application.Current.MainPage;
            var page = main.Navigation.ModalStack.LastOrDefault() ?? main;
            return page.DisplayAlert(title, message, okText ?? "Ok", cancelText ?? "Cancel");
        }

        public IDisposable Toast(ToastConfig config)
        {
            Console.WriteLine($"[toast] {config.Message}");
            return new Hider(null);
        }

        class Hider : IDisposable
        {
            readonly UserDialogs dialogs;
            public Hider(UserDialogs dialogs) { this.dialogs = dialogs; }
            public void Dispose() => dialogs?.HideLoading();
        }
    }
}
