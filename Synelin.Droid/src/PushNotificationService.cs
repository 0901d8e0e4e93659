// Stand-in for the Android head's push messaging service (no push service runs on this machine):
// asks the backend replacement every few seconds for the status changes of the logged-in
// customer's orders and hands each to the app, as a received push does.
using System;
using Newtonsoft.Json.Linq;
using Synelin.Helpers;
using Synelin.Service.Base;
using Xamarin.Forms;

namespace Synelin.Droid
{
    public static class PushNotificationService
    {
        public static void Start() => Device.StartTimer(TimeSpan.FromSeconds(3), () =>
        {
            Receive();
            return true;
        });

        static async void Receive()
        {
            int customerId = Settings.LoggedDetail?.userID ?? 0;
            if (customerId == 0)
                return;
            string reply = await new ServiceBase().CallPostMethodWithJsonAsync(Constants.BaseAddress + "/push/OrderStatusChanges", new { customerId });
            try
            {
                foreach (var orderId in JObject.Parse(reply)["data"])
                    MainActivity.OrderStatusNotification((int)orderId);
            }
            catch (Exception)
            {
                // No reply (the backend is not reachable): asked again at the next turn.
            }
        }
    }
}
