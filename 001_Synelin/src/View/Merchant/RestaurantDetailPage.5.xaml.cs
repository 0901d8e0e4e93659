using Synelin.Base;
using Synelin.Service.Abstractions.Models;
using Synelin.Service.Models;
using Synelin.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.Merchant
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RestaurantDetailPage : ContentPageBase<RestaurantDetailPageViewModel>
    {

    }
}
