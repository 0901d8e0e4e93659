/*
 * Shows a popup whose XAML binds to a view model supplied by the caller, and lets a tap outside
 * the popup close it.
 */
namespace Synelin.View.Merchant {
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class RestaurantUnavaliablePopupPage : global::Rg.Plugins.Popup.Pages.PopupPage {
        
        private global::Synelin.ViewModel.RestaurantUnavaliablePopupPageViewModel model;
        
        public RestaurantUnavaliablePopupPage(global::Synelin.ViewModel.RestaurantUnavaliablePopupPageViewModel popupmodel) {
            try{
                this.model = popupmodel;
                this.CloseWhenBackgroundIsClicked = true;
                InitializeComponent();
                // Set after InitializeComponent has built the XAML elements, so they take this
                // model as their binding context.
                this.BindingContext = this.model;
            }
            catch (System.Exception ) {
            }
        }
    }
}
