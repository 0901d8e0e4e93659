// Replacement of the Synelin backend (not to be had here): the in-memory store behind
// SynelinServer, seeded from seed.json, with the rules that the app's jobs rely on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace SynelinApi
{
    public class Customer
    {
        public int Id;
        public bool IsGuest;
        public string FirstName = "", LastName = "", Email = "", MobileNo = "", Password = "";
        public string Status = "Guest";
        public string Otp;
        public bool OtpVerified;
        public string LoginType, AccountId;
        public double Wallet;
        public HashSet<int> Favourites = new HashSet<int>();
        public Cart Cart = new Cart();
        public List<JObject> Addresses = new List<JObject>();
        public List<Card> Cards = new List<Card>();
        public List<WalletTransaction> WalletHistory = new List<WalletTransaction>();
    }

    public class Cart
    {
        public int MerchantId;
        public List<CartLine> Lines = new List<CartLine>();
        public bool IsDelivery = true, IsTakeAway;
        public double Tip;
        public string Coupon;
        public int AddressId;
    }

    public class CartLine
    {
        public int Id, ProductId, Quantity;
        public List<int> ValueIds = new List<int>();
    }

    public class Card
    {
        public int Id;
        public string Token, Brand, Last4;
        public int ExpMonth, ExpYear;
    }

    public class WalletTransaction
    {
        public double Amount;
        public bool Credited;
        public string Note;
        public DateTime Time;
    }

    public class OrderLine
    {
        public int ProductId, Quantity;
        public string Name, Attributes, Image;
        public double UnitPrice;
    }

    public class Order
    {
        public int Id, CustomerId, MerchantId, RiderId;
        public string Number;
        public bool IsDelivery;
        public JObject Address;
        public List<OrderLine> Lines;
        public Totals Totals;
        public string PaymentMethod = "";
        public string State = "AwaitingPayment";
        public DateTime Created, PaidAt;
        public bool AgentReviewed, MerchantReviewed;
        public HashSet<int> ReviewedProducts = new HashSet<int>();
        public string Notes;
        /// <summary>Steps of the timeline already handed out by the push stand-in.</summary>
        public int PushedSteps;
    }

    public class Totals
    {
        public double Subtotal, Tax, Delivery, Service, Tip, Discount, Total;
    }

    public class Review
    {
        public int MerchantId, Rating;
        public string CustomerName, Comment, Reply;
        public DateTime Date;
    }

    /// <summary>
    /// The state of the backend: seed data plus everything the app creates, behind one lock.
    /// </summary>
    public class Store
    {
        public readonly object Lock = new object();
        public readonly JObject Seed;
        public readonly List<Customer> Customers = new List<Customer>();
        public readonly List<Order> Orders = new List<Order>();
        public readonly List<Review> Reviews = new List<Review>();
        public readonly Dictionary<string, Card> Tokens = new Dictionary<string, Card>();
        public readonly Dictionary<int, (int CustomerId, double Amount)> PendingTopUps = new Dictionary<int, (int, double)>();
        /// <summary>Seconds between two steps of an order's status, from the setting StatusStepSeconds.</summary>
        public double StatusStep = 60;
        readonly Random random = new Random();
        int nextId = 100;

        /// <summary>Order statuses in the order a paid order goes through them.</summary>
        public static readonly (int Id, string Title, string Description)[] Timeline =
        {
            (10, "Order received", "The restaurant has your order"),
            (20, "Order confirmed", "The restaurant accepted your order"),
            (22, "Preparing", "Your food is being prepared"),
            (25, "Rider assigned", "A rider is on the way to the restaurant"),
            (30, "Prepared", "Your food is ready"),
            (3, "Picked up", "The rider has your food"),
            (4, "Delivered", "Enjoy your meal"),
        };

        public Store()
        {
            var assembly = typeof(Store).Assembly;
            using (var reader = new StreamReader(assembly.GetManifestResourceStream("SynelinApi.seed.json")))
                Seed = JObject.Parse(reader.ReadToEnd());
            Reviews.AddRange(Seed["reviews"].ToObject<List<Review>>());
        }

        public int NextId() => ++nextId;

        public string NewOtp() => random.Next(1000, 10000).ToString();

        public IEnumerable<JObject> Merchants => Seed["merchants"].Cast<JObject>();
        public IEnumerable<JObject> Products => Seed["products"].Cast<JObject>();
        public JObject Merchant(int id) => Merchants.FirstOrDefault(m => (int)m["id"] == id);
        public JObject Product(int id) => Products.FirstOrDefault(p => (int)p["id"] == id);
        public Customer Customer(int id) => Customers.FirstOrDefault(c => c.Id == id);
        public string Currency => (string)Seed["currencySymbol"];

        public static string Digits(string text) => new string((text ?? "").Where(char.IsDigit).ToArray());

        public Customer FindAccount(string email, string phone)
        {
            return Customers.FirstOrDefault(c => !c.IsGuest &&
                ((!string.IsNullOrWhiteSpace(email) && string.Equals(c.Email, email.Trim(), StringComparison.OrdinalIgnoreCase)) ||
                 (!string.IsNullOrWhiteSpace(phone) && Digits(phone).Length > 0 && Digits(c.MobileNo) == Digits(phone))));
        }

        /// <summary>
        /// A guest's cart and favourites move to the account it becomes.
        /// </summary>
        public void MergeGuest(int guestId, Customer account)
        {
            var guest = Customer(guestId);
            if (guest == null || !guest.IsGuest || guest == account)
                return;
            account.Favourites.UnionWith(guest.Favourites);
            if (account.Cart.Lines.Count == 0 && guest.Cart.Lines.Count > 0)
                account.Cart = guest.Cart;
            guest.Cart = new Cart();
            guest.Favourites.Clear();
        }

        #region Cart
        public static double Money(JToken value) => value == null ? 0 : (double)value;

        public JObject Value(JObject product, int valueId, out JObject group)
        {
            foreach (JObject g in product["attributes"])
                foreach (JObject v in g["values"])
                    if ((int)v["id"] == valueId) { group = g; return v; }
            group = null;
            return null;
        }

        public double UnitPrice(JObject product, IEnumerable<int> valueIds) =>
            Money(product["price"]) + valueIds.Sum(id => Money(Value(product, id, out _)?["price"]));

        public JObject Coupon(string code) => Seed["coupons"].Cast<JObject>()
            .FirstOrDefault(c => string.Equals((string)c["code"], code?.Trim(), StringComparison.OrdinalIgnoreCase));

        public Totals CartTotals(Cart cart)
        {
            var merchant = Merchant(cart.MerchantId);
            var t = new Totals();
            t.Subtotal = cart.Lines.Sum(l => UnitPrice(Product(l.ProductId), l.ValueIds) * l.Quantity);
            if (cart.Lines.Count == 0 || merchant == null)
                return t;
            var coupon = Coupon(cart.Coupon);
            if (coupon != null)
                t.Discount = Math.Min(t.Subtotal, Round(t.Subtotal * Money(coupon["percent"]) / 100 + Money(coupon["amount"])));
            t.Tax = Round(t.Subtotal * Money(merchant["taxPercent"]) / 100);
            t.Delivery = cart.IsDelivery ? Money(merchant["deliveryCharge"]) : 0;
            t.Service = Money(merchant["serviceCharge"]);
            t.Tip = cart.IsDelivery ? cart.Tip : 0;
            t.Total = Round(t.Subtotal + t.Tax + t.Delivery + t.Service + t.Tip - t.Discount);
            return t;
        }

        /// <summary>Money to the penny, halves rounded up.</summary>
        public static double Round(double value) => (double)Math.Round((decimal)value, 2, MidpointRounding.AwayFromZero);

        public static string F(double value) => value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);

        public string AttributeText(JObject product, IEnumerable<int> valueIds) =>
            string.Join(", ", valueIds.Select(id => (string)Value(product, id, out _)?["name"]));

        public JObject CartJson(Customer customer)
        {
            var cart = customer.Cart;
            var t = CartTotals(cart);
            var lines = new JArray(cart.Lines.Select(l =>
            {
                var p = Product(l.ProductId);
                return new JObject
                {
                    ["cartItemId"] = l.Id, ["productId"] = l.ProductId, ["quantity"] = l.Quantity,
                    ["productName"] = p["name"], ["productPrice"] = F(UnitPrice(p, l.ValueIds) * l.Quantity),
                    ["productDescription"] = p["description"], ["productImageURL"] = p["image"],
                    ["productAttributeAvailable"] = l.ValueIds.Count > 0,
                    ["productAttributeValue"] = AttributeText(p, l.ValueIds),
                    ["itemProductAttributs"] = new JArray(l.ValueIds.Select(id => Value(p, id, out _))
                        .Select(v => new JObject { ["name"] = v["name"], ["priceAdjutment"] = v["price"] })),
                };
            }));
            return new JObject
            {
                ["merchantName"] = Merchant(cart.MerchantId)?["name"] ?? "", ["currencySymbol"] = Currency,
                ["subtotal"] = F(t.Subtotal), ["tax"] = F(t.Tax), ["deliveryCharges"] = F(t.Delivery),
                ["serviceChargeAmount"] = F(t.Service), ["tip"] = F(t.Tip), ["discountAmount"] = F(t.Discount),
                ["totalDiscount"] = F(t.Discount), ["discountCode"] = Coupon(cart.Coupon) == null ? "" : cart.Coupon,
                ["total"] = F(t.Total), ["isDelivery"] = cart.IsDelivery, ["isTakeAway"] = cart.IsTakeAway,
                ["DiscountAppiledIds"] = new JArray(), ["cartProducts"] = lines,
            };
        }
        #endregion

        #region Orders
        /// <summary>
        /// How many steps of the timeline a paid order has reached, from the time since payment.
        /// </summary>
        public int StepsReached(Order order, DateTime now)
        {
            if (order.State != "Paid")
                return 0;
            return Math.Min(Timeline.Length, 1 + (int)((now - order.PaidAt).TotalSeconds / StatusStep));
        }

        public bool Delivered(Order order, DateTime now) => StepsReached(order, now) == Timeline.Length;

        public bool OpenForReview(Order order, DateTime now) =>
            Delivered(order, now) && (!order.AgentReviewed || !order.MerchantReviewed ||
                order.Lines.Any(l => !order.ReviewedProducts.Contains(l.ProductId)));

        /// <summary>
        /// The rider waits at the restaurant until picked up, then moves in a straight line to the
        /// address until delivered.
        /// </summary>
        public (double Lat, double Lng) RiderPosition(Order order, DateTime now)
        {
            var m = Merchant(order.MerchantId);
            double fromLat = (double)m["latitude"], fromLng = (double)m["longitude"];
            double toLat = Money(order.Address?["latPos"]), toLng = Money(order.Address?["longPos"]);
            int picked = Array.FindIndex(Timeline, s => s.Id == 3);
            double share = order.State != "Paid" ? 0 :
                Math.Clamp(((now - order.PaidAt).TotalSeconds / StatusStep - picked) / (Timeline.Length - 1 - picked), 0, 1);
            return (fromLat + (toLat - fromLat) * share, fromLng + (toLng - fromLng) * share);
        }
        #endregion

        /// <summary>
        /// Average of a rating sum over its count (0 when nothing is rated yet).
        /// </summary>
        public static double Average(JToken rated) =>
            (int)rated["ratingCount"] == 0 ? 0 : Math.Round((double)rated["ratingSum"] / (int)rated["ratingCount"], 2);

        /// <summary>
        /// Kilometres between two positions (haversine).
        /// </summary>
        public static double Distance(double lat1, double lng1, double lat2, double lng2)
        {
            double r = Math.PI / 180, dLat = (lat2 - lat1) * r, dLng = (lng2 - lng1) * r;
            double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Pow(Math.Sin(dLng / 2), 2);
            return 6371 * 2 * Math.Asin(Math.Sqrt(a));
        }

        /// <summary>
        /// Google's encoded polyline format, 1e5 precision.
        /// </summary>
        public static string EncodePolyline(IEnumerable<(double Lat, double Lng)> points)
        {
            var text = new System.Text.StringBuilder();
            long lastLat = 0, lastLng = 0;
            foreach (var (lat, lng) in points)
            {
                long la = (long)Math.Round(lat * 1e5), lo = (long)Math.Round(lng * 1e5);
                foreach (var delta in new[] { la - lastLat, lo - lastLng })
                {
                    long v = delta < 0 ? ~(delta << 1) : delta << 1;
                    while (v >= 0x20) { text.Append((char)((0x20 | (v & 0x1f)) + 63)); v >>= 5; }
                    text.Append((char)(v + 63));
                }
                lastLat = la; lastLng = lo;
            }
            return text.ToString();
        }
    }
}
