/*
 * Covers log-in, sign-up, social sign-in, form checks and code entry, reached as the app reaches
 * them against the shared backend fixture. Modal gives each test a new guest from the backend,
 * marks the app signed out, shows a phone on a blank "Home" page and pushes the chosen view model
 * modally on the main thread, settling before it returns. Once a flow succeeds, the modal closes
 * and the screen is back on "ContentPage - Home". Setup such as pending sign-ups and verification
 * calls goes straight through IUserService. Checks read alerts and pages from the screen text and
 * the signed-in state from Settings.
 */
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
        Xamarin.Forms.Platform.Text.Session Modal<TViewModel>(object parameter = null) where TViewModel : INavigableViewModel
        {
            // The guest's user ID becomes the logged detail, and the cart test reads that ID back
            // as the guest whose cart sign-up must keep.
            Settings.LoggedDetail = users.CreateGuestUser(new CreateGuestUserRequestModel()).Result.data;
            Settings.IsLogged = false;
            var phone = backend.Show(() => new ContentPage { Title = "Home" });
            // The push is queued on the main thread, and Settle lets the modal appear before the
            // phone is returned.
            Device.BeginInvokeOnMainThread(() => Locator.Current.GetService<INavigationService>().PushModelAsync<TViewModel>(parameter));
            phone.Settle();
            return phone;
        }

        /// <summary>
        /// Returns "7700" and six random digits; callers add "44 " for the services or pick the +44
        /// country on screen.
        /// </summary>
        static string Mobile() => "7700" + new Random().Next(100000, 999999);

        [Fact]
        public void LogInByEmailAndByPhoneWithTheBackendsAnswers()
        {
            string mobile = Mobile();
            // Signed up but not verified, so a correct e-mail log-in must stop at the verification
            // page.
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
                // Verifies the account outside the phone, so the mobile log-in that follows can
                // reach the home page.
                System.Threading.Tasks.Task.Run(() => users.SignUpVerification(new SignupVerificationRequestModel { customerId = pending.userID, guestUserId = 1, otp = backend.LastCode(pending.userID) })).Wait();
                phone.Execute($"tap {Number(phone.Screen(), "Sign in with mobile")}");
                screen = phone.Screen();
                // The picker element is the country chooser, and the element after it is the
                // number entry.
                phone.Execute($"type {Number(screen, "Picker")} 🇬🇧 +44");
                phone.Execute($"type {After(screen, "Picker")} {mobile}");
                phone.Execute($"tap {Number(phone.Screen(), "SIGN IN")}");
                Assert.Contains("=== ContentPage - Home ===", phone.Screen());
            }
            Assert.True(Settings.IsLogged);
            Assert.Equal(pending.userID, Settings.LoggedDetail.userID);
        }

        [Fact]
        public void SignUpIsVerifiedWithTheSentCodeAndKeepsTheGuestsCart()
        {
            using (var phone = Modal<LoginPageViewModel>())
            {
                int guest = Settings.LoggedDetail.userID;
                // An item is put in the guest's cart before sign-up, and the end of the test
                // expects it as the one line in the new customer's cart.
                System.Threading.Tasks.Task.Run(() => Locator.Current.GetService<Service.Abstractions.Order.IOrderService>().AddProductToCart(new Data.Order.AddProductToCartRequestModel { customerId = guest, productId = 1002, quantity = 1 })).Wait();
                phone.Execute($"tap {Number(phone.Screen(), "Sign up")}");
                string screen = phone.Screen();
                Assert.Contains("=== SignupPage", screen);
                phone.Execute($"type {After(screen, "First Name")} Mo");
                phone.Execute($"type {After(screen, "Last Name")} Ng");
                phone.Execute($"type {After(screen, "E-mail Address")} mo@example.com");
                phone.Execute($"type {After(screen, "Picker")} {Mobile()}");
                phone.Execute($"type {After(screen, "\"Password\"")} pw1234");
                phone.Execute($"tap {Number(phone.Screen(), "SIGN UP")}");
                screen = phone.Screen();
                Assert.Contains("=== SignupVerificationPage", screen);
                // The code is fetched by e-mail here because the new customer's ID is not known to
                // the test.
                string code = backend.LastCode("mo@example.com");
                // Captures the element numbers of the code's entry boxes. The four boxes below
                // each take one digit of the code, so the code needs at least four characters.
                var boxes = System.Text.RegularExpressions.Regex.Matches(screen, @"\[(\d+)\] Entry");
                for (int i = 0; i < 4; i++)
                    phone.Execute($"type {boxes[i].Groups[1].Value} {code[i]}");
                phone.Execute($"tap {Number(phone.Screen(), "Verify Now")}");
                Assert.Contains("=== ContentPage - Home ===", phone.Screen());
            }
            Assert.True(Settings.IsLogged);
            var cart = Locator.Current.GetService<Service.Abstractions.Order.IOrderService>().GetCartDetail(new Data.Order.AddRemoveProductCartRequestModel { customerId = Settings.LoggedDetail.userID, isDelivery = true }).Result;
            Assert.Equal(1002, System.Linq.Enumerable.Single(cart.data.cartProducts).productId);
        }

        [Fact]
        public void SocialSignInAsksANewAccountForItsPhoneAndNotAKnownOne()
        {
            int first = 0;
            // Both passes sign in with the same account. Only the first, for a new account, asks
            // for a phone number, and the last assert requires both passes to end as the same
            // user.
            for (int run = 0; run < 2; run++)
                using (var phone = Modal<LoginPageViewModel>())
                {
                    phone.Execute($"tap {Number(phone.Screen(), "Continue with Google")}");
                    string screen = phone.Screen();
                    phone.Execute($"type {Number(screen, "Entry (E-mail)")} kit@example.com");
                    phone.Execute($"type {Number(screen, "Entry (First name)")} Kim");
                    phone.Execute($"tap {Number(phone.Screen(), "Continue")}");
                    screen = phone.Screen();
                    if (run == 0)
                    {
                        Assert.Contains("=== ExLoginViewPopup", screen);
                        Assert.DoesNotContain("Entry (Email)", screen);
                        phone.Execute($"type {After(screen, "Picker")} {Mobile()}");
                        phone.Execute($"tap {Number(phone.Screen(), "Submit")}");
                        screen = phone.Screen();
                        first = Settings.LoggedDetail.userID;
                    }
                    Assert.Contains("=== ContentPage - Home ===", screen);
                    Assert.True(Settings.IsLogged);
                }
            Assert.Equal(first, Settings.LoggedDetail.userID);
        }

        [Fact]
        public void EachFormSaysWhatIsMissingOrMalformed()
        {
            using (var phone = Modal<LoginPageViewModel>())
            {
                // An invalid number and an empty password give one alert. GetErrorMessage builds
                // the expected text so that it follows the app's own joining of messages.
                phone.Execute($"type {After(phone.Screen(), "Picker")} 12ab");
                phone.Execute($"tap {Number(phone.Screen(), "SIGN IN")}");
                Assert.Contains(AppData.GetErrorMessage(new System.Collections.Generic.List<string> { "The phone number is not valid", "Please enter your password" }), phone.Screen());
                phone.Execute("answer OK");
                phone.Execute($"tap {Number(phone.Screen(), "Sign in with e-mail")}");
                phone.Execute($"type {After(phone.Screen(), "E-mail")} ann@example");
                phone.Execute($"tap {Number(phone.Screen(), "SIGN IN")}");
                Assert.Contains("[alert] : The e-mail address is not valid", phone.Screen());
                phone.Execute("answer OK");
                phone.Execute($"tap {Number(phone.Screen(), "Sign up")}");
                // Submitting an empty sign-up form must name all five missing fields at once.
                phone.Execute($"tap {Number(phone.Screen(), "SIGN UP")}");
                string screen = phone.Screen();
                foreach (var message in new[] { "Please enter your first name", "Please enter your last name", "Please enter your phone number", "Please enter your e-mail address", "Please enter your password" })
                    Assert.Contains(message, screen);
            }
        }

        [Fact]
        public void ACountryChosenBeforeItsPageIsBoundStaysChosen()
        {
            // The phone is shown only so an application exists. Each country is set before its
            // page is built and bound, and the assert checks that binding did not replace it.
            using (backend.Show(() => new ContentPage()))
            {
                var uk = AppData.Countries.Find(c => c.dial_code == "+44");
                var signUp = Locator.Current.GetService<SignupPageViewModel>();
                var logIn = Locator.Current.GetService<LoginPageViewModel>();
                var forgot = Locator.Current.GetService<ForgotPasswordPageViewModel>();
                signUp.SelectedCountry = logIn.SelectedCountry = forgot.SelectedCountry = uk;
                new View.LoginSignup.SignupPage { BindingContext = signUp };
                new View.LoginSignup.LoginPage { BindingContext = logIn };
                new View.MyAccount.ForgotPasswordPage { BindingContext = forgot };
                Assert.Equal(new[] { uk, uk, uk }, new[] { signUp.SelectedCountry, logIn.SelectedCountry, forgot.SelectedCountry });
            }
        }

        [Fact]
        public void CodeBoxesAndNewPasswordsAreChecked()
        {
            var pending = users.SignUp(new UserRequestModel { firstName = "Vi", lastName = "Oh", email = "vi@example.com", mobileNo = "44 " + Mobile(), pswd = "pw1234" }).Result.data;
            using (var phone = Modal<SignupVerificationPageViewModel>(pending))
            {
                string screen = phone.Screen();
                var boxes = System.Text.RegularExpressions.Regex.Matches(screen, @"\[(\d+)\] Entry");
                // Only three of the four boxes are filled, so the code is incomplete and
                // verification is refused.
                for (int i = 0; i < 3; i++)
                    phone.Execute($"type {boxes[i].Groups[1].Value} 1");
                phone.Execute($"tap {Number(phone.Screen(), "Verify Now")}");
                Assert.Contains("[alert] : Please enter the verification code", phone.Screen());
                phone.Execute("answer OK");
                var change = Locator.Current.GetService<ChangePasswordPageViewModel>();
                // The old password is left empty and the new ones differ, so both messages are
                // expected in one alert.
                change.InitWithNavParam(View.Home.MenuType.sidemenu);
                change.TxtNewPassword = "one111";
                change.TxtConfirmNewPassword = "two222";
                change.CmdPasswordChange.Execute(null);
                phone.Settle();
                Assert.Contains(AppData.GetErrorMessage(new System.Collections.Generic.List<string> { "Please enter your old password", "The passwords do not match" }), phone.Screen());
            }
        }
    }
}
