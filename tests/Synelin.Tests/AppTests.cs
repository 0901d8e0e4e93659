/*
 * Runs the app's pages and view models end to end against the in-process server that
 * BackendFixture starts, sharing it through the "Backend" collection so these tests never run in
 * parallel with BackendTests. Most tests first call SignedIn, which signs up and verifies a
 * customer with the code read from the server console and stores it in Settings, the signed-in
 * state the view models read. Page tests open a Session with Show, read its text screen and act on
 * lines by number. Other tests call view-model commands directly and poll the view model or the
 * server with Until, since those commands finish later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Splat;
using Synelin.Controls;
using Synelin.Data.Order;
using Synelin.Data.PaymentCheckout;
using Synelin.Data.Product;
using Synelin.Data.User;
using Synelin.Helpers;
using Synelin.Service.Abstractions.Order;
using Synelin.Service.Abstractions.PaymentCheckout;
using Synelin.Service.Abstractions.User;
using Synelin.View.Home;
using Synelin.View.MyAccount;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xunit;
using static Synelin.Tests.BackendFixture;

namespace Synelin.Tests
{
    /// <summary>
    /// The app's pages and view models, joined as the app joins them, against the backend
    /// replacement; pages are used through the phone stand-in's screen and commands.
    /// </summary>
    [Collection("Backend")]
    public class AppTests
    {
        readonly BackendFixture backend;
        /// <summary>
        /// Resolved from Splat's Locator when the test class is built, which relies on the
        /// collection's BackendFixture having already run App.RegisterDependencies.
        /// </summary>
        readonly IUserService users = Locator.Current.GetService<IUserService>();

        public AppTests(BackendFixture backend) { this.backend = backend; }

        /// <summary>A signed-in customer, as the app keeps it.</summary>
        User SignedIn(string email)
        {
            // The random six-digit suffix, for example 44 7800123456, gives each sign-up its own
            // mobile number in practice on the server all tests share; Result blocks on the
            // service task.
            var signUp = users.SignUp(new UserRequestModel { firstName = "Ann", lastName = "Lee", email = email, mobileNo = "44 7800" + new Random().Next(100000, 999999), pswd = "secret1" }).Result;
            // LastCode reads the last code the server printed for this customer id, so
            // verification must follow the SignUp call above.
            users.SignUpVerification(new SignupVerificationRequestModel { customerId = signUp.data.userID, guestUserId = 1, otp = backend.LastCode(signUp.data.userID) }).Wait();
            // Putting the account into Settings is what later view models act on; each SignedIn
            // call overwrites the one stored by the previous test.
            Settings.LoggedDetail = signUp.data;
            Settings.LoggedUserType = LoggedUserType.LoggedUser;
            return signUp.data;
        }

        /// <summary>
        /// Polls up to 100 times, 50 ms apart, so about five seconds, then asserts once more so
        /// that a condition that never holds fails the test.
        /// </summary>
        static void Until(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
                Thread.Sleep(50);
            Assert.True(done());
        }

        [Fact]
        public void ForgottenPasswordIsSetAgainAfterTheEmailedCode()
        {
            var user = SignedIn("pat@example.com");
            using (var phone = backend.Show(() => new ForgotPasswordPage { BindingContext = Locator.Current.GetService<ForgotPasswordPageViewModel>() }))
            {
                // Number returns the bracketed number of the first line holding the text, or of
                // the nearest less-indented numbered line above it, so a label inside a tappable
                // row still resolves.
                phone.Execute($"tap {Number(phone.Screen(), "Use e-mail")}");
                string screen = phone.Screen();
                phone.Execute($"type {Number(screen, "Entry")} pat@example.com");
                phone.Execute($"tap {Number(phone.Screen(), "SEND")}");
                screen = phone.Screen();
                Assert.Contains("SignupVerificationPage", screen);
                string code = backend.LastCode(user.userID);
                // The wrong code is 1111 unless the sent code is 1111, when it is 2222, so it can
                // never match.
                string wrong = code == "1111" ? "2222" : "1111";
                // The loops below assume the first four Entry numbers on the verification screen
                // are the one-digit code boxes, each typed with one character.
                var boxes = System.Text.RegularExpressions.Regex.Matches(screen, @"\[(\d+)\] Entry").Select(m => m.Groups[1].Value).ToList();
                for (int i = 0; i < 4; i++)
                    phone.Execute($"type {boxes[i]} {wrong[i]}");
                phone.Execute($"tap {Number(phone.Screen(), "Verify Now")}");
                Assert.Contains("[alert] : The verification code is not valid", phone.Screen());
                // Dismisses the alert so the correct code can be typed into the same boxes.
                phone.Execute("answer OK");
                for (int i = 0; i < 4; i++)
                    phone.Execute($"type {boxes[i]} {code[i]}");
                phone.Execute($"tap {Number(phone.Screen(), "Verify Now")}");
                Assert.DoesNotContain("[alert]", phone.Screen());
                // The reset is finished on the view model: with navmenu only the new password and
                // its confirmation are set, unlike the sidemenu change below, which also gives the
                // old one.
                var change = Locator.Current.GetService<ChangePasswordPageViewModel>();
                change.InitWithNavParam(MenuType.navmenu);
                change.TxtNewPassword = change.TxtConfirmNewPassword = "fresh22";
                change.CmdPasswordChange.Execute(null);
                phone.Settle();
            }
            // Logging in with fresh22 after the session closes shows the reset reached the server.
            Assert.True(users.Login(new LoginRequestModel { email = "pat@example.com", pswd = "fresh22" }).Result.status);
        }

        [Fact]
        public void ProductIsAddedToTheCartWithItsOptions()
        {
            var user = SignedIn("quinn@example.com");
            using (var phone = backend.Show(() => new ContentPage()))
            {
                // The selection command runs on the main thread because it navigates; the product
                // carries only an id and a name, so the Large option seen next comes from the
                // server's detail for 1001.
                Device.BeginInvokeOnMainThread(() => Locator.Current.GetService<SearchPageViewModel>().CmdProductSelected.Execute(new Products { itemId = 1001, itemName = "Margherita" }));
                phone.Settle();
                string screen = phone.Screen();
                Assert.Contains("ProductDetailPage", screen);
                Assert.Contains("Large", screen);
                phone.Execute($"tap {Number(screen, "Large")}");
                // While the services point at the dead port the tap fails with the generic alert;
                // disposing restores the address before the retry.
                using (Unreachable())
                    phone.Execute($"tap {Number(phone.Screen(), "Add to cart")}");
                Assert.Contains("[alert] : Something went wrong. Please try again.", phone.Screen());
                phone.Execute("answer OK");
                phone.Execute($"tap {Number(phone.Screen(), "Add to cart")}");
            }
            var cart = Locator.Current.GetService<IOrderService>().GetCartDetail(new AddRemoveProductCartRequestModel { customerId = user.userID, isDelivery = true }).Result;
            var line = cart.data.cartProducts.Single();
            Assert.Equal(1001, line.productId);
            // 11.50 is the expected line price of a Margherita with the Large option tapped.
            Assert.Equal("11.50", line.productPrice);
        }

        [Fact]
        public void NewCardIsRefusedWhenDeclinedAndSavedWhenApproved()
        {
            var user = SignedIn("rae@example.com");
            var card = Locator.Current.GetService<AddNewCardPageViewModel>();
            using (var phone = backend.Show(() => new AddNewCardPage { BindingContext = card }))
            {
                string screen = phone.Screen();
                // The four Entry numbers, in screen order, are card number, cardholder name,
                // expiry and CVV, as the Zip below fills them.
                var entries = System.Text.RegularExpressions.Regex.Matches(screen, @"\[(\d+)\] Entry").Select(m => m.Groups[1].Value).ToList();
                // The number takes digits only; month 00, and a one-digit month already past this
                // year, never stand as a whole date.
                phone.Execute($"type {entries[0]} 4242.4242");
                Assert.Equal("", card.TxtCardNumber);
                phone.Execute($"type {entries[2]} 00");
                Assert.Equal("0", card.TxtExpriry);
                string year = (DateTime.Now.Year % 100).ToString("00");
                // With year 25, typing 225 leaves 02/2: the month is padded and the last digit
                // refused, a case that can only arise from March on.
                if (DateTime.Now.Month > 2)
                {
                    phone.Execute($"type {entries[2]} 2{year}");
                    Assert.Equal("02/" + year[0], card.TxtExpriry);
                }
                foreach (var (entry, text) in entries.Zip(new[] { "4242424242424242", "Rae Lee", "12/39", "123" }))
                    phone.Execute($"type {entry} {text}");
                phone.Execute($"tap {Number(phone.Screen(), "SAVE CARD")}");
                Assert.Contains("Your card was declined", phone.Screen());
                phone.Execute("answer OK");
                // Approval is switched on only for the second tap and reset in finally so later
                // tests on the shared server still get declines.
                SynelinApi.SynelinServer.ApproveCards = true;
                try { phone.Execute($"tap {Number(phone.Screen(), "SAVE CARD")}"); }
                finally { SynelinApi.SynelinServer.ApproveCards = false; }
            }
            var cards = Locator.Current.GetService<IPaymentCheckoutService>().GetAllCards(new CardsRequestModel { customerId = user.userID }).Result;
            Assert.Equal("4242", cards.data.Single().last4);
        }

        [Fact]
        public void AccountInformationIsShownAndItsNamesSaved()
        {
            var user = SignedIn("sid@example.com");
            // Taken before loading so the check below shows GetCustomerDetails keeps the stored
            // mobile number as it was signed up.
            string mobile = user.mobileNo;
            var account = Locator.Current.GetService<AccountInformationPageViewModel>();
            account.GetCustomerDetails();
            // Waits until the load has filled in the name and finished before the name is edited.
            Until(() => account.TxtFirstName == "Ann" && !account.IsBusy);
            Assert.Equal(mobile, Settings.LoggedDetail.mobileNo);
            account.TxtFirstName = "Sidney";
            account.CmdSaveChanges.Execute(null);
            Until(() => users.GetCustomerDetails(new Data.Address.AddressRequestModel { customerId = user.userID }).Result.data.firstName == "Sidney");
            // Saving also updates the signed-in details kept in Settings.
            Assert.Equal("Sidney", Settings.LoggedDetail.firstName);
        }

        [Fact]
        public void ViewModelsOfPagesLeftBehindAreLetGo()
        {
            SignedIn("gil@example.com");
            using (var phone = backend.Show(() => new ContentPage()))
            {
                WeakReference[] left = null;
                // Leave runs on the main thread and is marked NoInlining so the view models are
                // referenced only from its finished frame; Until then collects garbage until every
                // WeakReference is dead, failing after about five seconds if any is still held.
                Device.BeginInvokeOnMainThread(() => left = Leave());
                phone.Settle();
                Until(() =>
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    return left.All(model => !model.IsAlive);
                });
            }
        }

        /// <summary>The view models of pages that were opened and left, held only weakly.</summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static WeakReference[] Leave() => new object[]
        {
            Locator.Current.GetService<AddNewAddressPageViewModel>(), Locator.Current.GetService<DeliveryAddressPageViewModel>(),
            Locator.Current.GetService<LiveTrackingPageViewModel>(), Locator.Current.GetService<HomePageViewModel>(),
            Locator.Current.GetService<MyOrderHistoryPageViewModel>()
        }.Select(model => new WeakReference(model)).ToArray();

        [Fact]
        public void SignedInPasswordChangeNeedsTheOldPassword()
        {
            SignedIn("tom@example.com");
            var change = Locator.Current.GetService<ChangePasswordPageViewModel>();
            // sidemenu is the signed-in path, where the current password secret1 is given along
            // with the new one.
            change.InitWithNavParam(MenuType.sidemenu);
            change.TxtOldPassword = "secret1";
            change.TxtNewPassword = change.TxtConfirmNewPassword = "better9";
            change.CmdPasswordChange.Execute(null);
            Until(() => users.Login(new LoginRequestModel { email = "tom@example.com", pswd = "better9" }).Result.status);
        }

        [Fact]
        public void TermsOfUseAreReadFromTheBackendAndHelpOpensTheChat()
        {
            var content = Locator.Current.GetService<CommonContentPageViewModel>();
            content.InitWithNavParam(new Base.ContentPageModel { Title = "Terms", topicType = TopicType.Terms });
            content.GetContent();
            // Terms come back as HTML set on webViewSource; the null checks keep polling while
            // nothing has loaded.
            Until(() => (content.webViewSource?.Html ?? "").Contains("<h1>Terms</h1>"));
            var help = Locator.Current.GetService<CommonContentPageViewModel>();
            help.InitWithNavParam(new Base.ContentPageModel { Title = "Help", topicType = TopicType.ChatScript });
            help.GetContent();
            // The chat topic yields a URL instead of HTML, and the page it names is then fetched
            // to check it is the help page.
            Until(() => help.URL != null);
            Assert.Contains("<h1>Help</h1>", new System.Net.Http.HttpClient().GetStringAsync(help.URL).Result);
        }

        [Fact]
        public void HelperRules()
        {
            Assert.True(Validation.IsValidate("ann.lee@example.co.uk", Validation.VALIDATION_EMAIL));
            Assert.False(Validation.IsValidate("ann@example", Validation.VALIDATION_EMAIL));
            Assert.True(Validation.IsValidate("7700900123", Validation.VALIDATION_PHONE_NUMBER));
            Assert.False(Validation.IsValidate("77009a0123", Validation.VALIDATION_PHONE_NUMBER));
            // The whitespace-only entry is dropped and the rest are joined with
            // Environment.NewLine.
            Assert.Equal("First" + Environment.NewLine + "Second", AppData.GetErrorMessage(new List<string> { "First", " ", "Second" }));
            // A key with no resource comes back unchanged.
            Assert.Equal("NB.APP.No.Such.Key", AppData.GetStringFromLocalResource("NB.APP.No.Such.Key"));
            Assert.Equal("Mamma", Newtonsoft.Json.JsonConvert.DeserializeObject<Products>("{\"brandName\":\"Mamma\",\"specifications\":[{\"id\":14}]}").brandName);
            var route = Locator.Current.GetService<Service.Abstractions.Address.IAddressService>().GetDirections("51.5", "-0.1", "51.51", "-0.12").Result;
            // The route from GetDirections decodes to 11 points running from the start latitude
            // 51.5 to the end longitude -0.12, checked to five decimals.
            var points = PolylineHelper.Decode(route.Routes.First().OverviewPolyline.Points).ToList();
            Assert.Equal(11, points.Count);
            Assert.Equal(51.5, points.First().Position.Latitude, 5);
            Assert.Equal(-0.12, points.Last().Position.Longitude, 5);
        }

        [Fact]
        public void RatingFollowsTheTouchRoundedByItsType()
        {
            var rating = new RatingView { EnableTouchEvents = true, ViewHeight = 40, Spacing = 10, RatingType = RatingType.Full };
            var size = new SkiaSharp.SKSize(240, 40);
            // Touch x 105 in a 240 by 40 view gives 3 when Full and 2.5 when Half, and x 400, past
            // the width, gives the top value 5.
            Assert.Equal(3, rating.ValueAt(105, size));
            rating.RatingType = RatingType.Half;
            Assert.Equal(2.5, rating.ValueAt(105, size));
            Assert.Equal(5, rating.ValueAt(400, size));
        }
    }
}
