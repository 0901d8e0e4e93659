using System;
using System.Threading.Tasks;

using Autofac;


using Synelin.Abstractions;
using Synelin.Constant;
using Synelin.Navigation;
using Synelin.Service.Abstractions.Version;
using Synelin.Service.Version;
using Synelin.Services;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace Synelin
{
    public partial class App : Application
    {
        private static IVersionInfoService versionInfo = new VersionInfoService();
        private static INavigationService navigationService = new NavigationService();

        async Task SyncLocationInBackground()
        {
            try
            {
                if (Helpers.AppData.IsNetworkReachable())
                {
                    // The sync is only queued to the UI thread, so this method returns before it
                    // runs and the catch does not cover errors thrown inside it.
                    Device.BeginInvokeOnMainThread(() => { Helpers.AppData.SyncCurrentLocation(); });
                }
            }
            catch (Exception)
            {
            }
        }
    }

    public static class LocalEvent
    {
        public delegate void CartValueUpdate(string value);

        public static event CartValueUpdate OnCartValueUpdate;

        public static void CartValueUpdated(string value)
        {
            // Raised without a null check, so a handler must be subscribed before this is called.
            OnCartValueUpdate(value);
        }

        public delegate void ChangeTabIndex(Synelin.View.Home.SideMenuOption value);

        public static event ChangeTabIndex OnChangeTabIndex;

        public static void ChangedTabIndex(Synelin.View.Home.SideMenuOption value)
        {
            // Same rule as the cart event.
            OnChangeTabIndex(value);
        }
    }
}
