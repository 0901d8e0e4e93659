using Acr.UserDialogs;


using Synelin.Base;
using Synelin.Controls;
using Synelin.Dependencies;
using Synelin.Helpers;
using dModel = Synelin.Data.Models;
using Synelin.Services.Abstractions;
using Synelin.View.Cart;
using Synelin.ViewModel;
using Synelin.ViewModel.Base;
using Synelin.Views;
using Synelin.Views.Driver;
using Synelin.Views.Bussinessman;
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
