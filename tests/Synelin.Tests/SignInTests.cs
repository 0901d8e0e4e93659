using System;
using Splat;
using Synelin.Abstractions;
using Synelin.Data.User;
using Synelin.Helpers;
using Synelin.Service.Abstractions.User;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xunit;
using static Synelin.Tests.BackendFixture;

namespace Synelin.Tests
{
    /// <summary>
    /// Log-in, sign-up and social sign-in on the phone's screen, reached as the app reaches them.
    /// </summary>
    [Collection("Backend")]
    public class SignInTests
    {
        readonly BackendFixture backend;
        readonly IUserService users = Locator.Current.GetService<IUserService>();

        public SignInTests(BackendFixture backend) { this.backend = backend; }

        /// <summary>A guest on a phone whose screen shows the given modal page.</summary>
        Xamarin.Forms.Platform.Text.Session Modal<TViewModel>() where TViewModel : INavigableViewModel
        {
            Settings.LoggedDetail = users.CreateGuestUser(new CreateGuestUserRequestModel()).Result.data;
            Settings.IsLogged = false;
            var phone = backend.Show(() => new ContentPage { Title = "Home" });
            Device.BeginInvokeOnMainThread(() => Locator.Current.GetService<INavigationService>().PushModelAsync<TViewModel>());
            phone.Settle();
            return phone;
        }

        static string Mobile() => "7700" + new Random().Next(100000, 999999);

        [Fact]
        public void LogInByEmailAndByPhoneWithTheBackendsAnswers()
        {
            string mobile = Mobile();
            var pending = users.SignUp(new UserRequestModel { firstName = "Lu", lastName = "Ma", email = "lu@example.com", mobileNo = "44 " + mobile, pswd = "pw1234" }).Result.data;
            using (var phone = Modal<LoginPageViewModel>())
            {
                phone.Execute($"tap {Number(phone.Screen(), "Sign in with e-mail")}");
                string screen = phone.Screen();
                phone.Execute($"type {After(screen, "E-mail")} lu@example.com");
                phone.Execute($"type {After(phone.Screen(), "\"Password\"")} wrong");
                phone.Execute($"tap {Number(phone.Screen(), "SIGN IN")}");
                Assert.Contains("[alert] : Invalid login details or password", phone.Screen());
                phone.Execute("answer OK");
                phone.Execute($"type {After(phone.Screen(), "\"Password\"")} pw1234");
                phone.Execute($"tap {Number(phone.Screen(), "SIGN IN")}");
                Assert.Contains("SignupVerificationPage", phone.Screen());
                phone.Execute("back");
                System.Threading.Tasks.Task.Run(() => users.SignUpVerification(new SignupVerificationRequestModel { customerId = pending.userID, guestUserId = 1, otp = backend.LastCode(pending.userID) })).Wait();
                phone.Execute($"tap {Number(phone.Screen(), "Sign in with mobile")}");
                screen = phone.Screen();
                phone.Execute($"type {Number(screen, "Picker")} 🇬🇧 +44");
                phone.Execute($"type {After(screen, "Picker")} {mobile}");
                phone.Execute($"tap {Number(phone.Screen(), "SIGN IN")}");
                Assert.Contains("=== ContentPage - Home ===", phone.Screen());
            }
            Assert.True(Settings.IsLogged);
            Assert.Equal(pending.userID, Settings.LoggedDetail.userID);
        }
    }
}
