using System;
using Rg.Plugins.Popup.Services;
using Synelin.ViewModel.LiveTracking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.LiveTracking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderSummaryPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        OrderSummaryPopupPageViewModel model;

        public OrderSummaryPopupPage(OrderSummaryPopupPageViewModel popupmodel)
        {
            try
            {
                model = popupmodel;
                // InitializeComponent must run before BindingContext is set so the XAML bindings
                // exist; if it throws, the exception is swallowed and the page shows without a
                // data source.
                InitializeComponent();
                BindingContext = model;
            }
            catch (Exception ex)
            {
               
            }

        }

       
    }
}
