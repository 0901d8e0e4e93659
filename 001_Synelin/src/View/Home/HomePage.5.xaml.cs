using Autofac;
using Plugin.Settings.Abstractions;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Pages;
using Synelin.Base;
using Synelin.Dependencies;
using Synelin.Model.Announcement;
using Synelin.Model.General;
using Synelin.Service.Authentication;
using Synelin.ViewModel;
using Synelin.ViewModel.Authentication;
using Synelin.ViewModel.Billing;
using Synelin.ViewModel.Handle;
using Synelin.ViewModel.Product;
using Synelin.ViewModel.Setting;
using Synelin.ViewModel.Shop;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace Synelin.View.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPageBase<HomePageViewModel>
    {
        /// <summary>
        /// These flags are static, so every HomePage instance shares one value and they outlive any
        /// single page.
        /// </summary>
        public static bool IsHaveNotification { get; set; }

        public static bool IsShowTutorial { get; set; }

        /// <summary>
        /// Starts true, so the page treats the user as a shop owner until this is set false.
        /// </summary>
        public static bool IsShopOwner { get; set; } = true;

        public static bool IsChangeTopScrollViewItem { get; set; }

        /// <summary>
        /// Starts at 0, the top of the scroll.
        /// </summary>
        public int PreviousYa { get; set; } = 0;
        public bool IsBuyerOrSellerUp { get; set; } = true;
    }
}
