/*
 * Drives a signed-in customer's address, card and wallet flows through the app's view models and a
 * text-rendered phone session, then checks both the screen text and what the services have stored.
 * Every test first signs up a fresh customer and verifies them with the code the backend fixture
 * recorded. It stores that customer in Settings.LoggedDetail, where later requests take their
 * customer id, and opens a session on a start page. Card approval on the server is a static switch
 * that is turned on only around the steps meant to succeed. The shared "Backend" collection keeps
 * xUnit from running these tests in parallel with each other.
 */
using System.Linq;
using System.Threading;
using Splat;
using Synelin.Abstractions;
using Synelin.Data.Address;
using Synelin.Data.PaymentCheckout;
using Synelin.Data.User;
using Synelin.Helpers;
using Synelin.Service.Abstractions.Address;
using Synelin.Service.Abstractions.PaymentCheckout;
using Synelin.Service.Abstractions.User;
using Synelin.View.Home;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xunit;
using static Synelin.Tests.BackendFixture;

namespace Synelin.Tests
{
    /// <summary>
    /// Addresses and saved cards of a signed-in customer, on the phone's screen.
    /// </summary>
    [Collection("Backend")]
    public class AccountTests
    {
        readonly BackendFixture backend;
        /// <summary>
        /// xUnit builds a new instance for each test, so both services are looked up from the Splat
        /// locator once per test.
        /// </summary>
        readonly IUserService users = Locator.Current.GetService<IUserService>();
        readonly IAddressService addresses = Locator.Current.GetService<IAddressService>();

        public AccountTests(BackendFixture backend) { this.backend = backend; }

        /// <summary>A signed-in customer on a phone showing a first page; navigation goes from it.</summary>
        Xamarin.Forms.Platform.Text.Session SignedInPhone(string email)
        {
            // Next(100000, 999999) gives six digits, 100000 to 999998 because the upper bound is
            // exclusive, which vary the mobile number from one sign-up to the next. .Result blocks
            // until the account exists.
            var user = users.SignUp(new UserRequestModel { firstName = "Al", lastName = "Bo", email = email, mobileNo = "44 7900" + new System.Random().Next(100000, 999999), pswd = "pw1234" }).Result.data;
            // The OTP is the last code the backend issued for this user id. Wait blocks so the
            // customer is verified before being stored as logged in.
            users.SignUpVerification(new SignupVerificationRequestModel { customerId = user.userID, guestUserId = 1, otp = backend.LastCode(user.userID) }).Wait();
            // Saved and the request models below read the customer id from here, so it must be set
            // before anything else runs.
            Settings.LoggedDetail = user;
            return backend.Show(() => new ContentPage { Title = "Start" });
        }

        /// <summary>
        /// The action is queued on the main thread rather than called directly, and the test then
        /// lets the session settle before it reads the screen.
        /// </summary>
        static void Run(Xamarin.Forms.Platform.Text.Session phone, System.Action action)
        {
            Device.BeginInvokeOnMainThread(action);
            phone.Settle();
        }

        /// <summary>
        /// The call runs on a pool thread and blocks on its result. Null data becomes an empty
        /// array, so "none saved" shows up as length 0.
        /// </summary>
        Address[] Saved() => System.Threading.Tasks.Task.Run(() => addresses.GetAllAddress(new AddressRequestModel { customerId = Settings.LoggedDetail.userID })).Result.data?.ToArray() ?? new Address[0];

        [Fact]
        public void PlaceFoundByTextIsSavedAsAnAddressThenEditedAndDeleted()
        {
            using (var phone = SignedInPhone("al@example.com"))
            {
                var list = Locator.Current.GetService<DeliveryAddressPageViewModel>();
                list.InitWithNavParam(MenuType.sidemenu);
                Run(phone, () => list.CmdAddNewAddress.Execute(null));
                string screen = phone.Screen();
                // Number finds the element's number in the screen text. Typing into the first
                // Entry runs the place search whose result is tapped next.
                phone.Execute($"type {Number(screen, "Entry")} borough");
                phone.Execute($"tap {Number(phone.Screen(), "8 Southwark Street")}");
                phone.Execute($"tap {Number(phone.Screen(), "Save Location")}");
                screen = phone.Screen();
                Assert.Contains("8 Southwark Street, London SE1", screen);
                phone.Execute($"type {After(screen, "Street")} Stall 4");
                phone.Execute($"tap {Number(phone.Screen(), "Work")}");
                phone.Execute($"tap {Number(phone.Screen(), "default")}");
                phone.Execute($"tap {Number(phone.Screen(), "Save")}");
                // A successful Save pops back to the start page.
                Assert.Contains("=== ContentPage - Start", phone.Screen());
                var saved = Saved().Single();
                // Label, default flag and latitude are compared as one tuple, so a mismatch shows
                // all three values.
                Assert.Equal(("Work", true, 51.5055), (saved.label, saved.setAsDefault, saved.latPos));
                Assert.Contains("Southwark", saved.addressLine1 + saved.addressLine2);

                // Editing reuses the saved record and changes only its label.
                Run(phone, () => list.CmdEditAddress.Execute(saved));
                phone.Execute($"tap {Number(phone.Screen(), "Home")}");
                phone.Execute($"tap {Number(phone.Screen(), "Save")}");
                Assert.Equal("Home", Saved().Single().label);

                // The delete is driven from the view model's list rather than the screen, and the
                // server is then expected to hold nothing.
                Run(phone, () => list.CmdDeleteAddress.Execute(list.LstAddress.Single()));
                Assert.Empty(Saved());
            }
        }

        [Fact]
        public void DeliveryAddressIsPickedForTheOrder()
        {
            using (var phone = SignedInPhone("cy2@example.com"))
            {
                // One address is seeded straight through the service, so the list loaded below
                // holds exactly that one entry.
                System.Threading.Tasks.Task.Run(() => addresses.AddAddress(new AddAddressRequestModel { custId = Settings.LoggedDetail.userID, address1 = "1 Soho Square", label = "Home", labelId = 1, latPos = "51.5155", longPos = "-0.1321" })).Wait();
                Address picked = null;
                // The handler captures whatever address is sent with the RefreshAddress message
                // under a string sender.
                MessagingCenter.Subscribe<string, Address>(this, NotificarionCenter.RefreshAddress, (s, a) => picked = a);
                var list = Locator.Current.GetService<DeliveryAddressPageViewModel>();
                // The list is initialised with navmenu here, unlike the sidemenu used when
                // managing addresses, and selecting an address is then expected to send
                // RefreshAddress.
                list.InitWithNavParam(MenuType.navmenu);
                Run(phone, list.GetAllAddress);
                Run(phone, () => list.CmdSelectAddress.Execute(list.LstAddress.Single()));
                // The handler is unsubscribed before the assert, so a failing assert leaves no
                // subscription behind for other tests.
                MessagingCenter.Unsubscribe<string, Address>(this, NotificarionCenter.RefreshAddress);
                Assert.Equal("1 Soho Square", picked.addressLine1);
            }
        }

        [Fact]
        public void SavedCardsAreListedAddedAndDeleted()
        {
            using (var phone = SignedInPhone("di@example.com"))
            {
                var cards = Locator.Current.GetService<ManageCardPageViewModel>();
                Run(phone, cards.GetAllCardsAPI);
                // A freshly signed-up customer has no cards.
                Assert.True(cards.NoCard);
                Run(phone, () => cards.CMDAddCard.Execute(null));
                string screen = phone.Screen();
                // The screen text numbers its elements as "[n] Entry". The regex collects those
                // numbers in screen order, and Zip pairs the first four with card number, name,
                // expiry and CVV, ignoring any further entries.
                var entries = System.Text.RegularExpressions.Regex.Matches(screen, @"\[(\d+)\] Entry").Select(m => m.Groups[1].Value).ToList();
                foreach (var (entry, text) in entries.Zip(new[] { "4000056655665556", "Di Em", "11/38", "321" }))
                    phone.Execute($"type {entry} {text}");
                phone.Execute($"tap {Number(phone.Screen(), "SAVE CARD")}");
                // This attempt is expected to fail because the approval switch is still off.
                Assert.Contains("Your card was declined", phone.Screen());
                phone.Execute("answer OK");
                // The switch is reset in finally, so a failing tap does not leave later tests
                // approving cards.
                SynelinApi.SynelinServer.ApproveCards = true;
                try { phone.Execute($"tap {Number(phone.Screen(), "SAVE CARD")}"); }
                finally { SynelinApi.SynelinServer.ApproveCards = false; }
                // Only the last four digits stay visible in the masked number.
                Assert.Equal("XXXX XXXX XXXX 5556", cards.LstCard.Single().CardDigit);
                Run(phone, () => cards.CMDDeleteCard.Execute(cards.LstCard.Single()));
                Assert.True(cards.NoCard);
            }
            // This runs after the session is disposed and checks the server itself, with null data
            // read as an empty list.
            Assert.Empty(Locator.Current.GetService<IPaymentCheckoutService>().GetAllCards(new CardsRequestModel { customerId = Settings.LoggedDetail.userID }).Result.data ?? new System.Collections.Generic.List<PaymentCard>());
        }

        [Fact]
        public void AddressNeedsALocationAndALabel()
        {
            using (var phone = SignedInPhone("ed@example.com"))
            {
                // Pushing the page with an empty request and saving at once leaves both the
                // location and the label missing.
                Run(phone, () => Locator.Current.GetService<INavigationService>().PushAsync<AddNewAddressPageViewModel>(new AddAddressRequestModel()));
                phone.Execute($"tap {Number(phone.Screen(), "Save")}");
                // The expected text comes from the same helper the app uses to join messages, so
                // the assert does not depend on the helper's format.
                Assert.Contains(AppData.GetErrorMessage(new System.Collections.Generic.List<string> { "Please enter the address", "Please choose the address type" }), phone.Screen());
            }
        }

        [Fact]
        public void WalletShowsItsHistoryAndGrowsWhenACardPaysTheTopUp()
        {
            using (var phone = SignedInPhone("fa@example.com"))
            {
                var payments = Locator.Current.GetService<IPaymentCheckoutService>();
                SynelinApi.SynelinServer.ApproveCards = true;
                try
                {
                    // The card is tokenised and then added while approval is on, so the wallet has
                    // a usable card to pay with. Both awaits run inside one pool-thread task that
                    // the test blocks on.
                    System.Threading.Tasks.Task.Run(async () => await payments.AddCard(new AddCardRequestModel { customerId = Settings.LoggedDetail.userID, cardToken = (await payments.GetStripeCardToken(new StripeCardRequestModel { CardNumber = "4242424242424242", CardholderName = "Fa", CVV = "123", ExpiryDate = "12/39" })).id })).Wait();
                }
                finally { SynelinApi.SynelinServer.ApproveCards = false; }
                var wallet = Locator.Current.GetService<WalletPageViewModel>();
                wallet.InitWithNavParam(MenuType.sidemenu);
                Run(phone, wallet.GetTransactionAPI);
                // A new customer has no wallet transactions yet.
                Assert.True(wallet.IsShowNoTransaction);
                Run(phone, () => wallet.CmdAddMoney.Execute(null));
                // The console length is noted so that only output written after this point is
                // searched for the toast.
                int console = backend.ConsoleLength;
                phone.Execute($"tap {Number(phone.Screen(), "Proceed")}");
                Assert.Contains("[toast] Please enter an amount", backend.ConsoleSince(console));
                phone.Execute($"type {Number(phone.Screen(), "Entry")} 15");
                phone.Execute($"tap {Number(phone.Screen(), "Proceed")}");
                phone.Execute($"tap {Number(phone.Screen(), "\"Card\"")}");
                phone.Execute($"tap {Number(phone.Screen(), "4242")}");
                phone.Execute($"type {Number(phone.Screen(), "Entry")} 123");
                phone.Execute($"tap {Number(phone.Screen(), "\"Pay\"")}");
                // With approval off, the first payment is declined and raises an alert that has to
                // be answered.
                Assert.Contains("[alert] : Your card was declined.", phone.Screen());
                phone.Execute("answer OK");
                SynelinApi.SynelinServer.ApproveCards = true;
                try { phone.Execute($"tap {Number(phone.Screen(), "\"Pay\"")}"); }
                finally { SynelinApi.SynelinServer.ApproveCards = false; }
                Assert.Contains("=== ContentPage - Start", phone.Screen());
                // The balance is read back as the string stored in the application resources.
                Assert.Equal("15.00", Application.Current.Resources["WalletBalance"]);
                Run(phone, wallet.GetTransactionAPI);
                // The top-up appears as the only transaction, with a plus sign and two decimals.
                Assert.Equal("+£15.00", wallet.LstTransaction.Single().CustomAmt);
            }
        }
    }
}
