using Rg.Plugins.Popup.Pages;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.MyAccount.MyOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewOrderReceiptPopupPage : PopupPage
    {
        ViewOrderReceiptPopupPageViewModel model;
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewOrderReceiptPopupPage"/> class.
        /// </summary>

        public ViewOrderReceiptPopupPage(ViewOrderReceiptPopupPageViewModel receiptmodel)
        {
            model = receiptmodel;
            // Tapping outside the popup also closes it, without going through the view model.
            this.CloseWhenBackgroundIsClicked = true;
            this.InitializeComponent();
            this.BindingContext = model;
        }

        private void DownSwiped(object sender, SwipedEventArgs e)
        {
            // Other swipe directions are ignored, so only a downward swipe hands closing over to
            // the view model.
            if (e.Direction == SwipeDirection.Down)
            {
                model.Popup();
            }
        }
    }
}
