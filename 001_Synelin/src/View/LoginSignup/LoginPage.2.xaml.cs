using System.Collections.Generic;
using Synelin.Base;
using Synelin.Data.Base;
using Synelin.Helper;
using Synelin.View.Category;
using Synelin.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.LoginSignup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPageBase<LoginPageViewModel>
    {
        public LoginPage()
        {
            InitializeComponent();
            LeftImageList = new List<string>() { "arrow_left_black", "email_new", "padlock_SVG" };

            ((LoginPageViewModel)BindingContext).OnLoginRetrieveComplete = LoginRetrieveComplete;
            // The handler is assigned, not added, so it replaces any earlier handler on the shared
            // default service, and only the most recently built login page gets status updates.
            LocationService.Default.StatusChanged = (s, e) =>
            {
                if (e.Status == GeolocationStatus.Available)
                {
                    SetListData(EmailView, 0);
                    SetLocallyData();
                }
                else
                {
                    // On every status other than Available, the list and country data still load,
                    // but through the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SetListData(EmailView, 0);
                        SetLocallyData();
                    });
                }
            };
        }

        public override void OnDisplay()
        {
            base.OnDisplay();
            // Asks for the location again on every display.
            LocationService.GetGelocation();
            AppUtils.CurrentPageAnalytics("LoginPage");
            AppUtils.LoadPopup();
        }
        public override bool BackButtonPressed()
        {
            return base.BackButtonPressed();
        }

        void LoginRetrieveComplete()
        {
            // With back enabled the sign-in runs over another screen, so it only closes open
            // popups. Otherwise it swaps in the phone or tablet main page as the app root.
            if (IsBackButtonEnabled)
            {
                CloseAllPopupAsync();
            }
            else
            {
                if (DependencyService.Get<IAppUtils>().IsTablet())
                {
                    App.Current.MainPage = new MainPageTablet();
                }
                else
                {
                    App.Current.MainPage = new MainPage();
                }
            }

        }
    }
}
