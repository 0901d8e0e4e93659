/*
 * Three static holders used across pages. NotificarionCenter holds message names for
 * MessagingCenter, and each value equals its constant's name. NotificationData keeps the merchant
 * id from the last push in memory. CommonMessage gives shared texts: three fixed English strings,
 * and an accept-button label looked up from the server strings.
 */
namespace Synelin.Helpers
{
    /// <summary>
    /// Names of the messages that pages and view models send each other through MessagingCenter.
    /// </summary>
    public static class NotificarionCenter
    {
        /// <summary>
        /// Sender and subscriber must pass the same constant, since MessagingCenter matches on the
        /// exact string and its sender and argument types.
        /// </summary>
        public const string AddressUpdated = "AddressUpdated";
        public const string ChangeSideMenuIndex = "ChangeSideMenuIndex";
        public const string ClearSelectedAddress = "ClearSelectedAddress";
        public const string MerchantNotificationClicked = "MerchantNotificationClicked";
        public const string OrderStatusChanged = "OrderStatusChanged";
        public const string RefreshAddress = "RefreshAddress";
        public const string RefreshAddressList = "RefreshAddressList";
        public const string RefreshCardList = "RefreshCardList";
        public const string RefreshDataWhenLocationChanged = "RefreshDataWhenLocationChanged";
        public const string RefreshOrderHistoryItem = "RefreshOrderHistoryItem";
        public const string SearchRestaurantText = "SearchRestaurantText";
        public const string UserLoginChanged = "UserLoginChanged";
    }

    /// <summary>
    /// What the last push notification carried.
    /// </summary>
    public static class NotificationData
    {
        /// <summary>
        /// Lives only in memory, unlike Settings.MerchantId, so it is back to 0 after the process
        /// restarts.
        /// </summary>
        public static int MerchantId { get; set; }
    }

    /// <summary>
    /// Messages that many pages show.
    /// </summary>
    public static class CommonMessage
    {
        public static string NoInterNet => "No internet connection. Please check your connection and try again.";
        public static string Loading_Msg => "Loading...";
        public static string Common_Error_Msg => "Something went wrong. Please try again.";
        /// <summary>
        /// Looked up on every read, so it reflects whatever server strings are loaded at that
        /// moment.
        /// </summary>
        public static string CommonAcceptButton => AppData.GetStringFromLocalResource("NB.APP.CommonMessage.CommonAcceptButton");
    }
}
