/*
 * Tests that sign up and verify a customer, fill the cart through the order service, then drive
 * CartPageViewModel commands and the payment screens. Cart builds each scenario in a fixed order:
 * sign-up, OTP verification, static settings, cart lines, an optional default address, then a
 * phone and the address load. Run queues an action on the main thread and settles, so view-model
 * state and screen text can be checked right after it. Static Settings (user, user type, tip, cart
 * count) are shared across tests, and the "Backend" collection keeps them from running in
 * parallel.
 */
using System;
using System.Linq;
using System.Threading;
using Splat;
using Synelin.Abstractions;
using Synelin.Data.Address;
using Synelin.Data.Order;
using Synelin.Data.User;
using Synelin.Helpers;
using Synelin.Service.Abstractions.Address;
using Synelin.Service.Abstractions.Order;
using Synelin.Service.Abstractions.User;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xunit;
using static Synelin.Tests.BackendFixture;

namespace Synelin.Tests
{
    /// <summary>
    /// The cart's view model as the app resolves it, and payment on the phone's screen.
    /// </summary>
    [Collection("Backend")]
    public class CartTests
    {
        readonly BackendFixture backend;
        readonly IUserService users = Locator.Current.GetService<IUserService>();
        readonly IOrderService orders = Locator.Current.GetService<IOrderService>();

        public CartTests(BackendFixture backend) { this.backend = backend; }

        /// <summary>
        /// A signed-in customer (with an address unless asked otherwise) whose cart holds the
        /// products, on a phone; the cart is read as its tab reads it.
        /// </summary>
        (Xamarin.Forms.Platform.Text.Session, CartPageViewModel) Cart(string email, bool address = true, params int[] products)
        {
            // Random.Next's upper bound is exclusive, so the mobile number ends in six digits;
            // each test also passes its own email.
            var user = users.SignUp(new UserRequestModel { firstName = "Cy", lastName = "Do", email = email, mobileNo = "44 7922" + new Random().Next(100000, 999999), pswd = "pw1234" }).Result.data;
            // The OTP is the last code the backend issued for this user; without verification the
            // customer cannot act as a logged user.
            users.SignUpVerification(new SignupVerificationRequestModel { customerId = user.userID, guestUserId = 1, otp = backend.LastCode(user.userID) }).Wait();
            Settings.LoggedDetail = user;
            Settings.LoggedUserType = LoggedUserType.LoggedUser;
            // Clearing the tip makes the first total hold only the cart, e.g. 13.50 for one
            // Pepperoni.
            Settings.OrderTip = 0;
            // Products go in one at a time with quantity 1, each awaited before the next.
            foreach (int product in products)
                orders.AddProductToCart(new AddProductToCartRequestModel { customerId = user.userID, productId = product, quantity = 1 }).Wait();
            if (address)
                Locator.Current.GetService<IAddressService>().AddAddress(new AddAddressRequestModel { custId = user.userID, address1 = "1 Soho Square", label = "Home", labelId = 1, latPos = "51.5155", longPos = "-0.1321", setAsDefault = true }).Wait();
            var phone = backend.Show(() => new ContentPage { Title = "Cart" });
            var cart = Locator.Current.GetService<CartPageViewModel>();
            // Delivery is chosen before GetAllAddress runs so the cart is loaded and priced for
            // delivery.
            cart.ISDeliverySelected = true;
            Run(phone, cart.GetAllAddress);
            return (phone, cart);
        }

        /// <summary>
        /// Every view-model call in these tests goes through here, so the screen and state are
        /// settled before anything is asserted.
        /// </summary>
        static void Run(Xamarin.Forms.Platform.Text.Session phone, Action action)
        {
            Device.BeginInvokeOnMainThread(action);
            phone.Settle();
        }

        [Fact]
        public void QuantitiesChangeTheLinesAndTotalsUntilTheCartIsEmpty()
        {
            var (phone, cart) = Cart("ca@example.com", true, 1002);
            using (phone)
            {
                // Comparing tuples checks name, quantity and total together; one Pepperoni totals
                // 13.50.
                Assert.Equal(("Pepperoni", 1, "13.50"), (cart.LstcartProduct.Single().productName, cart.LstcartProduct.Single().quantity, cart.CartDetail.total));
                Run(phone, () => cart.CMDAddQuantity.Execute(cart.LstcartProduct.Single()));
                // A second Pepperoni makes the total 24.00, 10.50 above the 13.50 for one.
                Assert.Equal((2, "24.00"), (cart.LstcartProduct.Single().quantity, cart.CartDetail.total));
                Run(phone, () => cart.CMDRemoveQuantity.Execute(cart.LstcartProduct.Single()));
                // Two removals take quantity 2 to zero, emptying the cart and resetting the cart
                // badge count.
                Run(phone, () => cart.CMDRemoveQuantity.Execute(cart.LstcartProduct.Single()));
                Assert.True(cart.IsShowNoItem);
                Assert.Equal(0, Settings.CartCount);
            }
        }

        [Fact]
        public void TipAndPromoCodeChangeTheTotals()
        {
            var (phone, cart) = Cart("cb@example.com", true, 1002);
            using (phone)
            {
                // "1" opens the tip popup and "2" the promo code popup; each is filled through its
                // Entry and confirmed with DONE.
                Run(phone, () => cart.CmdPopup.Execute("1"));
                phone.Execute($"type {Number(phone.Screen(), "Entry")} 3");
                phone.Execute($"tap {Number(phone.Screen(), "DONE")}");
                // A tip of 3 takes 13.50 to 16.50.
                Assert.Equal(("3.00", "16.50"), (cart.CartDetail.tip, cart.CartDetail.total));
                Run(phone, () => cart.CmdPopup.Execute("2"));
                phone.Execute($"type {Number(phone.Screen(), "Entry")} SAVE10");
                phone.Execute($"tap {Number(phone.Screen(), "DONE")}");
                // SAVE10 takes the total from 16.50 to 15.50, since the 3.00 tip set above stays
                // in place.
                Assert.Equal(("SAVE10", "15.50"), (cart.CartDetail.discountCode, cart.CartDetail.total));
            }
        }

        [Fact]
        public void GuestIsSentToLogInAndACustomerPaysCashForAPlacedOrder()
        {
            var (phone, cart) = Cart("cc@example.com", true, 1002);
            using (phone)
            {
                // The user type is switched to guest only after the cart is built, so payment
                // sends the user to the login page first.
                Settings.LoggedUserType = LoggedUserType.GuestUser;
                Run(phone, () => cart.CmdPayment.Execute(null));
                Assert.Contains("=== LoginPage", phone.Screen());
                phone.Execute("back");
                Settings.LoggedUserType = LoggedUserType.LoggedUser;
                Run(phone, () => cart.CmdPayment.Execute(null));
                phone.Execute($"tap {Number(phone.Screen(), "Cash on delivery")}");
                phone.Execute($"tap {Number(phone.Screen(), "\"Pay\"")}");
                string screen = phone.Screen();
                Assert.Contains("=== PaymentSuccessfullPage", screen);
                // If the success page shows no "SYN-" number, Value is empty and the comparison
                // with the order history fails.
                string number = System.Text.RegularExpressions.Regex.Match(screen, "SYN-\\d+").Value;
                // A new customer with one placed order must have exactly one order on the first
                // page of history.
                var history = System.Threading.Tasks.Task.Run(() => orders.GetOrderHistory(new OrderHistoryRequestModel { customerId = Settings.LoggedDetail.userID, pageIndex = 1, pageSize = 10 })).Result;
                Assert.Equal(number, history.data.Single().orderNumber);
            }
        }

        [Fact]
        public void WalletWithTooLittleAndADeclinedCardShowTheRefusals()
        {
            var (phone, cart) = Cart("cd@example.com", true, 1002);
            using (phone)
            {
                var payments = Locator.Current.GetService<Service.Abstractions.PaymentCheckout.IPaymentCheckoutService>();
                // Cards are approved only while the card is added; finally turns approval off
                // again even if adding it throws, so the card payment below gets the declined
                // alert.
                SynelinApi.SynelinServer.ApproveCards = true;
                try
                {
                    System.Threading.Tasks.Task.Run(async () =>
                    {
                        var token = await payments.GetStripeCardToken(new Data.PaymentCheckout.StripeCardRequestModel { CardNumber = "4242424242424242", CardholderName = "Cy Do", CVV = "123", ExpiryDate = "12/39" });
                        await payments.AddCard(new Data.PaymentCheckout.AddCardRequestModel { customerId = Settings.LoggedDetail.userID, cardToken = token.id });
                    }).Wait();
                }
                finally { SynelinApi.SynelinServer.ApproveCards = false; }
                Run(phone, () => cart.CmdPayment.Execute(null));
                phone.Execute($"tap {Number(phone.Screen(), "Wallet")}");
                phone.Execute($"tap {Number(phone.Screen(), "\"Pay\"")}");
                Assert.Contains("[alert] : Your wallet balance is too low", phone.Screen());
                phone.Execute("answer OK");
                phone.Execute($"tap {Number(phone.Screen(), "\"Card\"")}");
                phone.Execute($"tap {Number(phone.Screen(), "4242")}");
                // The typed 123 is the card's CVV, entered after choosing the saved card ending
                // 4242.
                phone.Execute($"type {Number(phone.Screen(), "Entry")} 123");
                phone.Execute($"tap {Number(phone.Screen(), "\"Pay\"")}");
                Assert.Contains("[alert] : Your card was declined.", phone.Screen());
            }
        }

        [Fact]
        public void NoReplyShowsTheCommonErrorAndPickupBeforeTheCartLoadsRecalculates()
        {
            var (phone, cart) = Cart("cf@example.com", true, 1002);
            using (phone)
            {
                // While the backend is unreachable, adding, removing and reloading the cart must
                // each show the common error alert, which is dismissed before the next call.
                using (Unreachable())
                    foreach (Action call in new Action[] { () => cart.CMDAddQuantity.Execute(cart.LstcartProduct.Single()), () => cart.CMDRemoveQuantity.Execute(cart.LstcartProduct.Single()), cart.CartDetailAPI })
                    {
                        Run(phone, call);
                        Assert.Contains("[alert] : Something went wrong. Please try again.", phone.Screen());
                        phone.Execute("answer OK");
                    }
                // Resolved again without GetAllAddress run on it here; choosing pickup must load
                // the cart lines on its own.
                var unloaded = Locator.Current.GetService<CartPageViewModel>();
                Run(phone, () => unloaded.CmdPickup.Execute(null));
                Assert.Equal("Pepperoni", unloaded.LstcartProduct.Single().productName);
            }
        }

        [Fact]
        public void CheckoutNeedsAnAddressACodeAndATip()
        {
            // No address, so the first payment attempt is refused.
            var (phone, cart) = Cart("ce@example.com", false, 1002);
            using (phone)
            {
                // Only console output after this point is checked; toasts are written there with a
                // "[toast] " prefix.
                int console = backend.ConsoleLength;
                Run(phone, () => cart.CmdPayment.Execute(null));
                Run(phone, () => cart.CmdPopup.Execute("2"));
                phone.Execute($"tap {Number(phone.Screen(), "DONE")}");
                // Closes the code popup after its empty DONE so the tip popup can be opened next.
                phone.Execute("back");
                Run(phone, () => cart.CmdPopup.Execute("1"));
                // DONE with an empty tip gives "Please Enter Tip Amount", while a typed 0 gives
                // "Please Enter a Valid Tip Amount".
                phone.Execute($"tap {Number(phone.Screen(), "DONE")}");
                phone.Execute($"type {Number(phone.Screen(), "Entry")} 0");
                phone.Execute($"tap {Number(phone.Screen(), "DONE")}");
                string said = backend.ConsoleSince(console);
                // Each toast only has to appear somewhere in the output; their order is not
                // checked.
                foreach (var toast in new[] { "Please Select Address", "Please type code", "Please Enter Tip Amount", "Please Enter a Valid Tip Amount" })
                    Assert.Contains("[toast] " + toast, said);
                console = backend.ConsoleLength;
                // A tip of "1.2.3" is not a valid number and must give the same valid-amount toast
                // as 0.
                phone.Execute($"type {Number(phone.Screen(), "Entry")} 1.2.3");
                phone.Execute($"tap {Number(phone.Screen(), "DONE")}");
                Assert.Contains("[toast] Please Enter a Valid Tip Amount", backend.ConsoleSince(console));
            }
        }
    }
}
