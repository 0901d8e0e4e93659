/*
 * Shows a popup page bound to the view model it is given, closing when the background is tapped
 * and passing a downward swipe to the view model's Popup method.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.Wallet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddMoneyToWalletPopupPage : PopupPage
    {

        AddMoneyToWalletPopupPageViewModel model;

        public AddMoneyToWalletPopupPage(AddMoneyToWalletPopupPageViewModel popupmodel)
        {

            try
            {

                // Kept in a field so DownSwiped can reach the same view model later.
                model = popupmodel;
                this.CloseWhenBackgroundIsClicked = true;

                InitializeComponent();
                BindingContext = model;

            }
            catch (Exception ex) { }
        }

        void DownSwiped(object sender, SwipedEventArgs e)
        {
            // Swipes in any other direction do nothing.
            if (e.Direction == SwipeDirection.Down)
            {
                model.Popup();
            }
        }


    }
}
