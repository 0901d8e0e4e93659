using System;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Synelin.Abstractions;
using Synelin.Data.User;
using Synelin.Services;
using Xamarin.Forms;

namespace Synelin.Droid
{
    /// <summary>
    /// The head's toast: one line on the screen.
    /// </summary>
    public class CustomToast : ICustomToast
    {
        public void Show(string msg) => Console.WriteLine($"[toast] {msg}");
    }

    /// <summary>
    /// The phone: position from the setting SYNELIN_LOCATION ("lat,lng"), connectivity from the
    /// machine's network, the version from the app's assembly.
    /// </summary>
    public class DeviceService : IDeviceService
    {
        public bool IsNetworkReachable() => NetworkInterface.GetIsNetworkAvailable();

        public Task<Xamarin.Essentials.Location> GetCurrentPosition()
        {
            var parts = (Environment.GetEnvironmentVariable("SYNELIN_LOCATION") ?? "").Split(',');
            if (parts.Length == 2
                && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double lat)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double lng))
                return Task.FromResult(new Xamarin.Essentials.Location(lat, lng));
            return Task.FromResult<Xamarin.Essentials.Location>(null);
        }

        public string AppVersion => typeof(App).Assembly.GetName().Version.ToString(2);

        public void Vibrate(int seconds) => Console.WriteLine($"[vibrate] {seconds} s");

        public void OpenDialer(string number) => Console.WriteLine($"[dial] {number}");
    }

    /// <summary>
    /// There is no soft keyboard on this machine.
    /// </summary>
    public class ForceKeyboardDismissalService : IForceKeyboardDismissalService
    {
        public void DismissKeyboard()
        {
        }
    }

    /// <summary>
    /// Picks a photo from the phone's gallery.
    /// </summary>
    public class ImagePicker : IImagePicker
    {
        public Task<MediaFile> PickImage() => CrossMedia.Current.PickPhotoAsync();
    }

    /// <summary>
    /// Stand-in for a social sign-in (Facebook, Google), whose provider can't be had here: a
    /// small page of its own asks for the account's e-mail and names and hands them to the
    /// callback; Cancel hands back no user.
    /// </summary>
    public class SocialSignIn : IFacebookManager, IGoogleManager
    {
        readonly string provider;

        public SocialSignIn(string provider) { this.provider = provider; }

        public void Login(Action<SocialUser, string> OnLoginComplete)
        {
            var email = new Entry { Placeholder = "E-mail", Keyboard = Keyboard.Email };
            var firstName = new Entry { Placeholder = "First name" };
            var lastName = new Entry { Placeholder = "Last name" };
            var page = new ContentPage { Title = provider + " sign-in" };
            async void Close(SocialUser user, string message)
            {
                await Application.Current.MainPage.Navigation.PopModalAsync();
                OnLoginComplete(user, message);
            }
            var signIn = new Button { Text = "Continue" };
            signIn.Clicked += (s, e) =>
            {
                if (string.IsNullOrWhiteSpace(email.Text))
                    return;
                Close(new SocialUser { Id = $"{provider}:{email.Text.Trim().ToLowerInvariant()}", Email = email.Text.Trim(), FirstName = firstName.Text ?? "", LastName = lastName.Text ?? "" }, null);
            };
            var cancel = new Button { Text = "Cancel" };
            cancel.Clicked += (s, e) => Close(null, "Cancelled");
            page.Content = new StackLayout { Children = { new Label { Text = $"Sign in with {provider}" }, email, firstName, lastName, signIn, cancel } };
            Application.Current.MainPage.Navigation.PushModalAsync(page);
        }

        public void Logout()
        {
        }
    }

    /// <summary>
    /// Sign in with Apple is not available on Android.
    /// </summary>
    public class AppleSignInService : IAppleSignInService
    {
        public bool IsAvailable => false;
        public Task<AppleSignInCredentialState> GetCredentialStateAsync(string userId) => Task.FromResult(AppleSignInCredentialState.NotFound);
        public Task<SocialUser> SignInAsync() => Task.FromResult<SocialUser>(null);
        public void SignOut()
        {
        }
    }
}
