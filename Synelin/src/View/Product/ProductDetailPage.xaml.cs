/*
 * Code-behind for a product detail page that hides its navigation bar. Each time the page appears,
 * it takes the view model from the binding context once, keeps it, and asks it to load the product
 * detail. The two tap handlers pass each tap's parameter on to the view model's expand and
 * pack-size commands.
 */
using System;
using Synelin.Base;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductDetailPage : ContentPageBase<ProductDetailPageViewModel>
    {
        ProductDetailPageViewModel viewModel;
        public ProductDetailPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            
        }
        public override void Dispose()
        {
        }
       
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The binding context is read only on the first appearance, so a later BindingContext
            // change is not picked up.
            if (viewModel == null)
            {
                viewModel = this.BindingContext as ProductDetailPageViewModel;
            }

            viewModel.GetProductDetail();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tap's Parameter is the recognizer's CommandParameter.
            var tappedEvent = (TappedEventArgs)e;
            viewModel.CmdExpand.Execute(tappedEvent.Parameter);
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            var tappedEvent = (TappedEventArgs)e;
            viewModel.CmdChangePackSize.Execute(tappedEvent.Parameter);
        }
    }
}
