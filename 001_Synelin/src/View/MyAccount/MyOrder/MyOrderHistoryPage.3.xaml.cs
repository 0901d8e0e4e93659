using Synelin.Base;
using Synelin.Dependencies;
using Synelin.Helpers.Extensions;
using Synelin.ViewModel;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace Synelin.View.MyAccount.MyOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyOrderHistoryPage : ContentPageBase<MyOrderHistoryPageViewModel>
    {
        #region Constructors
        public MyOrderHistoryPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, since ListOrders is only assigned once the XAML has
            // loaded; before that the view model would get null.
            ViewModel.Initialize(ListOrders);
            AppHelper.SetAppTheme();
            Title = AppResource.Text_MyOrderHistory;
        }
        #endregion
    }
}
