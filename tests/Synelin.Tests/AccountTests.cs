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
        readonly IUserService users = Locator.Current.GetService<IUserService>();
        readonly IAddressService addresses = Locator.Current.GetService<IAddressService>();

        public AccountTests(BackendFixture backend) { this.backend = backend; }

        /// <summary>A signed-in customer on a phone showing a first page; navigation goes from it.</summary>
        Xamarin.Forms.Platform.Text.Session SignedInPhone(string email)
        {
            var user = users.SignUp(new UserRequestModel { firstName = "Al", lastName = "Bo", email = email, mobileNo = "44 7900" + new System.Random().Next(100000, 999999), pswd = "pw1234" }).Result.data;
            users.SignUpVerification(new SignupVerificationRequestModel { customerId = user.userID, guestUserId = 1, otp = backend.LastCode(user.userID) }).Wait();
            Settings.LoggedDetail = user;
            return backend.Show(() => new ContentPage { Title = "Start" });
        }

        static void Run(Xamarin.Forms.Platform.Text.Session phone, System.Action action)
        {
            Device.BeginInvokeOnMainThread(action);
            phone.Settle();
        }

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
                phone.Execute($"type {Number(screen, "Entry")} borough");
                phone.Execute($"tap {Number(phone.Screen(), "8 Southwark Street")}");
                phone.Execute($"tap {Number(phone.Screen(), "Save Location")}");
                screen = phone.Screen();
                Assert.Contains("8 Southwark Street, London SE1", screen);
                phone.Execute($"type {After(screen, "Street")} Stall 4");
                phone.Execute($"tap {Number(phone.Screen(), "Work")}");
                phone.Execute($"tap {Number(phone.Screen(), "default")}");
                phone.Execute($"tap {Number(phone.Screen(), "Save")}");
                Assert.Contains("=== ContentPage - Start", phone.Screen());
                var saved = Saved().Single();
                Assert.Equal(("Work", true, 51.5055), (saved.label, saved.setAsDefault, saved.latPos));
                Assert.Contains("Southwark", saved.addressLine1 + saved.addressLine2);

                Run(phone, () => list.CmdEditAddress.Execute(saved));
                phone.Execute($"tap {Number(phone.Screen(), "Home")}");
                phone.Execute($"tap {Number(phone.Screen(), "Save")}");
                Assert.Equal("Home", Saved().Single().label);

                Run(phone, () => list.CmdDeleteAddress.Execute(list.LstAddress.Single()));
                Assert.Empty(Saved());
            }
        }
    }
}
