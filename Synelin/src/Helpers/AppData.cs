using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Splat;
using Synelin.Abstractions;
using Synelin.Data.Base;
using Synelin.Data.Version;
using Synelin.Data.Wallet;
using Synelin.Service.Abstractions.Address;
using Synelin.Service.Abstractions.Version;
using Synelin.Service.Abstractions.Wallet;
using Xamarin.Forms;

namespace Synelin.Helpers
{
    /// <summary>
    /// What the app knows of the phone and the session: connectivity, position and address, the
    /// strings the backend sends, countries, and the wallet balance.
    /// </summary>
    public static class AppData
    {
        #region Fields
        public const int PAGE_SIZE = 10;

        static Dictionary<string, string> localStrings = new Dictionary<string, string>();
        #endregion

        #region Properties
        static IDeviceService Phone => DependencyService.Get<IDeviceService>();

        public static LoginType LoginType { get; set; }

        public static string DeviceToken { get; set; } = "";

        public static Platform platform => Device.RuntimePlatform == Device.iOS ? Platform.iOS : Device.RuntimePlatform == Device.Android ? Platform.Android : Platform.None;

        public static string DeviceType => platform.ToString();

        public static double ScreenWidth => Device.Info.ScaledScreenSize.Width;

        public static double Location_Lat { get; set; }

        public static double Location_Long { get; set; }

        public static bool IsDeliveryModeSelected { get; set; } = true;

        public static bool IsAppUpdatedShowed { get; set; }

        /// <summary>The store's web address (the backend's).</summary>
        public static string STORE_URL => Synelin.Service.Base.Constants.BaseAddress.TrimEnd('/') + "/";

        public static List<CountryModel> Countries { get; } = new List<CountryModel>
        {
            new CountryModel { name = "United Kingdom", flag = "🇬🇧", code = "GB", dial_code = "+44" },
            new CountryModel { name = "United States", flag = "🇺🇸", code = "US", dial_code = "+1" },
            new CountryModel { name = "India", flag = "🇮🇳", code = "IN", dial_code = "+91" },
            new CountryModel { name = "Ireland", flag = "🇮🇪", code = "IE", dial_code = "+353" },
            new CountryModel { name = "Australia", flag = "🇦🇺", code = "AU", dial_code = "+61" },
        };
        #endregion

        #region Phone
        public static bool IsNetworkReachable() => Phone?.IsNetworkReachable() ?? false;

        public static void VibrateDevice(int seconds) => Phone?.Vibrate(seconds);

        public static double GetLat(bool forceRefresh = false)
        {
            if (forceRefresh)
                SyncCurrentLocation().Wait();
            return Location_Lat;
        }

        public static double GetLong(bool forceRefresh = false)
        {
            if (forceRefresh)
                SyncCurrentLocation().Wait();
            return Location_Long;
        }

        /// <summary>
        /// Takes the phone's position; false when it is not known.
        /// </summary>
        public static async Task<bool> SyncCurrentLocation()
        {
            var location = Phone == null ? null : await Phone.GetCurrentPosition().ConfigureAwait(false);
            if (location == null)
                return false;
            Location_Lat = location.Latitude;
            Location_Long = location.Longitude;
            return true;
        }

        /// <summary>
        /// The address of the current position, or "" when none is found.
        /// </summary>
        public static async Task<string> GetCurrentAddress()
        {
            var place = await Locator.Current.GetService<IAddressService>().GetPlaceByPosition(
                Location_Lat.ToString(CultureInfo.InvariantCulture), Location_Long.ToString(CultureInfo.InvariantCulture));
            return place?.formatted_address ?? "";
        }
        #endregion

        #region Strings
        /// <summary>
        /// Takes the strings (NB.APP.*) that the backend keeps for the app.
        /// </summary>
        public static async Task LoadLocalStringResources()
        {
            var reply = await Locator.Current.GetService<IVersionInfoService>().GetLocalStringResource(new LocaleStringResourcesRequestModel());
            if (reply != null && reply.status && reply.data != null)
                localStrings = reply.data.GroupBy(r => r.resourceName).ToDictionary(g => g.Key, g => g.First().resourceValue);
        }

        /// <summary>
        /// The backend's string for the key; the key itself when there is none.
        /// </summary>
        public static string GetStringFromLocalResource(string key) =>
            key != null && localStrings.TryGetValue(key, out var value) && !string.IsNullOrEmpty(value) ? value : key;

        /// <summary>
        /// The messages one a line.
        /// </summary>
        public static string GetErrorMessage(List<string> errors) =>
            string.Join(Environment.NewLine, errors.Where(e => !string.IsNullOrWhiteSpace(e)));
        #endregion

        #region Wallet
        /// <summary>
        /// Puts the customer's wallet balance into the WalletBalance resource: the amount alone,
        /// as the wallet page shows the currency before it.
        /// </summary>
        public static async void GetWalletBalance()
        {
            try
            {
                var reply = await Locator.Current.GetService<IWalletService>().GetWalletBalance(new WalletBalanceRequestModel { customerId = Settings.LoggedDetail.userID });
                if (reply != null && reply.status)
                    Application.Current.Resources["WalletBalance"] = reply.data.balance.ToString("0.00", CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
