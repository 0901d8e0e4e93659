/*
 * Calls the app's service classes directly against the in-process server that BackendFixture
 * starts and checks its replies for accounts and codes, profiles, addresses, favourites, listings,
 * cart pricing, checkout, cards, wallet, order tracking, reviews and static content. All tests
 * share that server through the "Backend" collection, so each builds its own guest or account
 * under its own e-mail and asserts only on what it created or on the restaurants and products the
 * server starts with. The helpers build on each other: Account signs up and verifies, Checkout
 * saves an address with AddressOf first, and PaidOrder adds a product, checks out and pays with
 * method 4. Card approval is a static server switch that Token and the tests turn on for a single
 * call and reset in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuanoTec.Data.Category;
using QuanoTec.Service.Category;
using QuanoTec.Service.Home;
using Synelin.Data.Address;
using Synelin.Data.CheckoutProduct;
using Synelin.Data.Favourite;
using BannerRequsetModel = Synelin.Data.Home.BannerRequsetModel;
using Synelin.Data.Order;
using Synelin.Data.PaymentCheckout;
using Synelin.Data.Product;
using Synelin.Data.Restaurants;
using Synelin.Data.Review;
using Synelin.Data.User;
using Synelin.Data.Version;
using Synelin.Data.Wallet;
using Synelin.Service.Address;
using Synelin.Service.Favourite;
using Synelin.Service.Home;
using Synelin.Service.Order;
using Synelin.Service.PaymentCheckout;
using Synelin.Service.Product;
using Synelin.Service.Review;
using Synelin.Service.User;
using Synelin.Service.Version;
using Synelin.Service.Wallet;
using Xunit;

namespace Synelin.Tests
{
    /// <summary>
    /// The backend replacement, through the 004 services as the app calls them.
    /// </summary>
    [Collection("Backend")]
    public class BackendTests
    {
        readonly BackendFixture backend;
        /// <summary>
        /// Services are constructed directly rather than taken from the Locator; they reach the
        /// server through the base address BackendFixture sets before any test runs.
        /// </summary>
        readonly UserService users = new UserService();
        readonly OrderService orders = new OrderService();
        readonly AddressService addresses = new AddressService();
        readonly PaymentCheckoutService payments = new PaymentCheckoutService();
        readonly WalletService wallet = new WalletService();
        readonly ReviewService reviews = new ReviewService();

        public BackendTests(BackendFixture backend) { this.backend = backend; }

        #region Helpers
        /// <summary>
        /// Each call asks the server for a new guest, whose userID is then used as customerId for
        /// guest carts and favourites.
        /// </summary>
        async Task<User> Guest() => (await users.CreateGuestUser(new CreateGuestUserRequestModel { deviceType = "Android" })).data;

        async Task<User> Account(string email)
        {
            var guest = await Guest();
            // A random six-digit suffix gives each account its own mobile number in practice,
            // since every test signs up on the same server.
            var signUp = await users.SignUp(new UserRequestModel { firstName = "Ann", lastName = "Lee", email = email, mobileNo = "44 7700" + new Random().Next(100000, 999999), pswd = "secret1" });
            // The server's message becomes the assertion message, so a refused sign-up shows why.
            Assert.True(signUp.status, signUp.message);
            // The code is read back from the server console by customer id, so it has to be taken
            // after this SignUp.
            var verified = await users.SignUpVerification(new SignupVerificationRequestModel { customerId = signUp.data.userID, guestUserId = guest.userID, otp = backend.LastCode(signUp.data.userID) });
            Assert.True(verified.status, verified.message);
            return signUp.data;
        }

        /// <summary>
        /// Each value id becomes a preselected attribute value; replace is sent as
        /// isRestnCookChanged, which lets a product of another restaurant replace the cart instead
        /// of getting 409, as the conflict test shows.
        /// </summary>
        Task<CartDetailModel> Add(int customerId, int productId, int quantity = 1, bool replace = false, params int[] valueIds) =>
            orders.AddProductToCart(new AddProductToCartRequestModel
            {
                customerId = customerId, productId = productId, quantity = quantity, isRestnCookChanged = replace,
                productAttributes = valueIds.Select(id => new ProductAttribute { productAttributeValueId = id, isPreSelected = true }).ToList(),
            });

        async Task<int> AddressOf(int customerId)
        {
            // Every saved address uses the same Soho coordinates and asks to be the default.
            var saved = await addresses.AddAddress(new AddAddressRequestModel { custId = customerId, labelId = 1, label = "Home", address1 = "1 Soho Square", address2 = "Flat 2", city = "London", latPos = "51.5155", longPos = "-0.1321", setAsDefault = true });
            Assert.True(saved.status, saved.message);
            // The last address listed is taken as the one just saved; the address test expects the
            // newest default at the end of the list.
            return (await addresses.GetAllAddress(new AddressRequestModel { customerId = customerId })).data.Last().id;
        }

        async Task<CheckoutItemsDetail> Checkout(int customerId)
        {
            int addressId = await AddressOf(customerId);
            // The same address serves for delivery and billing; the order id in the result is what
            // the payment calls take.
            var result = await orders.GetCheckoutCartProduct(new CheckoutCartProductRequestModel { customerId = customerId, isDelivery = true, deliveryAddressId = addressId, billingAddressId = addressId });
            Assert.True(result.status, result.message);
            return result.data;
        }

        async Task<int> PaidOrder(int customerId)
        {
            // Product 1003 is added with no options, and the paid checkout below could not succeed
            // with an empty cart.
            await Add(customerId, 1003);
            var order = await Checkout(customerId);
            // Method 4 with isSuccess true is the cash payment that places the order without any
            // card.
            var paid = await orders.PaymentCheckout(new PaymentCheckoutRequestModel { customerId = customerId, orderId = order.orderId, paymentMethodId = 4, isSuccess = true });
            Assert.True(paid.status, paid.message);
            return order.orderId;
        }

        async Task<StripeCardResponseModel> Token(bool approve)
        {
            // ApproveCards is static on the server, so it is reset in finally even if the token
            // call throws, keeping declines the default for other tests.
            SynelinApi.SynelinServer.ApproveCards = approve;
            // The card details are fixed; only the switch decides whether a token id or an error
            // comes back.
            try { return await payments.GetStripeCardToken(new StripeCardRequestModel { CardNumber = "4242 4242 4242 4242", CardholderName = "Ann Lee", CVV = "123", ExpiryDate = "12/39" }); }
            finally { SynelinApi.SynelinServer.ApproveCards = false; }
        }

        /// <summary>
        /// Waits 8 × StatusStepSeconds, 4 seconds with 0.5, the time the tracking and review tests
        /// count on for an order to reach delivered.
        /// </summary>
        static Task Delivered() => Task.Delay(TimeSpan.FromSeconds(BackendFixture.StatusStepSeconds * 8));
        #endregion

        [Fact]
        public async Task GuestGetsANewCustomerId()
        {
            var first = await Guest();
            var second = await Guest();
            // Ids are positive and each guest gets a new one.
            Assert.True(first.userID > 0);
            Assert.NotEqual(first.userID, second.userID);
        }

        [Fact]
        public async Task SignUpNeedsTheSentCodeAndRefusesADuplicate()
        {
            var signUp = await users.SignUp(new UserRequestModel { firstName = "Bo", email = "bo@example.com", mobileNo = "44 7700900111", pswd = "pw1234" });
            // No guest is made here; the new account stays Pending until its code is verified.
            Assert.Equal("Pending", signUp.data.userStatus);
            // The wrong code is 0000 unless the sent code happens to be 0000, when 1111 is used,
            // so it never matches.
            var wrong = await users.SignUpVerification(new SignupVerificationRequestModel { customerId = signUp.data.userID, guestUserId = 1, otp = "0000" == backend.LastCode(signUp.data.userID) ? "1111" : "0000" });
            Assert.False(wrong.status);
            var right = await users.SignUpVerification(new SignupVerificationRequestModel { customerId = signUp.data.userID, guestUserId = 1, otp = backend.LastCode(signUp.data.userID) });
            Assert.True(right.status);
            // The same address in upper case is expected to be refused, so the duplicate check
            // ignores letter case.
            var again = await users.SignUp(new UserRequestModel { email = "BO@example.com", mobileNo = "44 1", pswd = "x" });
            Assert.False(again.status);
        }

        [Fact]
        public async Task LogInChecksPasswordAndVerificationAndMovesTheGuestCart()
        {
            var guest = await Guest();
            // The guest's cart holds 1002 before the account exists.
            await Add(guest.userID, 1002);
            var pending = await users.SignUp(new UserRequestModel { email = "cy@example.com", mobileNo = "44 7700900222", pswd = "pw1234" });
            var wrong = await users.Login(new LoginRequestModel { email = "cy@example.com", pswd = "nope" });
            Assert.False(wrong.status);
            // With the right password but no verification, the reply still carries the user, with
            // status Pending.
            var unverified = await users.Login(new LoginRequestModel { email = "cy@example.com", pswd = "pw1234", guestUserId = guest.userID });
            Assert.Equal("Pending", unverified.data.userStatus);
            await users.SignUpVerification(new SignupVerificationRequestModel { customerId = pending.data.userID, guestUserId = guest.userID, otp = backend.LastCode(pending.data.userID) });
            // The phone is given as +44 7700900222, with a plus, yet matches the number signed up
            // as 44 7700900222.
            var byPhone = await users.Login(new LoginRequestModel { phone = "+44 7700900222", pswd = "pw1234", guestUserId = guest.userID });
            Assert.Equal("Active", byPhone.data.userStatus);
            var cart = await orders.GetCartDetail(new AddRemoveProductCartRequestModel { customerId = byPhone.data.userID, isDelivery = true });
            // After verifying and logging in with the guest's id, the account's cart holds the
            // guest's 1002.
            Assert.Equal(1002, cart.data.cartProducts.Single().productId);
        }

        [Fact]
        public async Task SocialLogInCreatesOrFindsTheAccount()
        {
            var exists = await users.CheckUserExist(new UserExistRequestModel { email = "dee@example.com" });
            // Before the first social login no account exists for this address.
            Assert.False(exists.data.isUserExist);
            var first = await users.SocialLogin(new SocialLoginRequestModel { accountId = "g-1", loginType = "Google", email = "dee@example.com", firstName = "Dee", mobileNo = "44 7700900333" });
            // The second login sends only the account id, login type and e-mail, and gets the same
            // user back.
            var second = await users.SocialLogin(new SocialLoginRequestModel { accountId = "g-1", loginType = "Google", email = "dee@example.com" });
            Assert.Equal("Active", first.data.userStatus);
            Assert.Equal(first.data.userID, second.data.userID);
            // The lookup matches the e-mail in another case and returns the mobile number given at
            // the first social login.
            Assert.Equal("44 7700900333", (await users.CheckUserExist(new UserExistRequestModel { email = "DEE@example.com" })).data.mobileNo);
        }

        [Fact]
        public async Task ForgottenPasswordIsResetWithTheVerifiedCodeAndChangedWithTheOldOne()
        {
            var user = await Account("eve@example.com");
            var forgot = await users.ForgetPassword(new ForgetPasswordRequestModel { email = "eve@example.com" });
            // The code is looked up by the user id that ForgetPassword returns.
            string code = backend.LastCode(forgot.data.userID);
            // Resetting with the code is refused until that code has been verified through
            // SignUpVerification.
            var early = await users.ResetPassword(new ResetPasswordRequestModel { customerId = user.userID, oldPassword = "", otp = code, newPassword = "new1", IsForgetPassword = true });
            Assert.False(early.status);
            Assert.True((await users.SignUpVerification(new SignupVerificationRequestModel { customerId = user.userID, otp = code })).status);
            Assert.True((await users.ResetPassword(new ResetPasswordRequestModel { customerId = user.userID, oldPassword = "", otp = code, newPassword = "new1", IsForgetPassword = true })).status);
            // Without IsForgetPassword the old password is checked: secret1 no longer matches
            // after the reset to new1.
            Assert.False((await users.ResetPassword(new ResetPasswordRequestModel { customerId = user.userID, oldPassword = "secret1", newPassword = "new2" })).status);
            Assert.True((await users.ResetPassword(new ResetPasswordRequestModel { customerId = user.userID, oldPassword = "new1", newPassword = "new2" })).status);
            Assert.True((await users.Login(new LoginRequestModel { email = "eve@example.com", pswd = "new2" })).status);
            // An address with no account is refused.
            Assert.False((await users.ForgetPassword(new ForgetPasswordRequestModel { email = "nobody@example.com" })).status);
        }

        [Fact]
        public async Task ProfileIsReadAndUpdated()
        {
            var user = await Account("fay@example.com");
            // The update names the user by id, not customerId.
            Assert.True((await users.UpdateCustomer(new UpdateCustomerRequestModel { id = user.userID, firstName = "Faye", lastName = "Ray" })).status);
            var details = await users.GetCustomerDetails(new AddressRequestModel { customerId = user.userID });
            Assert.Equal("Faye", details.data.firstName);
            // mobileStd is 44, the part of the signed-up mobile before the space.
            Assert.Equal("44", details.data.mobileStd);
        }

        [Fact]
        public async Task AddressesAreSavedUpdatedAndDeleted()
        {
            var user = await Account("gus@example.com");
            // With no addresses saved the list call reports failure rather than an empty list.
            Assert.False((await addresses.GetAllAddress(new AddressRequestModel { customerId = user.userID })).status);
            int first = await AddressOf(user.userID);
            int second = await AddressOf(user.userID);
            var list = (await addresses.GetAllAddress(new AddressRequestModel { customerId = user.userID })).data;
            // Saving the second default clears the flag on the first.
            Assert.Equal(new[] { false, true }, list.Select(a => a.setAsDefault));
            Assert.Equal(51.5155, list[0].latPos);
            // The update sends coordinates with comma decimal separators, which come back as
            // 51.5136 below.
            Assert.True((await addresses.UpdateAddress(new AddAddressRequestModel { id = first, custId = user.userID, address1 = "2 Dean Street", city = "London", latPos = "51,5136", longPos = "-0,1319" })).status);
            // A customer id that does not own the address cannot delete it.
            Assert.False((await addresses.DeleteAddress(new DeleteAddressRequestModel { custId = user.userID + 1000, addressId = second })).status);
            Assert.True((await addresses.DeleteAddress(new DeleteAddressRequestModel { custId = user.userID, addressId = second })).status);
            var left = (await addresses.GetAllAddress(new AddressRequestModel { customerId = user.userID })).data.Single();
            Assert.Equal("2 Dean Street", left.addressLine1);
            Assert.Equal(51.5136, left.latPos);
        }

        [Fact]
        public async Task FavouritesToggleAndList()
        {
            var wishes = new WishService();
            var guest = await Guest();
            var added = await wishes.GetAddRemoveFavourite(new WishRequest { customerId = guest.userID, merchantId = 2 });
            // The first toggle adds restaurant 2, so isRemoved is false; the same call again
            // removes it.
            Assert.False(added.data.isRemoved);
            var list = await wishes.GetFavourite(new WishRequest { customerId = guest.userID, pageIndex = 0, pageSize = 10 });
            Assert.Equal(2, list.data.cooknRests.Single().restnCookId);
            Assert.True(list.data.cooknRests.Single().isInFavorite);
            Assert.True((await wishes.GetAddRemoveFavourite(new WishRequest { customerId = guest.userID, merchantId = 2 })).data.isRemoved);
            // Without page fields the list still answers, with zero records once the favourite is
            // gone.
            Assert.Equal(0, (await wishes.GetFavourite(new WishRequest { customerId = guest.userID })).data.totalRecords);
        }

        [Fact]
        public async Task HomeListsFollowModeCategorySearchAndOffers()
        {
            var guest = await Guest();
            // Two home banners come back for an empty request.
            Assert.Equal(2, (await new BannerService().GetHomeBanner(new BannerRequsetModel())).data.Count);
            // With restType 2 the business categories are Pizza then Healthy.
            var takeaway = await new CategoryService().GetBussinessCategory(new BussinessCategoryRequestModel { customerId = guest.userID, restType = 2 });
            Assert.Equal(new[] { "Pizza", "Healthy" }, takeaway.data.Select(c => c.name));
            var home = new HomeService();
            // With a position given, the first result is Luigi's Trattoria and its distance is
            // text ending in km.
            var all = await home.GetTopRatedRestaurants(new RestaurantsRequestModel { CustomerId = guest.userID, latPos = 51.5155, longPos = -0.1321 });
            Assert.Equal("Luigi's Trattoria", all.data.First().cooknRestName);
            Assert.EndsWith("km", all.data.First().distance);
            // Filtering by restType 1 with category 2, by the search text vegan, and by offers
            // each leave a single restaurant id.
            Assert.Equal(new[] { 2 }, (await home.GetTopRatedRestaurants(new RestaurantsRequestModel { restType = 1, merchantCategoryIds = "2" })).data.Select(r => r.restnCookId));
            Assert.Equal(new[] { 3 }, (await home.GetTopRatedRestaurants(new RestaurantsRequestModel { searchValue = "vegan" })).data.Select(r => r.restnCookId));
            Assert.Equal(new[] { 1 }, (await new WishService().GetOffers(new RestaurantsRequestModel { getMerchantOffer = true })).data.Select(r => r.restnCookId));
            // A search with no match reports failure rather than an empty list.
            Assert.False((await home.GetTopRatedRestaurants(new RestaurantsRequestModel { searchValue = "no such food" })).status);
        }

        [Fact]
        public async Task RestaurantPageListsItsBannersCategoriesProductsAndOptions()
        {
            var restaurant = (await new HomeService().GetMerchantDetail(new RestaurantsDetailRequestModel { restnCookId = 1 })).data.Single();
            Assert.Equal("Luigi's Trattoria", restaurant.cooknRestName);
            Assert.Single((await new BannerService().GetMerchantBanner(new BannerRequsetModel { restncookId = 1 })).data);
            var categories = await new CategoryService().GetCategory(new CategoryRequestModel { merchantId = 1 });
            Assert.Equal(new[] { "Pizza", "Pasta", "Drinks" }, categories.data.Select(c => c.name));
            var products = new ProductService();
            var all = await products.GetAllProducts(new ProductRequestModel { merchantid = 1 });
            // totalRecords counts all four products of restaurant 1.
            Assert.Equal(4, all.totalRecords);
            // categories.data[0] is Pizza, per the check above, so its products are the two
            // pizzas.
            var pizzas = await products.GetProducts(new ProductRequestModel { merchantid = 1, categoryId = categories.data[0].categoryId });
            Assert.Equal(new[] { "Margherita", "Pepperoni" }, pizzas.data.Select(p => p.itemName));
            // A keyword search needs no merchant id.
            Assert.Equal("Salmon Nigiri", (await products.GetProducts(new ProductRequestModel { keywords = "salmon" })).data.Single().itemName);
            var detail = await products.GetProductDetailByProductId(new ProductDetailByProdcutIdRequestModel { productId = 1001 });
            Assert.Equal(new[] { "Size", "Extra toppings" }, detail.data.productProductAttributes.Select(g => g.attributeName));
            // The second value of the Size group is priced 3.00, kept as a string with two
            // decimals.
            Assert.Equal("3.00", detail.data.productProductAttributes[0].productAttribute[1].price);
        }

        [Fact]
        public async Task CartPricesOptionsQuantitiesTipAndCoupon()
        {
            var guest = await Guest();
            // A guest with nothing added still gets a successful reply with no cart lines.
            var empty = await orders.GetCartDetail(new AddRemoveProductCartRequestModel { customerId = guest.userID, isDelivery = true });
            Assert.True(empty.status);
            Assert.Empty(empty.data.cartProducts);
            // 1001 with no options is refused, and so is the pair 11 and 12, while 12 with 21 is
            // accepted below.
            Assert.False((await Add(guest.userID, 1001)).status);
            Assert.False((await Add(guest.userID, 1001, 1, false, 11, 12)).status);
            var cart = await Add(guest.userID, 1001, 2, false, 12, 21);
            // Two at 24.50 means 12.25 per item with values 12 and 21.
            Assert.Equal("24.50", cart.data.subtotal);
            // The same values in the other order join the existing line, so its quantity goes from
            // 2 to 3 instead of a second line appearing.
            cart = await Add(guest.userID, 1001, 1, false, 21, 12);
            int line = cart.data.cartProducts.Single().cartItemId;
            Assert.Equal(3, cart.data.cartProducts.Single().quantity);
            cart = await orders.RemoveQuantityFromProduct(new AddRemoveProductCartRequestModel { customerId = guest.userID, cartItemId = line, isDelivery = true });
            Assert.Equal(2, cart.data.cartProducts.Single().quantity);
            // cartItemId 0 leaves the line at quantity 2, since the expected figures still start
            // from 24.50, and applies the tip and coupon.
            cart = await orders.AddQuantityToProduct(new AddRemoveProductCartRequestModel { customerId = guest.userID, cartItemId = 0, isDelivery = true, tipAmount = 2, couponCode = "SAVE10" });
            // 24.50 + 5% tax 1.23 + delivery 2.50 + service 0.50 + tip 2.00 - 10% 2.45
            Assert.Equal(new[] { "2.45", "1.23", "2.50", "2.00", "28.28" }, new[] { cart.data.totalDiscount, cart.data.tax, cart.data.deliveryCharges, cart.data.tip, cart.data.total });
            Assert.False((await orders.AddQuantityToProduct(new AddRemoveProductCartRequestModel { customerId = guest.userID, isDelivery = true, couponCode = "BOGUS" })).status);
            // Switching to takeaway drops the delivery charge and the tip even though a tip is
            // sent.
            cart = await orders.AddQuantityToProduct(new AddRemoveProductCartRequestModel { customerId = guest.userID, isTakeAway = true, tipAmount = 2, couponCode = "SAVE10" });
            Assert.Equal(new[] { "0.00", "0.00" }, new[] { cart.data.deliveryCharges, cart.data.tip });
            // Six of 1004 is refused and five accepted, and adding one more to that line is
            // refused too.
            Assert.False((await Add(guest.userID, 1004, 6)).status);
            cart = await Add(guest.userID, 1004, 5);
            Assert.False((await orders.AddQuantityToProduct(new AddRemoveProductCartRequestModel { customerId = guest.userID, cartItemId = cart.data.cartProducts.Last().cartItemId, isTakeAway = true })).status);
            // The 1001 line is at quantity 2, so two removals take it out, leaving only the 1004
            // line.
            for (int i = 0; i < 2; i++)
                cart = await orders.RemoveQuantityFromProduct(new AddRemoveProductCartRequestModel { customerId = guest.userID, cartItemId = line, isTakeAway = true });
            Assert.True(cart.status);
            Assert.Equal(1004, cart.data.cartProducts.Single().productId);
        }

        [Fact]
        public async Task AnotherRestaurantsProductAsksBeforeReplacingTheCart()
        {
            var guest = await Guest();
            await Add(guest.userID, 1002);
            var conflict = await Add(guest.userID, 2001);
            Assert.False(conflict.status);
            // The conflict comes back with status code 409, not only a false status.
            Assert.Equal(409, conflict.status_code);
            // With replace set the cart holds only 2001 and belongs to Tokyo Bento.
            var replaced = await Add(guest.userID, 2001, 1, true);
            Assert.Equal("Tokyo Bento", replaced.data.merchantName);
            Assert.Equal(2001, replaced.data.cartProducts.Single().productId);
        }

        [Fact]
        public async Task CheckoutRecomputesTotalsAndCashPaymentPlacesTheOrder()
        {
            var user = await Account("hal@example.com");
            // Checkout with an empty cart is refused.
            Assert.False((await orders.GetCheckoutCartProduct(new CheckoutCartProductRequestModel { customerId = user.userID, isDelivery = true })).status);
            await Add(user.userID, 1002, 2);
            var order = await Checkout(user.userID);
            // Two of 1002 with delivery come to 24.00 at checkout.
            Assert.Equal("24.00", order.orderTotal);
            var methods = await payments.GetPaymentMethod(new PaymentMethodRequestModel { customerId = user.userID });
            Assert.Contains(methods.data, m => m.id == 4);
            // Method 3 without a card id is refused; cash, method 4, succeeds once, and a second
            // payment of the same order is refused.
            Assert.False((await orders.PaymentCheckout(new PaymentCheckoutRequestModel { customerId = user.userID, orderId = order.orderId, paymentMethodId = 3, isSuccess = true })).status);
            Assert.True((await orders.PaymentCheckout(new PaymentCheckoutRequestModel { customerId = user.userID, orderId = order.orderId, paymentMethodId = 4, isSuccess = true })).status);
            Assert.False((await orders.PaymentCheckout(new PaymentCheckoutRequestModel { customerId = user.userID, orderId = order.orderId, paymentMethodId = 4, isSuccess = true })).status);
            // Placing the order empties the cart.
            Assert.Empty((await orders.GetCartDetail(new AddRemoveProductCartRequestModel { customerId = user.userID, isDelivery = true })).data.cartProducts);
        }

        [Fact]
        public async Task CardTokensAreDeclinedUnlessApprovedAndApprovedCardsAreSavedListedAndDeleted()
        {
            var user = await Account("ivy@example.com");
            var declined = await Token(false);
            // A declined token has an error and no id; the approved one's id is what AddCard
            // takes.
            Assert.NotNull(declined.error);
            Assert.Null(declined.id);
            var approved = await Token(true);
            Assert.True((await payments.AddCard(new AddCardRequestModel { customerId = user.userID, cardToken = approved.id })).status);
            // The same token cannot be added twice.
            Assert.False((await payments.AddCard(new AddCardRequestModel { customerId = user.userID, cardToken = approved.id })).status);
            var card = (await payments.GetAllCards(new CardsRequestModel { customerId = user.userID })).data.Single();
            // The saved card shows only its last four digits and keeps the 12/39 expiry.
            Assert.Equal("XXXX XXXX XXXX 4242", card.CardDigit);
            Assert.Equal("12/39", card.ExDate);
            await Add(user.userID, 1003);
            var order = await Checkout(user.userID);
            // Paying with a saved card sends method 3 and the card id as a string; the server
            // checks ApproveCards again at payment time.
            var bySavedCard = new PaymentCheckoutRequestModel { customerId = user.userID, orderId = order.orderId, paymentMethodId = 3, cardId = card.cardId.ToString(), isSuccess = true };
            Assert.Equal("Your card was declined.", (await orders.PaymentCheckout(bySavedCard)).message);
            SynelinApi.SynelinServer.ApproveCards = true;
            try { Assert.True((await orders.PaymentCheckout(bySavedCard)).status); }
            finally { SynelinApi.SynelinServer.ApproveCards = false; }
            Assert.True((await payments.DeleteCard(new DeleteCardRequestModel { customerId = user.userID, cardId = card.cardId })).status);
            // Once the only card is deleted the list reports failure.
            Assert.False((await payments.GetAllCards(new CardsRequestModel { customerId = user.userID })).status);
        }

        [Fact]
        public async Task WalletIsToppedUpByCardAndPaysWhenTheBalanceIsEnough()
        {
            var user = await Account("jo@example.com");
            await Add(user.userID, 1003);
            var order = await Checkout(user.userID);
            var pay = new PaymentCheckoutRequestModel { customerId = user.userID, orderId = order.orderId, paymentMethodId = 6, isWalletPay = true, isSuccess = true };
            // Wallet payment is refused while the balance is zero.
            Assert.False((await orders.PaymentCheckoutWithWallet(pay)).status);
            // AddMoneyCheckout opens a top-up whose walletTransactionId the AddMoneyToWallet calls
            // then send as id.
            var topUp = await wallet.AddMoneyCheckout(new CheckoutWalletMoneyRequestModel { customerId = user.userID, amount = 20 });
            // The declined token's id is null, so this top-up is refused and the balance stays at
            // zero.
            Assert.False((await wallet.AddMoneyToWallet(new AddMoneyRequestModel { customerId = user.userID, id = topUp.data.walletTransactionId, amount = 20, paymentMethodId = 3, paymentToken = (await Token(false)).id, isSuccess = true })).status);
            var added = await wallet.AddMoneyToWallet(new AddMoneyRequestModel { customerId = user.userID, id = topUp.data.walletTransactionId, amount = 20, paymentMethodId = 3, paymentToken = (await Token(true)).id, isSuccess = true });
            Assert.Equal(20, added.data.balance);
            Assert.True((await orders.PaymentCheckoutWithWallet(pay)).status);
            // The balance after paying is 20 less the order total, parsed with the invariant
            // culture and compared to six decimals; a total of 12.00 would leave 8.
            Assert.Equal(20 - double.Parse(order.orderTotal, System.Globalization.CultureInfo.InvariantCulture), (await wallet.GetWalletBalance(new WalletBalanceRequestModel { customerId = user.userID })).data.balance, 6);
            var history = await wallet.GetWalletDetail(new WalletDetailRequestModel { customerId = user.userID, pageIndex = 1, pageSize = 10 });
            // The history lists the debit for the order before the credit from the top-up.
            Assert.Equal(new[] { false, true }, history.data.Select(t => t.credited));
        }

        [Fact]
        public async Task OrderStatusAndRiderAdvanceWithTimeUntilDelivered()
        {
            var user = await Account("kim@example.com");
            int orderId = await PaidOrder(user.userID);
            var history = await orders.GetOrderHistory(new OrderHistoryRequestModel { customerId = user.userID, pageIndex = 1, pageSize = 10 });
            // One paid order gives one history record, still at Received.
            Assert.Equal(1, history.totalRecords);
            Assert.Equal(OrderStatus.Received, history.data.Single().orderStatus);
            var track = (await orders.TrackOrder(new TrackOrderRequestModel { customerId = user.userID, orderId = orderId })).data.Single();
            // Tracking lists seven status ids in this order, with only the first marked updated
            // right after payment.
            Assert.Equal(new[] { 10, 20, 22, 25, 30, 3, 4 }, track.orderedStatusArray.Select(s => s.statusId));
            Assert.Equal(1, track.orderedStatusArray.Count(s => s.isUpdate));
            var rider = new RiderLocationRequestModel { orderId = orderId, agentId = track.liveTrackingModel.riderTrakingInfo.ridertId };
            // At first the rider is reported at the restaurant's latitude.
            Assert.Equal(track.liveTrackingModel.restauratTrakingInfo.latitude, (await orders.GetRiderLocation(rider)).data.latitude);
            await Delivered();
            track = (await orders.TrackOrder(new TrackOrderRequestModel { customerId = user.userID, orderId = orderId })).data.Single();
            Assert.All(track.orderedStatusArray, s => Assert.True(s.isUpdate));
            var end = (await orders.GetRiderLocation(rider)).data;
            Assert.True(end.isOrderDelivered);
            // After delivery the rider is at the customer's latitude, and the order is then open
            // for review.
            Assert.Equal(track.liveTrackingModel.customerTrakingInfo.latitude, end.latitude);
            Assert.True((await orders.GetOrderHistory(new OrderHistoryRequestModel { customerId = user.userID, pageIndex = 1, pageSize = 10 })).data.Single().isOpenForReview);
            // Directions from the rider's end point return a non-empty encoded polyline.
            var route = await addresses.GetDirections(end.latitude, end.longitude, "51.5136", "-0.1319");
            Assert.False(string.IsNullOrEmpty(route.Routes.First().OverviewPolyline.Points));
        }

        [Fact]
        public async Task ReviewsAreTakenOncePerPartAndChangeRatings()
        {
            var user = await Account("lou@example.com");
            int orderId = await PaidOrder(user.userID);
            var before = (await new HomeService().GetMerchantDetail(new RestaurantsDetailRequestModel { restnCookId = 1 })).data.Single();
            // A one-star review of merchant 1 alone, sent before delivery, is refused.
            var submit = new SubmitReviewRequestModel { customerId = user.userID, orderId = orderId, agentReviews = null, vendorReviews = new VendorReviews { rating = 1, merchantId = 1 } };
            Assert.False((await reviews.SubmitReviewForProduct(submit)).status);
            await Delivered();
            var detail = (await reviews.GetReviewDetailForProduct(new TrackOrderRequestModel { customerId = user.userID, orderId = orderId })).data.First();
            // After delivery an agent review is expected and none is found yet; the merchant
            // review offers three options.
            Assert.True(detail.isAgentReview && !detail.isAgentReviewFound);
            Assert.Equal(3, detail.merchantReview.reviewOptions.Count);
            Assert.True((await reviews.SubmitReviewForProduct(submit)).status);
            // A second merchant review for the same order is refused.
            Assert.False((await reviews.SubmitReviewForProduct(submit)).status);
            // The agent and product reviews are accepted in a separate call with vendorReviews
            // null.
            Assert.True((await reviews.SubmitReviewForProduct(new SubmitReviewRequestModel { customerId = user.userID, orderId = orderId, vendorReviews = null, agentReviews = new AgentReviews { rating = 5 }, reviewProducts = new List<ReviewProduct> { new ReviewProduct { productId = 1003, rating = 4 } } })).status);
            detail = (await reviews.GetReviewDetailForProduct(new TrackOrderRequestModel { customerId = user.userID, orderId = orderId })).data.First();
            Assert.True(detail.isMerchantReviewFound && detail.isAgentReviewFound && detail.products.All(p => p.isItemReviewFound));
            // With every part reviewed the order is no longer open for review.
            Assert.False((await orders.GetOrderHistory(new OrderHistoryRequestModel { customerId = user.userID, pageIndex = 1, pageSize = 10 })).data.Single().isOpenForReview);
            var restaurant = (await new HomeService().GetMerchantDetail(new RestaurantsDetailRequestModel { restnCookId = 1 })).data.Single();
            Assert.Equal(before.ratingCount + 1, restaurant.ratingCount);
            // The merchant's rating becomes the old mean with the one-star review added, checked
            // to one decimal: 4.0 over 3 ratings would become (12 + 1) / 4 = 3.25.
            Assert.Equal((before.rating * before.ratingCount + 1) / (before.ratingCount + 1), restaurant.rating, 1);
            Assert.Contains((await reviews.GetMerchantReviews(new MerchantRatingReviewRequestModel { merchantId = 1 })).data.reviews, r => r.rating == 1);
            var track = (await orders.TrackOrder(new TrackOrderRequestModel { customerId = user.userID, orderId = orderId })).data.Single();
            // The agent then has at least one rating and a positive average.
            Assert.True(track.agentTotalRatingCount >= 1 && track.agentAveragRating > 0);
        }

        [Fact]
        public async Task StaticContentTopicsStringsVersionAndPlaces()
        {
            var version = new VersionInfoService();
            // The Terms topic, the string resources, the API version and the place search are each
            // checked for one known value.
            Assert.Contains("Terms", (await version.GetTopic(new TopicRequestModel { topicType = "Terms" })).data.bodyContent);
            var strings = await version.GetLocalStringResource(new LocaleStringResourcesRequestModel());
            Assert.Contains(strings.data, s => s.resourceName == "NB.APP.PaymentPage.StripeTokenErrorMsg");
            Assert.Equal("1.0", (await version.GetVersionInfo(new VersionRequestModel())).data.apiVersion);
            var places = await addresses.GetPlaces("soho");
            Assert.Equal("Soho Square, London W1D", places.Single().description);
            // The place id from the search goes straight to GetPlaceDetails, whose latitude
            // matches the Soho address used elsewhere.
            Assert.Equal(51.5155, (await addresses.GetPlaceDetails(places.Single().place_id)).geometry.location.lat);
        }
    }
}
