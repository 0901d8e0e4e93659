using System;
using Synelin.Abstractions;
using Synelin.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Text;
using ServiceConstants = Synelin.Service.Base.Constants;

namespace Synelin.Droid
{
    /// <summary>
    /// The Android head's start, on this machine: starts the platform, registers the head's
    /// platform services, points the services at the backend (setting SYNELIN_API, default
    /// http://127.0.0.1:5080) and runs the app.
    /// </summary>
    public class MainActivity
    {
        public static void Main(string[] args)
        {
            FormsHost.Init();
            RegisterPlatformServices();
            string api = Environment.GetEnvironmentVariable("SYNELIN_API");
            if (string.IsNullOrEmpty(api))
                api = "http://127.0.0.1:5080";
            api = api.TrimEnd('/');
            ServiceConstants.BaseAddress = api;
            ServiceConstants.Google_place_search_URL = api + "/maps/";
            ServiceConstants.New_Stripe_Payment_token = api + "/v1/tokens";
            App.RegisterDependencies();
            var app = new App();
            OpenNotification(Environment.GetEnvironmentVariable("SYNELIN_NOTIFICATION"));
            PushNotificationService.Start();
            FormsHost.Run(app);
        }

        /// <summary>
        /// A tapped notification of a restaurant (its id, as the notification's extra; setting
        /// SYNELIN_NOTIFICATION at start) is handed to the app, whose tab page opens the restaurant.
        /// </summary>
        public static void OpenNotification(string merchantId)
        {
            if (!int.TryParse(merchantId, out int id) || id == 0)
                return;
            Helpers.NotificationData.MerchantId = id;
            Device.BeginInvokeOnMainThread(() => MessagingCenter.Send("MyApp", Helpers.NotificarionCenter.MerchantNotificationClicked, merchantId));
        }

        /// <summary>
        /// A push telling that an order's status changed (its order id) is handed to the app,
        /// whose live-tracking page fetches the order again (PushNotificationService stands in for
        /// the push service).
        /// </summary>
        public static void OrderStatusNotification(int orderId) =>
            Device.BeginInvokeOnMainThread(() => MessagingCenter.Send("MyApp", Helpers.NotificarionCenter.OrderStatusChanged, orderId));

        public static void RegisterPlatformServices()
        {
            DependencyService.Register<IDeviceService, DeviceService>();
            DependencyService.Register<ICustomToast, CustomToast>();
            DependencyService.Register<IForceKeyboardDismissalService, ForceKeyboardDismissalService>();
            DependencyService.Register<IImagePicker, ImagePicker>();
            DependencyService.RegisterSingleton<IFacebookManager>(new SocialSignIn("Facebook"));
            DependencyService.RegisterSingleton<IGoogleManager>(new SocialSignIn("Google"));
            DependencyService.Register<IAppleSignInService, AppleSignInService>();
        }
    }
}
