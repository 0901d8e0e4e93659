/*
 * Drives the app from its start against the shared backend fixture: the first-run guest path, the
 * side menu's log-out and account deletion, opening a notification, the update prompt and the home
 * list's filters. SignedIn creates and verifies a customer through IUserService, writes it into
 * the static Settings with first-run off and e-mail as the login type, and shows the phone on the
 * app's own first page. Tests then read the screen text and act on element numbers found in it.
 * The version test edits the server's seed data and puts it back in a finally block.
 */
using Splat;
using Synelin.Data.User;
using Synelin.Helpers;
using Synelin.Service.Abstractions.User;
using Synelin.View.Home;
using Xamarin.Forms;
using Xunit;
using static Synelin.Tests.BackendFixture;

namespace Synelin.Tests
{
    /// <summary>
    /// The app from its first screen: the start, the side menu's account options and a
    /// notification.
    /// </summary>
    [Collection("Backend")]
    public class ShellTests
    {
        readonly BackendFixture backend;
        readonly IUserService users = Locator.Current.GetService<IUserService>();

        public ShellTests(BackendFixture backend) { this.backend = backend; }

        /// <summary>A signed-in customer's phone, on the app's own first page.</summary>
        Xamarin.Forms.Platform.Text.Session SignedIn(string email)
        {
            // The random suffix keeps the mobile numbers of the several sign-ups in this class
            // from usually colliding.
            var user = users.SignUp(new UserRequestModel { firstName = "Ru", lastName = "Ty", email = email, mobileNo = "44 7944" + new System.Random().Next(100000, 999999), pswd = "pw1234" }).Result.data;
            users.SignUpVerification(new SignupVerificationRequestModel { customerId = user.userID, guestUserId = 1, otp = backend.LastCode(user.userID) }).Wait();
            // Turning first-run off makes the app open on its main page instead of the intro.
            Settings.IsOpenFirstTime = false;
            Settings.LoggedDetail = user;
            Settings.LoggedUserType = LoggedUserType.LoggedUser;
            Settings.LoginType = LoginType.Email;
            return backend.Show();
        }

        [Fact]
        public void FirstRunAsAGuestReachesHomeWithRestaurantsNearBy()
        {
            // These settings clear any signed-in state, so the start goes through the intro, and
            // skipping it must create a guest, as the asserts after the session check.
            Settings.IsOpenFirstTime = true;
            Settings.LoggedDetail = null;
            Settings.LoggedUserType = LoggedUserType.None;
            using (var phone = backend.Show())
            {
                string screen = phone.Screen();
                Assert.Contains("=== IntroPage", screen);
                phone.Execute($"tap {Number(screen, "SKIP")}");
                screen = phone.Screen();
                Assert.Contains("=== CustomTabbarPage", screen);
                Assert.Contains("Luigi's Trattoria", screen);
                Assert.Contains("Tokyo Bento", screen);
            }
            Assert.Equal(LoggedUserType.GuestUser, Settings.LoggedUserType);
            Assert.True(Settings.LoggedDetail.userID > 0);
        }

        [Fact]
        public void LogOutLeavesAGuestAndDeleteAccountRemovesTheCustomer()
        {
            using (var phone = SignedIn("ra@example.com"))
            {
                int customer = Settings.LoggedDetail.userID;
                // The quotes match the menu label as the screen text prints it, so other text that
                // contains the word is not tapped.
                phone.Execute($"tap {Number(phone.Screen(), "\"Logout\"")}");
                Assert.Equal(LoggedUserType.GuestUser, Settings.LoggedUserType);
                // Log-out swaps the customer for a new guest with a different user ID.
                Assert.NotEqual(customer, Settings.LoggedDetail.userID);
                Assert.Contains("\"Login\"", phone.Screen());
            }
            using (var phone = SignedIn("rb@example.com"))
            {
                phone.Execute($"tap {Number(phone.Screen(), "Delete account")}");
                // This answers the confirmation dialog with its Delete button.
                phone.Execute("answer Delete");
                Assert.Equal(LoggedUserType.GuestUser, Settings.LoggedUserType);
            }
            // Logging in with the deleted account's credentials must fail.
            Assert.False(users.Login(new LoginRequestModel { email = "rb@example.com", pswd = "pw1234" }).Result.status);
        }

        [Fact]
        public void NotificationOpensItsRestaurant()
        {
            using (var phone = SignedIn("rc@example.com"))
            {
                // Called outside Run, so Settle is needed before the screen shows the restaurant
                // page that the notification opens.
                Synelin.Droid.MainActivity.OpenNotification("2");
                phone.Settle();
                string screen = phone.Screen();
                Assert.Contains("=== RestaurantDetailPage", screen);
                Assert.Contains("Salmon Nigiri", screen);
            }
        }

        [Fact]
        public void NewerVersionAtTheBackendPromptsAnUpdateOnTheNextStart()
        {
            // The seed entry is changed in place for the whole server, which is why the finally
            // block restores "1.0" and false for later tests.
            var version = SynelinApi.SynelinServer.Seed["version"];
            version["apiVersion"] = "2.0";
            version["checkVersionUpdate"] = true;
            try
            {
                // A sign-in phone is shown and closed, and the shown flag is then cleared so that
                // the next start is not treated as having shown the prompt already.
                SignedIn("rf@example.com").Dispose();
                AppData.IsAppUpdatedShowed = false;
                using (var phone = backend.Show())
                {
                    string screen = phone.Screen();
                    Assert.Contains("Update available", screen);
                    phone.Execute($"tap {Number(screen, "Later")}");
                    Assert.DoesNotContain("Update available", phone.Screen());
                }
            }
            finally
            {
                version["apiVersion"] = "1.0";
                version["checkVersionUpdate"] = false;
            }
        }

        [Fact]
        public void HomeListFollowsPickupAndCategoryAndTakesAFavouriteAndTheMenuReturnsToIt()
        {
            // A tab page shown before, as before a logout, does not keep the menu's answers.
            SignedIn("rg@example.com").Dispose();
            using (var phone = SignedIn("rd@example.com"))
            {
                string screen = phone.Screen();
                Assert.Contains("Image banner_pizza.png", screen);
                Assert.Contains("Tokyo Bento", screen);
                phone.Execute($"tap {Number(screen, "PICKUP")}");
                screen = phone.Screen();
                Assert.DoesNotContain("Tokyo Bento", screen);
                Assert.Contains("Green Bowl", screen);
                phone.Execute($"tap {Number(phone.Screen(), "DELIVERY")}");
                phone.Execute($"tap {Number(phone.Screen(), "Image cat_asian.png")}");
                screen = phone.Screen();
                Assert.DoesNotContain("Luigi's Trattoria", screen);
                // After taps the favourite icon that follows this restaurant's name in the screen
                // text, not the first icon on the screen.
                phone.Execute($"tap {After(screen, "Tokyo Bento", "Image icFavourite")}");
                Assert.DoesNotContain("No favourites added yet", phone.Screen());
                // The menu's Home asks the tab page to show the last main tab again.
                phone.Execute($"tap {Number(phone.Screen(), "\"Manage Cards\"")}");
                Assert.Contains("ADD NEW CARD", phone.Screen());
                phone.Execute($"tap {Number(phone.Screen(), "\"Home\"")}");
                screen = phone.Screen();
                Assert.DoesNotContain("ADD NEW CARD", screen);
                Assert.Contains("Tokyo Bento", screen);
            }
        }
    }
}
