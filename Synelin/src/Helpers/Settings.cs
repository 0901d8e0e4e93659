/*
 * Keeps preferences in the platform store through CrossSettings: plain values under their property
 * name, objects as JSON text and enums as ints. Each object getter deserializes afresh, so editing
 * a returned User or VersionInfo changes nothing until it is assigned back. Setting an object to
 * null removes its key, after which the getter gives null again.
 */
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Synelin.Data.User;
using Synelin.Data.Version;

namespace Synelin.Helpers
{
    /// <summary>
    /// The app's preferences; they survive a restart.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Every property reads and writes through this store with nameof the property as key, so
        /// renaming a property orphans its stored value.
        /// </summary>
        static ISettings AppSettings => CrossSettings.Current;

        static T GetObject<T>(string key) where T : class
        {
            string json = AppSettings.GetValueOrDefault(key, (string)null);
            // Missing or empty text yields null rather than a default object.
            return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<T>(json);
        }

        static void SetObject(string key, object value)
        {
            if (value == null)
                AppSettings.Remove(key);
            else
                AppSettings.AddOrUpdateValue(key, JsonConvert.SerializeObject(value));
        }

        /// <summary>The signed-in customer, or the guest; null before either exists.</summary>
        public static User LoggedDetail
        {
            get => GetObject<User>(nameof(LoggedDetail));
            set => SetObject(nameof(LoggedDetail), value);
        }

        public static LoggedUserType LoggedUserType
        {
            // Stored as an int; with nothing stored it reads as LoggedUserType.None.
            get => (LoggedUserType)AppSettings.GetValueOrDefault(nameof(LoggedUserType), (int)LoggedUserType.None);
            set => AppSettings.AddOrUpdateValue(nameof(LoggedUserType), (int)value);
        }

        public static VersionInfo VersionInfo
        {
            get => GetObject<VersionInfo>(nameof(VersionInfo));
            set => SetObject(nameof(VersionInfo), value);
        }

        /// <summary>Products in the cart; a change updates the cart badges.</summary>
        public static int CartCount
        {
            get => AppSettings.GetValueOrDefault(nameof(CartCount), 0);
            set
            {
                AppSettings.AddOrUpdateValue(nameof(CartCount), value);
                // Raised on every set, even when the count is unchanged, so PaymentPageViewModel's
                // reset to 0 updates the badges this way.
                LocalEvent.CartValueUpdated(value.ToString());
            }
        }

        public static double OrderTip
        {
            get => AppSettings.GetValueOrDefault(nameof(OrderTip), 0d);
            set => AppSettings.AddOrUpdateValue(nameof(OrderTip), value);
        }

        /// <summary>The restaurant last opened.</summary>
        public static int MerchantId
        {
            get => AppSettings.GetValueOrDefault(nameof(MerchantId), 0);
            set => AppSettings.AddOrUpdateValue(nameof(MerchantId), value);
        }

        public static bool IsLogged
        {
            get => AppSettings.GetValueOrDefault(nameof(IsLogged), false);
            set => AppSettings.AddOrUpdateValue(nameof(IsLogged), value);
        }

        public static bool IsOpenFirstTime
        {
            // Reads true until something stores false.
            get => AppSettings.GetValueOrDefault(nameof(IsOpenFirstTime), true);
            set => AppSettings.AddOrUpdateValue(nameof(IsOpenFirstTime), value);
        }

        public static bool LoggedInKey
        {
            get => AppSettings.GetValueOrDefault(nameof(LoggedInKey), false);
            set => AppSettings.AddOrUpdateValue(nameof(LoggedInKey), value);
        }

        public static LoginType LoginType
        {
            // Without a stored value the type reads as LoginType.Email.
            get => (LoginType)AppSettings.GetValueOrDefault(nameof(LoginType), (int)LoginType.Email);
            set => AppSettings.AddOrUpdateValue(nameof(LoginType), (int)value);
        }

        public static int SplitSize
        {
            get => AppSettings.GetValueOrDefault(nameof(SplitSize), 0);
            set => AppSettings.AddOrUpdateValue(nameof(SplitSize), value);
        }

        public static int EndItemCount
        {
            get => AppSettings.GetValueOrDefault(nameof(EndItemCount), 0);
            set => AppSettings.AddOrUpdateValue(nameof(EndItemCount), value);
        }
    }
}
