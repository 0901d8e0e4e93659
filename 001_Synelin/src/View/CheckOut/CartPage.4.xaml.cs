using System;
using System.Threading;
using Acr.UserDialogs;
using Synelin.Base;
using Synelin.Component;
using Synelin.ViewModel;
using Synelin.ViewModel.Common;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.CheckOut
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartPage : ContentPageBase<CartPageViewModel>
    {
        public CartPage()
        {
            InitializeComponent();
            // Set before the load call below, which goes through ViewModel.
            BindingContext = new CartPageViewModel(
                AppContext.UserService, AppContext.MessageService, NavigationService);
            var cancelSource = new CancellationTokenSource();
            try
            {
                // The returned task is not awaited, so only exceptions thrown before the method's
                // first await reach the catch below.
                ViewModel.GetCartGroupProductItemsAsync(cancelSource);
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception e)
            {
                UserDialogs.Instance.Toast(new ToastConfig(e.Message)
                {
                    Duration = TimeSpan.FromSeconds(5),
                    BackgroundColor = ((Color)App.Current.Resources["Accent"]).MultiplyAlpha(0.8),
                    MessageTextColor = Color.White,
                    Position = ToastPosition.Bottom
                });
            }
#pragma warning restore CA1031 // Do not catch general exception types
        }

        protected override bool OnBackButtonPressed()
        {
            MessagingCenter.Send(this, Command.GoTabHomePage);
            // Returning true consumes the back press, so this page is not popped; the home tab
            // switch is left to the message receiver.
            return true;
        }

        private async void ProductImage_Tapped(object sender, EventArgs e)
        {
            // Casts throw unless the sender is a Grid whose binding context is a cart product
            // item.
            var grid = (Grid)sender;
            var item = (CartProductItemViewModel)grid.BindingContext;
            await NavigationService.NavigateToAsync(typeof(ProductDetailPage), item.ProductId);
        }

        private void CheckoutButton_Tapped(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, Command.GoCheckoutPage);
        }
    }
}
