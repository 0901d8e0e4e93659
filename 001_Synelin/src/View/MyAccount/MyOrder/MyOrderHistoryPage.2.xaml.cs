using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Extended;
using Synelin.Base;

namespace Synelin.View.MyAccount.MyOrder
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MyOrderHistoryPage : ContentPageBase<MyOrderHistoryPageViewModel>
	{
	}
}
