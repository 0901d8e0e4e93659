// Replacement of the Synelin backend (not to be had here): every endpoint that Synelin.Service
// calls, one reply shape {status, status_code, message, data}, plus stand-ins for Google
// Places/Geocoding/Directions (from the seed's gazetteer), for the push service (order status
// changes) and for the card-token endpoint, a billing stand-in that declines every card unless a
// test's own call approves them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SynelinApi
{
    /// <summary>
    /// A request body whose keys are read case-insensitively; numbers may come as text, with a
    /// comma as decimal separator.
    /// </summary>
    public class Req
    {
        readonly JObject body;
        public Req(JObject body) { this.body = body ?? new JObject(); }
        public JToken this[string key] => body.GetValue(key, StringComparison.OrdinalIgnoreCase);
        public string S(string key) => this[key]?.Type == JTokenType.Null ? null : (string)this[key];
        public bool B(string key) => this[key] != null && this[key].Type == JTokenType.Boolean && (bool)this[key];
        public double D(string key) =>
            double.TryParse((S(key) ?? "").Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0;
        public int I(string key) => (int)D(key);
        public int I(params string[] keys) => keys.Select(I).FirstOrDefault(v => v != 0);
    }

    /// <summary>
    /// Thrown by a rule to answer status false with its message.
    /// </summary>
    public class Refusal : Exception
    {
        public int Code;
        public Refusal(string message, int code = 400) : base(message) { Code = code; }
    }

    public static class SynelinServer
    {
        /// <summary>
        /// The card-token stand-in answers unpaid (declined) unless a test's own call sets this.
        /// </summary>
        public static bool ApproveCards { get; set; }

        static Store store;

        /// <summary>The seed that the replies are made from; a test's own call may change it.</summary>
        public static JObject Seed => store.Seed;
        static Func<DateTime> now = () => DateTime.UtcNow;

        /// <summary>
        /// Builds the web application for the given arguments (e.g. --urls, --StatusStepSeconds,
        /// --AppVersion).
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var app = builder.Build();
            store = new Store();
            store.StatusStep = app.Configuration.GetValue("StatusStepSeconds", 60.0);
            // A newer app version (setting AppVersion) makes the app offer an update.
            if (app.Configuration["AppVersion"] is string version)
            {
                store.Seed["version"]["apiVersion"] = version;
                store.Seed["version"]["checkVersionUpdate"] = true;
            }
            MapAccount(app);
            MapHome(app);
            MapCart(app);
            MapPayment(app);
            MapOrders(app);
            MapGoogle(app);
            return app;
        }

        #region Plumbing
        static object Ok(object data = null, string message = "Success") => new JObject { ["status"] = true, ["status_code"] = 200, ["message"] = message, ["data"] = data == null ? null : JToken.FromObject(data) };

        static void Post(WebApplication app, string path, Func<Req, object> handler)
        {
            app.MapPost(path, async (HttpContext context) =>
            {
                JObject body = null;
                try
                {
                    var text = await new StreamReader(context.Request.Body).ReadToEndAsync();
                    body = string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
                }
                catch (JsonException) { }
                object reply;
                try
                {
                    lock (store.Lock)
                        reply = handler(new Req(body));
                }
                catch (Refusal refusal)
                {
                    reply = new JObject { ["status"] = false, ["status_code"] = refusal.Code, ["message"] = refusal.Message, ["data"] = null };
                }
                return Results.Content(JsonConvert.SerializeObject(reply), "application/json");
            });
        }

        static Customer Who(Req r, params string[] keys)
        {
            var customer = store.Customer(r.I(keys.Length == 0 ? new[] { "customerId" } : keys));
            return customer ?? throw new Refusal("Customer not found", 404);
        }

        static JObject UserJson(Customer c) => new JObject
        {
            ["userID"] = c.Id, ["firstName"] = c.FirstName, ["lastName"] = c.LastName,
            ["email"] = c.Email, ["mobileNo"] = c.MobileNo, ["userStatus"] = c.Status,
        };

        static void SendOtp(Customer c)
        {
            c.Otp = store.NewOtp();
            c.OtpVerified = false;
            Console.WriteLine($"[otp] verification code for customer {c.Id} ({c.Email} {c.MobileNo}): {c.Otp}");
        }
        #endregion

        #region Account
        static void MapAccount(WebApplication app)
        {
            Post(app, "/api/v2/CreateGuestUser", r =>
            {
                var guest = new Customer { Id = store.NextId(), IsGuest = true };
                store.Customers.Add(guest);
                return Ok(UserJson(guest));
            });
            Post(app, "/api/v2/Signup", r =>
            {
                if (string.IsNullOrWhiteSpace(r.S("email")) || string.IsNullOrEmpty(r.S("pswd")))
                    throw new Refusal("E-mail and password are required");
                if (store.FindAccount(r.S("email"), null) != null)
                    throw new Refusal("This e-mail address is already registered");
                if (store.FindAccount(null, r.S("mobileNo")) != null)
                    throw new Refusal("This mobile number is already registered");
                var c = new Customer
                {
                    Id = store.NextId(), FirstName = r.S("firstName") ?? "", LastName = r.S("lastName") ?? "",
                    Email = r.S("email").Trim(), MobileNo = r.S("mobileNo") ?? "", Password = r.S("pswd"), Status = "Pending",
                };
                store.Customers.Add(c);
                SendOtp(c);
                return Ok(UserJson(c), "A verification code has been sent");
            });
            Post(app, "/api/v3/RegistrationVerification", r =>
            {
                var c = Who(r);
                if (c.Otp == null || c.Otp != r.S("otp"))
                    throw new Refusal("The verification code is not valid");
                c.Status = "Active";
                c.Otp = null;
                store.MergeGuest(r.I("guestUserId"), c);
                return Ok(null, "Your account is verified");
            });
            Post(app, "/api/v1/RegistrationVerification", r =>
            {
                var c = Who(r);
                if (c.Otp == null || c.Otp != r.S("otp"))
                    throw new Refusal("The verification code is not valid");
                c.OtpVerified = true;
                return Ok(null, "Code verified");
            });
            Post(app, "/api/v2.2/Login for Vonzu", r =>
            {
                var c = store.FindAccount(r.S("email"), r.S("phone"));
                if (c == null || c.Password != r.S("pswd"))
                    throw new Refusal("Invalid login details or password");
                if (c.Status == "Active")
                    store.MergeGuest(r.I("guestUserId"), c);
                else
                    SendOtp(c);
                return Ok(UserJson(c));
            });
            Post(app, "/api/v1/ValidateUserExistance", r =>
            {
                var c = store.FindAccount(r.S("email"), null);
                return Ok(new { isUserExist = c != null, mobileNo = c?.MobileNo ?? "" });
            });
            Post(app, "/api/v2/ExternalAuthenticationSignUp", r =>
            {
                var c = store.Customers.FirstOrDefault(x => !x.IsGuest && !string.IsNullOrEmpty(r.S("accountId")) && x.AccountId == r.S("accountId") && x.LoginType == r.S("loginType"))
                    ?? store.FindAccount(r.S("email"), null);
                if (c == null)
                {
                    if (string.IsNullOrWhiteSpace(r.S("email")))
                        throw new Refusal("An e-mail address is required");
                    c = new Customer { Id = store.NextId(), Email = r.S("email").Trim(), FirstName = r.S("firstName") ?? "", LastName = r.S("lastName") ?? "", MobileNo = r.S("mobileNo") ?? "" };
                    store.Customers.Add(c);
                }
                c.Status = "Active";
                c.LoginType = r.S("loginType");
                c.AccountId = r.S("accountId");
                store.MergeGuest(r.I("guestUserId"), c);
                return Ok(UserJson(c));
            });
            Post(app, "/api/v1/ForgetPassword", r =>
            {
                var c = store.FindAccount(r.S("email"), r.S("phone")) ?? throw new Refusal("No account has this e-mail address or phone number");
                SendOtp(c);
                return Ok(UserJson(c), "A verification code has been sent");
            });
            Post(app, "/api/v1/CreatePassword", r =>
            {
                var c = Who(r);
                if (!c.OtpVerified || c.Otp != r.S("otp"))
                    throw new Refusal("Please verify your code first");
                if (string.IsNullOrEmpty(r.S("newPassword")))
                    throw new Refusal("Please enter a new password");
                c.Password = r.S("newPassword");
                c.Otp = null;
                c.OtpVerified = false;
                return Ok(null, "Your password has been set");
            });
            Post(app, "/api/v1/ResetPassword", r =>
            {
                var c = Who(r);
                if (c.Password != r.S("oldPassword"))
                    throw new Refusal("The old password is wrong");
                if (string.IsNullOrEmpty(r.S("newPassword")))
                    throw new Refusal("Please enter a new password");
                c.Password = r.S("newPassword");
                return Ok(null, "Your password has been changed");
            });
            Post(app, "/api/v1/CustomerDetails", r =>
            {
                var c = Who(r);
                var parts = c.MobileNo.Split(' ', 2);
                return Ok(new { firstName = c.FirstName, lastName = c.LastName, email = c.Email,
                    mobileStd = parts.Length == 2 ? Store.Digits(parts[0]) : "", mobileNo = parts.Length == 2 ? parts[1] : c.MobileNo });
            });
            Post(app, "/api/v1/UpdateCustomer", r =>
            {
                var c = Who(r, "id");
                c.FirstName = r.S("firstName") ?? c.FirstName;
                c.LastName = r.S("lastName") ?? c.LastName;
                return Ok(null, "Your details have been saved");
            });
            Post(app, "/api/v1/DeleteCustomer", r =>
            {
                store.Customers.Remove(Who(r));
                return Ok(null, "Your account has been deleted");
            });
            Post(app, "/api/v1/GetCustomerAddress", r =>
            {
                var c = Who(r);
                if (c.Addresses.Count == 0)
                    throw new Refusal("No address saved yet");
                return Ok(c.Addresses);
            });
            Post(app, "/api/v1/SaveCustomerAddress", r => SaveAddress(r, false));
            Post(app, "/api/v1/UpdateCustomerAddress", r => SaveAddress(r, true));
            Post(app, "/api/v1/DeleteCustomerAddress", r =>
            {
                var c = Who(r, "custId");
                var address = c.Addresses.FirstOrDefault(a => (int)a["id"] == r.I("addressId")) ?? throw new Refusal("Address not found");
                c.Addresses.Remove(address);
                return Ok(null, "Address deleted");
            });
            Post(app, "/api/v1/GetTopicContents", r =>
            {
                var topics = (JObject)store.Seed["topics"];
                var type = r.S("topicType") ?? "";
                if (int.TryParse(type, out var number) && number >= 0 && number < topics.Count)
                    type = topics.Properties().ElementAt(number).Name;
                var body = topics.GetValue(type, StringComparison.OrdinalIgnoreCase) ?? throw new Refusal("Topic not found");
                return Ok(new { bodyContent = body });
            });
            Post(app, "/api/v1/LocaleStringResources", r =>
                Ok(((JObject)store.Seed["localeStrings"]).Properties().Select(p => new { resourceName = p.Name, resourceValue = (string)p.Value })));
            Post(app, "/api/Version", r => Ok(store.Seed["version"]));
        }

        static object SaveAddress(Req r, bool update)
        {
            var c = Who(r, "custId");
            JObject address;
            if (update)
                address = c.Addresses.FirstOrDefault(a => (int)a["id"] == r.I("id")) ?? throw new Refusal("Address not found");
            else
                c.Addresses.Add(address = new JObject { ["id"] = store.NextId() });
            foreach (var key in new[] { "label", "city", "name", "email", "firstName", "lastName", "phoneNumber", "landmarktext", "flatNo" })
                address[key] = r.S(key) ?? "";
            address["labelId"] = r.I("labelId");
            address["addressLine1"] = r.S("address1") ?? "";
            address["addressLine2"] = r.S("address2") ?? "";
            address["zipCode"] = r.S("zipPostalCode") ?? "";
            address["latPos"] = r.D("latPos");
            address["longPos"] = r.D("longPos");
            address["setAsDefault"] = r.B("setAsDefault") || c.Addresses.Count == 1;
            if (r.B("setAsDefault"))
                foreach (var other in c.Addresses.Where(a => a != address))
                    other["setAsDefault"] = false;
            return Ok(null, update ? "Address updated" : "Address saved");
        }
        #endregion

        #region Home, restaurants and products
        static JObject RestaurantJson(JObject m, Customer c, double lat, double lng)
        {
            return new JObject
            {
                ["restnCookId"] = m["id"], ["cooknRestName"] = m["name"], ["cuisine"] = m["cuisine"],
                ["cooknRestImageURL"] = m["image"], ["rating"] = Store.Average(m),
                ["ratingCount"] = m["ratingCount"], ["restnCookAddress"] = m["address"], ["isOpen"] = m["isOpen"],
                ["isRestAvailable"] = m["isOpen"], ["openTime"] = m["openTime"], ["closeTime"] = m["closeTime"],
                ["distance"] = lat == 0 && lng == 0 ? "" : $"{Store.Distance(lat, lng, (double)m["latitude"], (double)m["longitude"]):0.0} km",
                ["latitude"] = m["latitude"], ["longitude"] = m["longitude"], ["phoneNumber"] = m["phone"],
                ["description"] = m["description"], ["isInFavorite"] = c != null && c.Favourites.Contains((int)m["id"]),
                ["merchantOffer"] = m["offer"], ["isDelivery"] = m["isDelivery"], ["isTakeAway"] = m["isTakeAway"],
            };
        }

        static bool Offers(JObject m, int restType) =>
            restType == 0 || (restType == 1 && (bool)m["isDelivery"]) || (restType == 2 && (bool)m["isTakeAway"]);

        static JObject ProductJson(JObject p) => new JObject
        {
            ["itemId"] = p["id"], ["productId"] = p["id"], ["itemName"] = p["name"], ["description"] = p["description"],
            ["price"] = Store.F((double)p["price"]), ["oldPrice"] = p["oldPrice"], ["available"] = true,
            ["imageUrl"] = new JArray(new JObject { ["productImageURL"] = p["image"] }), ["categoryId"] = p["categoryId"],
            ["categoryName"] = store.Merchant((int)p["merchantId"])["categories"].First(x => (int)x["id"] == (int)p["categoryId"])["name"],
            ["merchantId"] = p["merchantId"], ["isPublished"] = true, ["utcCreated"] = new DateTime(2026, 1, 1),
            ["rating"] = p["rating"] ?? 0, ["ratingCount"] = p["ratingCount"] ?? 0,
            ["isProductAttributesExist"] = ((JArray)p["attributes"]).Count > 0,
        };

        static object ProductPage(Req r, IEnumerable<JObject> products)
        {
            var list = products.ToList();
            int perPage = r.I("perPage"), page = Math.Max(1, r.I("page"));
            var shown = perPage > 0 ? list.Skip((page - 1) * perPage).Take(perPage) : list;
            var reply = (JObject)Ok(shown.Select(ProductJson));
            reply["totalRecords"] = list.Count;
            if (list.Count == 0) { reply["status"] = false; reply["message"] = "No products found"; }
            return reply;
        }

        static void MapHome(WebApplication app)
        {
            Post(app, "/api/v2/ProductSlider", r => Ok(store.Seed["homeBanners"]));
            Post(app, "/api/GetVendorSliderPictures", r =>
            {
                var banners = (JArray)store.Merchant(r.I("restncookId"))?["banners"];
                if (banners == null || banners.Count == 0)
                    throw new Refusal("No banners");
                return Ok(banners);
            });
            Post(app, "/api/v1/GetBussinessCategory", r =>
            {
                int restType = r.I("restType");
                var categories = store.Seed["businessCategories"].Cast<JObject>()
                    .Where(bc => store.Merchants.Any(m => Offers(m, restType) && m["businessCategoryIds"].Values<int>().Contains((int)bc["id"])))
                    .OrderBy(bc => (int)bc["displayorder"])
                    .Select(bc => new JObject(bc) { ["published"] = true, ["deleted"] = false }).ToList();
                if (categories.Count == 0)
                    throw new Refusal("No categories");
                return Ok(categories);
            });
            Post(app, "/api/GetTopRatedCooknRest", r =>
            {
                var c = store.Customer(r.I("CustomerId"));
                int restType = r.I("restType");
                var ids = (r.S("merchantCategoryIds") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => int.Parse(s.Trim())).ToList();
                var search = (r.S("searchValue") ?? "").Trim();
                var list = store.Merchants.Where(m => Offers(m, restType)
                        && (ids.Count == 0 || m["businessCategoryIds"].Values<int>().Intersect(ids).Any())
                        && (search == "" || ((string)m["name"]).Contains(search, StringComparison.OrdinalIgnoreCase)
                            || m["cuisine"].Values<string>().Any(x => x.Contains(search, StringComparison.OrdinalIgnoreCase)))
                        && (!r.B("getMerchantOffer") || !string.IsNullOrEmpty((string)m["offer"])))
                    .Select(m => RestaurantJson(m, c, r.D("latPos"), r.D("longPos")))
                    .OrderByDescending(x => (double)x["rating"]).ToList();
                if (list.Count == 0)
                    throw new Refusal("No restaurants found");
                return Ok(list);
            });
            Post(app, "/api/GetCooknRestDetailsByID", r =>
            {
                var m = store.Merchant(r.I("restnCookId")) ?? throw new Refusal("Restaurant not found", 404);
                return Ok(new[] { RestaurantJson(m, store.Customer(r.I("custId")), r.D("custLat"), r.D("custLong")) });
            });
            Post(app, "/api/v1/GetTopCategorysListing", r =>
            {
                int merchantId = r.I("merchantId", "restnCookId", "merchantid");
                var m = store.Merchant(merchantId) ?? throw new Refusal("Restaurant not found", 404);
                var categories = m["categories"].Cast<JObject>()
                    .Where(x => store.Products.Any(p => (int)p["categoryId"] == (int)x["id"]))
                    .OrderBy(x => (int)x["displayorder"])
                    .Select(x => new JObject(x) { ["published"] = true, ["deleted"] = false, ["parentcategoryid"] = 0 });
                return Ok(categories);
            });
            Post(app, "/api/v2/GetProductItemsByCategoryId", r =>
                ProductPage(r, store.Products.Where(p => (int)p["merchantId"] == r.I("merchantid")
                    && (r.I("categoryId") == 0 || (int)p["categoryId"] == r.I("categoryId")))));
            Post(app, "/api/v1/GetProductItemsByCategoryId", r =>
            {
                var keywords = (r.S("keywords") ?? "").Trim();
                return ProductPage(r, store.Products.Where(p => (r.I("merchantid") == 0 || (int)p["merchantId"] == r.I("merchantid"))
                    && (r.I("categoryId") == 0 || (int)p["categoryId"] == r.I("categoryId"))
                    && (keywords == "" || ((string)p["name"]).Contains(keywords, StringComparison.OrdinalIgnoreCase)
                        || ((string)p["description"]).Contains(keywords, StringComparison.OrdinalIgnoreCase))));
            });
            Post(app, "/api/v1/GetProductDetailByProductId", r =>
            {
                var p = store.Product(r.I("productId")) ?? throw new Refusal("Product not found", 404);
                var groups = p["attributes"].Cast<JObject>().Select(g => new JObject
                {
                    ["productAttributeMappingId"] = g["mappingId"], ["productAttributeId"] = g["mappingId"], ["productId"] = p["id"],
                    ["attributeName"] = g["name"], ["isRequired"] = g["isRequired"], ["attributeMultiSelection"] = g["multi"],
                    ["displayOrder"] = g["displayOrder"],
                    ["productAttribute"] = new JArray(g["values"].Select((v, i) => new JObject
                    {
                        ["productAttributeValueId"] = v["id"], ["name"] = v["name"], ["price"] = Store.F((double)v["price"]),
                        ["isPreSelected"] = v["preselected"], ["currency"] = store.Currency, ["productAttributeMappingId"] = g["mappingId"],
                        ["attributeMultiSelection"] = g["multi"], ["displayOrder"] = i + 1,
                    })),
                });
                return Ok(new JObject
                {
                    ["id"] = p["id"], ["name"] = p["name"], ["description"] = p["description"], ["fullDescription"] = p["description"],
                    ["quantity"] = p["stock"], ["trackInventory"] = p["trackInventory"], ["price"] = Store.F((double)p["price"]),
                    ["oldPrice"] = Store.F((double)p["oldPrice"]), ["rating"] = p["rating"] ?? 0, ["ratingCount"] = p["ratingCount"] ?? 0,
                    ["imageUrl"] = new JArray(new JObject { ["productImageURL"] = p["image"] }),
                    ["comments"] = new JArray(), ["isProductAttributesExist"] = groups.Any(),
                    ["productProductAttributes"] = new JArray(groups),
                });
            });
            Post(app, "/api/v1/GetMerchantReviews", r =>
            {
                int merchantId = r.I("merchantId", "entityId");
                var m = store.Merchant(merchantId) ?? throw new Refusal("Restaurant not found", 404);
                var reviews = store.Reviews.Where(x => x.MerchantId == merchantId).ToList();
                return Ok(new
                {
                    reviewType = 2, entityId = merchantId, totalReviews = (int)m["ratingCount"], ratingSum = (int)m["ratingSum"],
                    pageIndex = r.I("pageIndex"), pageSize = r.I("pageSize"),
                    reviews = reviews.Select(x => new { reviewType = 2, entityId = merchantId, customerName = x.CustomerName, reviewText = x.Comment, replyText = x.Reply, rating = x.Rating, reviewDate = x.Date.ToString("yyyy-MM-dd") }),
                });
            });
            Post(app, "/api/v1/AddRemoveMerchantToFavorite", r =>
            {
                var c = Who(r);
                int merchantId = r.I("merchantId");
                if (store.Merchant(merchantId) == null)
                    throw new Refusal("Restaurant not found", 404);
                bool removed = c.Favourites.Remove(merchantId);
                if (!removed)
                    c.Favourites.Add(merchantId);
                return Ok(new { isRemoved = removed, message = removed ? "Removed from favourites" : "Added to favourites", totalRecords = c.Favourites.Count }, removed ? "Removed from favourites" : "Added to favourites");
            });
            Post(app, "/api/v1/GetCustomrFavoriteMerchants", r =>
            {
                var c = Who(r);
                var list = store.Merchants.Where(m => c.Favourites.Contains((int)m["id"])).ToList();
                int size = r.I("pageSize") > 0 ? r.I("pageSize") : list.Count;
                var page = list.Skip(r.I("pageIndex") * size).Take(size).Select(m => RestaurantJson(m, c, r.D("latPos"), r.D("longPos")));
                return Ok(new { totalRecords = list.Count, cooknRests = page, validData = true });
            });
        }
        #endregion

        #region Cart
        static void MapCart(WebApplication app)
        {
            Post(app, "/api/v1/AddProductToCart", r =>
            {
                var c = Who(r);
                var p = store.Product(r.I("productId")) ?? throw new Refusal("Product not found", 404);
                int merchantId = (int)p["merchantId"];
                if (!(bool)store.Merchant(merchantId)["isOpen"])
                    throw new Refusal("The restaurant is closed now");
                if (c.Cart.Lines.Count > 0 && c.Cart.MerchantId != merchantId)
                {
                    if (!r.B("isRestnCookChanged"))
                        throw new Refusal("Your cart has items from another restaurant. Do you want to empty it and add this item?", 409);
                    c.Cart = new Cart();
                }
                var chosen = (r["productAttributes"] as JArray ?? new JArray()).Cast<JObject>()
                    .Where(a => new Req(a).B("isPreSelected")).Select(a => new Req(a).I("productAttributeValueId")).Distinct().OrderBy(x => x).ToList();
                foreach (var id in chosen)
                    if (store.Value(p, id, out _) == null)
                        throw new Refusal("This option is not available");
                foreach (JObject g in p["attributes"])
                {
                    int picked = chosen.Count(id => g["values"].Any(v => (int)v["id"] == id));
                    if ((bool)g["isRequired"] && picked == 0)
                        throw new Refusal($"Please choose {g["name"]}");
                    if (!(bool)g["multi"] && picked > 1)
                        throw new Refusal($"Please choose one {g["name"]}");
                }
                int quantity = Math.Max(1, r.I("quantity"));
                CheckStock(c.Cart, p, quantity);
                var line = c.Cart.Lines.FirstOrDefault(l => l.ProductId == (int)p["id"] && l.ValueIds.SequenceEqual(chosen));
                if (line == null)
                    c.Cart.Lines.Add(line = new CartLine { Id = store.NextId(), ProductId = (int)p["id"], ValueIds = chosen });
                line.Quantity += quantity;
                c.Cart.MerchantId = merchantId;
                return Ok(store.CartJson(c), "Added to cart");
            });
            Post(app, "/api/v2.2/AddProductonCart", r => ChangeCart(r, +1));
            Post(app, "/api/v2.2/RemoveProductToCart", r => ChangeCart(r, -1));
        }

        static void CheckStock(Cart cart, JObject p, int adding)
        {
            int inCart = cart.Lines.Where(l => l.ProductId == (int)p["id"]).Sum(l => l.Quantity);
            if ((bool)p["trackInventory"] && inCart + adding > (int)p["stock"])
                throw new Refusal($"Only {(int)p["stock"]} of {p["name"]} left");
        }

        /// <summary>
        /// One line +1 or -1 (cartItemId 0: no line changes), then the mode, tip, coupon and
        /// address sent with it, and the recomputed cart.
        /// </summary>
        static object ChangeCart(Req r, int step)
        {
            var c = Who(r);
            var cart = c.Cart;
            if (r.I("cartItemId") != 0)
            {
                var line = cart.Lines.FirstOrDefault(l => l.Id == r.I("cartItemId")) ?? throw new Refusal("This item is no longer in your cart");
                if (step > 0)
                    CheckStock(cart, store.Product(line.ProductId), 1);
                line.Quantity += step;
                if (line.Quantity <= 0)
                    cart.Lines.Remove(line);
            }
            if (r.B("isDelivery") || r.B("isTakeAway"))
            {
                var m = store.Merchant(cart.MerchantId);
                if (m != null && !(bool)m[r.B("isDelivery") ? "isDelivery" : "isTakeAway"])
                    throw new Refusal($"{m["name"]} does not offer {(r.B("isDelivery") ? "delivery" : "takeaway")}");
                cart.IsDelivery = r.B("isDelivery");
                cart.IsTakeAway = !cart.IsDelivery;
            }
            cart.Tip = Math.Max(0, r.D("tipAmount"));
            if (r.I("deliveryAddressId") != 0)
                cart.AddressId = c.Addresses.Any(a => (int)a["id"] == r.I("deliveryAddressId")) ? r.I("deliveryAddressId") : throw new Refusal("Address not found");
            var code = r.S("couponCode");
            if (string.IsNullOrWhiteSpace(code))
                cart.Coupon = null;
            else if (!string.Equals(code.Trim(), cart.Coupon, StringComparison.OrdinalIgnoreCase))
            {
                var coupon = store.Coupon(code) ?? throw new Refusal("This coupon code is not valid");
                if (store.CartTotals(cart).Subtotal < (double)coupon["minSubtotal"])
                    throw new Refusal($"This coupon needs an order of at least {store.Currency}{Store.F((double)coupon["minSubtotal"])}");
                cart.Coupon = (string)coupon["code"];
            }
            if (cart.Coupon != null && store.CartTotals(cart).Subtotal < (double)store.Coupon(cart.Coupon)["minSubtotal"])
                cart.Coupon = null;
            if (cart.Lines.Count == 0)
                c.Cart = new Cart { IsDelivery = cart.IsDelivery, IsTakeAway = cart.IsTakeAway, AddressId = cart.AddressId };
            return Ok(store.CartJson(c), c.Cart.Lines.Count == 0 ? "Your cart is empty" : "Cart updated");
        }
        #endregion

        #region Checkout, payment, cards and wallet
        static void MapPayment(WebApplication app)
        {
            Post(app, "/api/v2.2/checkoutcartproducts", r =>
            {
                var c = Who(r);
                var cart = c.Cart;
                if (cart.Lines.Count == 0)
                    throw new Refusal("Your cart is empty");
                JObject address = null;
                if (cart.IsDelivery)
                    address = c.Addresses.FirstOrDefault(a => (int)a["id"] == r.I("deliveryAddressId"))
                        ?? throw new Refusal("Please choose a delivery address");
                var order = new Order
                {
                    Id = store.NextId(), CustomerId = c.Id, MerchantId = cart.MerchantId, IsDelivery = cart.IsDelivery,
                    Address = address == null ? null : new JObject(address), Totals = store.CartTotals(cart),
                    Created = now(), Notes = r.S("additionalComments") ?? "",
                    Lines = cart.Lines.Select(l =>
                    {
                        var p = store.Product(l.ProductId);
                        return new OrderLine { ProductId = l.ProductId, Quantity = l.Quantity, Name = (string)p["name"], Image = (string)p["image"], UnitPrice = store.UnitPrice(p, l.ValueIds), Attributes = store.AttributeText(p, l.ValueIds) };
                    }).ToList(),
                };
                order.Number = $"SYN-{order.Id:00000}";
                store.Orders.Add(order);
                return Ok(new { orderId = order.Id, orderNumber = order.Number, orderTotal = Store.F(order.Totals.Total) }, "Order created");
            });
            Post(app, "/api/v1/CheckoutPayment", r => Pay(r, false));
            Post(app, "/api/v4/CheckoutPayment", r => Pay(r, true));
            Post(app, "/api/v1/GetAllPaymentMethods", r => Ok(store.Seed["paymentMethods"]));
            Post(app, "/api/v1/SavePaymentCard", r =>
            {
                var c = Who(r);
                c.Cards.Add(UseToken(r.S("cardToken")));
                return Ok(null, "Card saved");
            });
            Post(app, "/api/v1/GetAllPaymentCard", r =>
            {
                var c = Who(r);
                if (c.Cards.Count == 0)
                    throw new Refusal("No card saved yet");
                return Ok(c.Cards.Select(x => new { cardId = x.Id, brand = x.Brand, last4 = x.Last4, expMonth = x.ExpMonth, expYear = x.ExpYear }));
            });
            Post(app, "/api/v1/DeletePaymentCard", r =>
            {
                var c = Who(r);
                if (c.Cards.RemoveAll(x => x.Id == r.I("cardId")) == 0)
                    throw new Refusal("Card not found");
                return Ok(null, "Card deleted");
            });
            Post(app, "/api/GetWalletBalance", r => Ok(new { balance = Who(r).Wallet }));
            Post(app, "/api/GetWalletHistory", r =>
            {
                var c = Who(r);
                int size = r.I("pageSize") > 0 ? r.I("pageSize") : c.WalletHistory.Count;
                var page = c.WalletHistory.OrderByDescending(t => t.Time).Skip(Math.Max(0, r.I("pageIndex") - 1) * size).Take(size).ToList();
                if (page.Count == 0)
                    throw new Refusal("No transactions yet");
                return Ok(page.Select(t => new { note = t.Note, transactionOnUtc = t.Time.ToString("dd MMM yyyy HH:mm"), credited = t.Credited, amount = t.Amount }));
            });
            Post(app, "/api/v1/CheckoutAddWalletMoney", r =>
            {
                var c = Who(r);
                if (r.D("amount") <= 0)
                    throw new Refusal("Please enter an amount");
                int id = store.NextId();
                store.PendingTopUps[id] = (c.Id, r.D("amount"));
                return Ok(new { walletTransactionId = id });
            });
            Post(app, "/api/AddMoney", r =>
            {
                var c = Who(r);
                if (!store.PendingTopUps.TryGetValue(r.I("id"), out var topUp) || topUp.CustomerId != c.Id)
                    throw new Refusal("Top-up not found");
                if (!r.B("isSuccess"))
                    throw new Refusal("The payment did not go through");
                CardOf(c, r);
                store.PendingTopUps.Remove(r.I("id"));
                c.Wallet += topUp.Amount;
                c.WalletHistory.Add(new WalletTransaction { Amount = topUp.Amount, Credited = true, Note = "Money added", Time = now() });
                return Ok(new { balance = c.Wallet }, "Money added to your wallet");
            });
        }

        /// <summary>
        /// A saved card of the customer (cardId) or a new card token (paymentToken); isNew keeps
        /// the new card.
        /// </summary>
        static Card CardOf(Customer c, Req r)
        {
            if (r.I("cardId") != 0)
            {
                var saved = c.Cards.FirstOrDefault(x => x.Id == r.I("cardId")) ?? throw new Refusal("Card not found");
                // A saved card is charged like a new one: declined unless a test approves cards.
                return ApproveCards ? saved : throw new Refusal("Your card was declined.");
            }
            if (string.IsNullOrEmpty(r.S("paymentToken")))
                throw new Refusal("Please choose a card");
            var card = UseToken(r.S("paymentToken"));
            if (r.B("isNew"))
                c.Cards.Add(card);
            return card;
        }

        static Card UseToken(string token)
        {
            if (token == null || !store.Tokens.Remove(token, out var card))
                throw new Refusal("This card token is not valid");
            card.Id = store.NextId();
            return card;
        }

        static object Pay(Req r, bool walletVersion)
        {
            var c = Who(r);
            var order = store.Orders.FirstOrDefault(o => o.Id == r.I("orderId") && o.CustomerId == c.Id) ?? throw new Refusal("Order not found", 404);
            if (order.State != "AwaitingPayment")
                throw new Refusal("This order is already paid");
            if (!r.B("isSuccess"))
            {
                order.State = "PaymentFailed";
                throw new Refusal("The payment did not go through");
            }
            double total = order.Totals.Total, fromWallet = 0;
            if (walletVersion && (r.B("isWalletPay") || r.B("isUsedWalletAmount")))
            {
                fromWallet = r.B("isWalletPay") ? total : Math.Min(r.D("walletAmount"), total);
                if (fromWallet > c.Wallet + 1e-9)
                    throw new Refusal("Your wallet balance is too low");
            }
            int method = r.I("paymentMethodId");
            if (fromWallet < total)
            {
                if (method == 4)
                    order.PaymentMethod = "Cash on delivery";
                else
                    order.PaymentMethod = "Card " + CardOf(c, r).Last4;
            }
            if (fromWallet > 0)
            {
                c.Wallet -= fromWallet;
                c.WalletHistory.Add(new WalletTransaction { Amount = fromWallet, Credited = false, Note = "Order " + order.Number, Time = now() });
                order.PaymentMethod = fromWallet < total ? "Wallet and " + order.PaymentMethod : "Wallet";
            }
            order.State = "Paid";
            order.PaidAt = now();
            order.RiderId = order.IsDelivery ? (int)store.Seed["riders"][0]["id"] : 0;
            c.Cart = new Cart { IsDelivery = c.Cart.IsDelivery, IsTakeAway = c.Cart.IsTakeAway, AddressId = c.Cart.AddressId };
            return Ok(null, "Your order has been placed");
        }
        #endregion

        #region Orders, tracking and reviews
        static void MapOrders(WebApplication app)
        {
            Post(app, "/api/v1/GetOrderHistory", r =>
            {
                var c = Who(r);
                var list = store.Orders.Where(o => o.CustomerId == c.Id && o.State == "Paid").OrderByDescending(o => o.PaidAt).ToList();
                int size = r.I("pageSize") > 0 ? r.I("pageSize") : list.Count;
                var page = list.Skip(Math.Max(0, r.I("pageIndex") - 1) * size).Take(size).Select(o =>
                {
                    var (id, title, _) = Store.Timeline[store.StepsReached(o, now()) - 1];
                    return new
                    {
                        orderId = o.Id, orderNumber = o.Number, orderStatus = id, status = title, orderTime = o.PaidAt,
                        deliveredTime = o.PaidAt.AddSeconds(store.StatusStep * (Store.Timeline.Length - 1)),
                        orderTotal = Store.F(o.Totals.Total), productQuantity = o.Lines.Sum(l => l.Quantity),
                        isOpenForReview = store.OpenForReview(o, now()), isDisplayDelivedTime = store.Delivered(o, now()),
                        orderItem = o.Lines.Select(l => new { referenceCode = (string)store.Product(l.ProductId)["code"], name = l.Name, quantity = l.Quantity }),
                        merchantName = (string)store.Merchant(o.MerchantId)["name"], timeZoneId = "UTC",
                    };
                }).ToList();
                if (page.Count == 0)
                    throw new Refusal("No orders yet");
                var reply = (JObject)Ok(page);
                reply["totalRecords"] = list.Count;
                return reply;
            });
            Post(app, "/api/v2.3/OrderTrackingDetailsByOrderID", r =>
            {
                var c = Who(r);
                var o = store.Orders.FirstOrDefault(x => x.Id == r.I("orderId") && x.CustomerId == c.Id && x.State == "Paid") ?? throw new Refusal("Order not found", 404);
                return Ok(new[] { TrackJson(o, c) });
            });
            Post(app, "/api/v1/GetRiderCurrentLocation", r =>
            {
                var o = store.Orders.FirstOrDefault(x => x.Id == r.I("orderId") && x.RiderId != 0 && x.RiderId == r.I("agentId")) ?? throw new Refusal("No rider for this order", 404);
                var (lat, lng) = store.RiderPosition(o, now());
                return Ok(new { isOrderDelivered = store.Delivered(o, now()), latitude = lat.ToString(CultureInfo.InvariantCulture), longitude = lng.ToString(CultureInfo.InvariantCulture) });
            });
            // Stand-in for the push service: each status change of the customer's orders, as the
            // order's id, handed out once.
            Post(app, "/push/OrderStatusChanges", r =>
            {
                var c = Who(r);
                var changes = new List<int>();
                foreach (var o in store.Orders.Where(x => x.CustomerId == c.Id))
                {
                    int reached = store.StepsReached(o, now());
                    changes.AddRange(Enumerable.Repeat(o.Id, reached - o.PushedSteps));
                    o.PushedSteps = reached;
                }
                return Ok(changes);
            });
            Post(app, "/api/v2/GetOrderedProdutsforReviewByID", r =>
            {
                var c = Who(r);
                var o = store.Orders.FirstOrDefault(x => x.Id == r.I("orderId") && x.CustomerId == c.Id) ?? throw new Refusal("Order not found", 404);
                if (!store.Delivered(o, now()))
                    throw new Refusal("You can rate an order once it is delivered");
                var m = store.Merchant(o.MerchantId);
                var options = store.Seed["reviewOptions"];
                var rider = store.Seed["riders"].First(x => (int)x["id"] == o.RiderId || o.RiderId == 0);
                return Ok(new[] { new
                {
                    orderId = o.Id,
                    isAgentReview = o.IsDelivery, isAgentReviewFound = o.AgentReviewed,
                    agentReview = o.IsDelivery ? new { agentId = o.RiderId, merchantId = 0, title = "How was your delivery?", subtitle = (string)rider["name"], reviewOptions = options["agent"] } : null,
                    isMerchantReview = true, isMerchantReviewFound = o.MerchantReviewed,
                    merchantReview = new { agentId = 0, merchantId = o.MerchantId, title = "How was the food?", subtitle = (string)m["name"], reviewOptions = options["merchant"] },
                    isItemReview = true,
                    products = o.Lines.Select(l => new { productId = l.ProductId, title = l.Name, price = Store.F(l.UnitPrice), productDescription = l.Attributes, productImage = l.Image, rating = 0, isItemReviewFound = o.ReviewedProducts.Contains(l.ProductId) }),
                } });
            });
            Post(app, "/api/v1/OrderReviewByOrderID", r =>
            {
                var c = Who(r);
                var o = store.Orders.FirstOrDefault(x => x.Id == r.I("orderId") && x.CustomerId == c.Id) ?? throw new Refusal("Order not found", 404);
                if (!store.Delivered(o, now()))
                    throw new Refusal("You can rate an order once it is delivered");
                var agent = r["agentReviews"] is JObject a ? new Req(a) : null;
                var vendor = r["vendorReviews"] is JObject v ? new Req(v) : null;
                bool Given(Req part) => part != null && (part.I("rating") > 0 || part.B("isSkip"));
                var products = (r["reviewProducts"] as JArray ?? new JArray()).Cast<JObject>().Select(x => new Req(x)).Where(Given).ToList();
                if (!Given(agent) && !Given(vendor) && products.Count == 0)
                    throw new Refusal("Please give a rating");
                if ((Given(agent) && o.AgentReviewed) || (Given(vendor) && o.MerchantReviewed) || products.Any(p => o.ReviewedProducts.Contains(p.I("productId"))))
                    throw new Refusal("You have already rated this");
                if (Given(agent))
                {
                    o.AgentReviewed = true;
                    var rider = store.Seed["riders"].FirstOrDefault(x => (int)x["id"] == o.RiderId);
                    if (agent.I("rating") > 0 && rider != null)
                    {
                        rider["ratingSum"] = (int)rider["ratingSum"] + agent.I("rating");
                        rider["ratingCount"] = (int)rider["ratingCount"] + 1;
                    }
                }
                if (Given(vendor))
                {
                    o.MerchantReviewed = true;
                    if (vendor.I("rating") > 0)
                    {
                        var m = store.Merchant(o.MerchantId);
                        m["ratingSum"] = (int)m["ratingSum"] + vendor.I("rating");
                        m["ratingCount"] = (int)m["ratingCount"] + 1;
                        store.Reviews.Add(new Review { MerchantId = o.MerchantId, Rating = vendor.I("rating"), Comment = vendor.S("additionalComments") ?? "", CustomerName = c.FirstName, Date = now() });
                    }
                }
                foreach (var p in products)
                {
                    o.ReviewedProducts.Add(p.I("productId"));
                    var product = store.Product(p.I("productId"));
                    if (p.I("rating") > 0 && product != null)
                    {
                        int count = (int?)product["ratingCount"] ?? 0;
                        product["rating"] = Math.Round((((double?)product["rating"] ?? 0) * count + p.I("rating")) / (count + 1), 2);
                        product["ratingCount"] = count + 1;
                    }
                }
                return Ok(null, "Thank you for your review");
            });
        }

        static object TrackJson(Order o, Customer c)
        {
            var m = store.Merchant(o.MerchantId);
            var rider = store.Seed["riders"].FirstOrDefault(x => (int)x["id"] == o.RiderId);
            int reached = store.StepsReached(o, now());
            var (lat, lng) = store.RiderPosition(o, now());
            string I(double x) => x.ToString(CultureInfo.InvariantCulture);
            return new
            {
                orderId = o.Id, orderDate = o.PaidAt, orderNumber = o.Number, amount = Store.F(o.Totals.Total),
                discountAmount = Store.F(o.Totals.Discount), orderStatus = Store.Timeline[reached - 1].Title,
                shippingAddress = o.Address == null ? "" : $"{o.Address["addressLine1"]}, {o.Address["addressLine2"]}, {o.Address["city"]}",
                customerName = $"{c.FirstName} {c.LastName}".Trim(), phoneNumber = c.MobileNo, cooknChefAddress = (string)m["address"],
                orderType = o.IsDelivery ? 1 : 2, subAmount = Store.F(o.Totals.Subtotal), tax = Store.F(o.Totals.Tax),
                deliveryCharges = Store.F(o.Totals.Delivery), serviceChargeAmount = Store.F(o.Totals.Service), tip = Store.F(o.Totals.Tip),
                packingCharges = "0.00", orderNotes = o.Notes, isOrderNotes = !string.IsNullOrEmpty(o.Notes), paymentMethod = o.PaymentMethod,
                orderedItems = o.Lines.Select(l => new { productId = l.ProductId, productName = l.Name, productQuantity = l.Quantity, productPrice = Store.F(l.UnitPrice), productTotalPrice = Store.F(l.UnitPrice * l.Quantity), productImage = l.Image, AttributeDescription = l.Attributes ?? "", ratingEnable = false }),
                orderedStatusArray = Store.Timeline.Select((s, i) => new
                {
                    statusId = s.Id, statusTitle = s.Title, statusDescription = s.Description, miniDescription = s.Description,
                    isUpdate = i < reached, isdone = i < reached,
                    statusDate = i < reached ? o.PaidAt.AddSeconds(i * store.StatusStep) : (DateTime?)null,
                    statusTime = i < reached ? o.PaidAt.AddSeconds(i * store.StatusStep).ToString("HH:mm") : "",
                }),
                merchantImage = (string)m["image"], merhantPhone = (string)m["phone"], merchantAveragRating = Store.Average(m), merchantTotalRatingCount = (int)m["ratingCount"],
                agentImage = "", agentPhone = (string)rider?["phone"] ?? "", agentAveragRating = rider == null ? 0 : Store.Average(rider), agentTotalRatingCount = (int?)rider?["ratingCount"] ?? 0,
                liveTrackingModel = new
                {
                    orderId = o.Id, trackingPossible = rider != null, errorMessage = rider == null ? new[] { "This order is not delivered by a rider" } : new string[0],
                    restauratTrakingInfo = new { restaurantId = o.MerchantId, restauratName = (string)m["name"], latitude = I((double)m["latitude"]), longitude = I((double)m["longitude"]) },
                    customerTrakingInfo = new { customertId = c.Id, customerName = c.FirstName, latitude = I(Store.Money(o.Address?["latPos"])), longitude = I(Store.Money(o.Address?["longPos"])) },
                    riderTrakingInfo = rider == null ? null : new { ridertId = o.RiderId, riderName = (string)rider["name"], latitude = I(lat), longitude = I(lng) },
                },
            };
        }
        #endregion

        #region Google and card-token stand-ins
        static IResult Json(object value) => Results.Content(JsonConvert.SerializeObject(value), "application/json");

        static IEnumerable<JObject> Places => store.Seed["places"].Cast<JObject>();

        static object PlaceJson(JObject p) => new
        {
            place_id = (string)p["placeId"], name = (string)p["name"], formatted_address = (string)p["address"],
            geometry = new { location = new { lat = (double)p["lat"], lng = (double)p["lng"] } },
        };

        static (double, double) LatLng(string text)
        {
            var parts = (text ?? "").Split(',');
            double Parse(string s) => double.Parse(s.Trim(), CultureInfo.InvariantCulture);
            return parts.Length == 2 ? (Parse(parts[0]), Parse(parts[1])) : throw new FormatException();
        }

        static void MapGoogle(WebApplication app)
        {
            // Any seed place whose name and address, joined by a space, contain the trimmed input
            // in any letter case is a match, and every match is returned. Unlike Google, no API
            // key is needed and query keys other than input, such as location or language, are
            // ignored. A blank input gives ZERO_RESULTS here, while Google answers a missing input
            // with INVALID_REQUEST.
            app.MapGet("/maps/api/place/autocomplete/json", (string input) =>
            {
                var found = Places.Where(p => !string.IsNullOrWhiteSpace(input) && ((string)p["name"] + " " + (string)p["address"]).Contains(input.Trim(), StringComparison.OrdinalIgnoreCase)).ToList();
                // Each prediction carries only description and place_id. Google's predictions also
                // carry fields such as structured_formatting, terms and types.
                return Json(new { status = found.Count == 0 ? "ZERO_RESULTS" : "OK", predictions = found.Select(p => new { description = (string)p["address"], place_id = (string)p["placeId"] }) });
            });
            app.MapGet("/maps/api/place/details/json", (string placeid) =>
            {
                var p = Places.FirstOrDefault(x => (string)x["placeId"] == placeid);
                // The result holds only place_id, name, formatted_address and geometry.location.
                // Google's details result also has address_components and types unless a fields
                // filter limits it.
                return Json(p == null ? new { status = "NOT_FOUND", result = (object)null } : new { status = "OK", result = PlaceJson(p) });
            });
            app.MapGet("/maps/api/geocode/json", (string latlng) =>
            {
                try
                {
                    var (lat, lng) = LatLng(latlng);
                    // Reverse geocoding here returns exactly one result: the seed place nearest by
                    // Store.Distance, however far away it lies. Any well-formed lat,lng pair
                    // therefore gets OK. Google returns several results with address_components
                    // and can answer ZERO_RESULTS.
                    var nearest = Places.OrderBy(p => Store.Distance(lat, lng, (double)p["lat"], (double)p["lng"])).First();
                    return Json(new { status = "OK", results = new[] { PlaceJson(nearest) } });
                }
                catch (FormatException) { return Json(new { status = "INVALID_REQUEST", results = new object[0] }); }
            });
            app.MapGet("/maps/api/directions/json", (string origin, string destination) =>
            {
                try
                {
                    // Origin and destination are read only as lat,lng text. An address, a place
                    // name or a place_id: prefix, all of which Google accepts, throws
                    // FormatException here and is answered with INVALID_REQUEST.
                    var (fromLat, fromLng) = LatLng(origin);
                    var (toLat, toLng) = LatLng(destination);
                    // The route is a straight line cut into ten equal steps, giving eleven points
                    // from origin (i = 0) to destination (i = 10). For example, from 0,0 to 1,2
                    // the fourth point (i = 3) is 0.3,0.6. Google's routes follow roads and also
                    // carry legs with distance and duration, which this reply lacks.
                    var points = Enumerable.Range(0, 11).Select(i => (fromLat + (toLat - fromLat) * i / 10, fromLng + (toLng - fromLng) * i / 10));
                    return Json(new { status = "OK", routes = new[] { new { overview_polyline = new { points = Store.EncodePolyline(points) } } } });
                }
                catch (FormatException) { return Json(new { status = "INVALID_REQUEST", routes = new object[0] }); }
            });
            // Stand-in for the help chat's page, which the app opens in a web view: the help topic.
            app.MapGet("/Home/HubSpotChat", () => Results.Content($"<html><body>{store.Seed["topics"]["GetHelp"]}</body></html>", "text/html"));
            // Card fields are read from a form body as the public card-token API expects. No API
            // key or authorization header is checked here, whereas the real API rejects a request
            // without one.
            app.MapPost("/v1/tokens", async (HttpContext context) =>
            {
                var form = await context.Request.ReadFormAsync();
                string number = Store.Digits(form["card[number]"]), cvc = form["card[cvc]"];
                int.TryParse(form["card[exp_month]"], out int month);
                int.TryParse(form["card[exp_year]"], out int year);
                if (year < 100) year += 2000;
                object Error(string code, string message) => new { error = new { type = "card_error", code, message } };
                // Every error from this endpoint is sent with HTTP status 200, because Json builds
                // it with Results.Content. The real token API answers card errors with status 402,
                // so here only the error object in the body marks the failure.
                if (number.Length < 12 || number.Length > 19)
                    return Json(Error("invalid_number", "Your card number is incorrect."));
                if (month < 1 || month > 12 || new DateTime(year, month, 1).AddMonths(1) <= now())
                    return Json(Error("invalid_expiry", "Your card's expiration date is incorrect."));
                if (Store.Digits(cvc).Length < 3)
                    return Json(Error("invalid_cvc", "Your card's security code is incorrect."));
                if (!ApproveCards)
                    return Json(Error("card_declined", "Your card was declined."));
                // Any number starting with 4 is given the brand Visa and every other number just
                // Card. Real card-token services name other brands too, such as Mastercard or
                // American Express. The token id is tok_ followed by the first 16 hex digits of a
                // new Guid.
                var card = new Card { Token = "tok_" + Guid.NewGuid().ToString("N").Substring(0, 16), Brand = number.StartsWith("4") ? "Visa" : "Card", Last4 = number.Substring(number.Length - 4), ExpMonth = month, ExpYear = year };
                lock (store.Lock)
                    store.Tokens[card.Token] = card;
                return Json(new { id = card.Token, @object = "token", card = new { brand = card.Brand, last4 = card.Last4, exp_month = month, exp_year = year } });
            });
        }
        #endregion
    }
}
