using FFImageLoading.Forms;

using System;

using Synelin.Base;
using Synelin.ViewModel;

using Xamarin.Forms;
using Xamarin.Forms.Skeleton;
using Xamarin.Forms.Skeleton.Animations;
using Xamarin.Forms.Xaml;

namespace Synelin.View.Merchant
{
    public partial class RestaurantDetailPage : ContentPageBase<RestaurantDetailPageViewModel>
    {
        /// <summary>
        /// async void because the platform calls OnAppearing without awaiting it; exceptions from
        /// the awaited category load are not returned to any caller.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The view model is taken from BindingContext on first appearance only, so the event
            // handler is attached once even when the page appears again.
            if (viewModel == null)
            {
                viewModel = BindingContext as RestaurantDetailPageViewModel;
                viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent;
            }
            if (!viewModel.IsBannerAvailable)
            {
                viewModel.GetBanners();
            }
            if (!viewModel.IsBuissnessCategoryAvailable)
            {
                // Only the category load is awaited; banners, products and merchant details start
                // without waiting, so they may finish in any order.
                await viewModel.GetCategorys();
            }
            // Products are requested on every appearance, unlike the other loads, which are
            // skipped once their data is available.
            viewModel.GetAllProducts();

            if (!viewModel.MerchantDetialAvailable)
            {
                viewModel.GetMerchantDetail();
            }
        }

        private DataTemplate CreatePictureItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // Marks the grid as a skeleton parent so its busy state drives the fade animation
                // over the image placeholder.
                Skeleton.SetIsParent(grid, true);
                grid.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                var animation = ((IMarkupExtension<BaseAnimation>)new DefaultAnimationExtension
                {
                    Source = AnimationTypes.Fade
                }).ProvideValue(null);
                grid.SetValue(Skeleton.AnimationProperty, animation);

                var image = new CachedImage
                {
                    DownsampleToViewSize = true,
                    ErrorPlaceholder = "ic_loading_image",
                    LoadingPlaceholder = "ic_loading_image",
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 300d
                };
                image.SetBinding(CachedImage.SourceProperty, "CustpictureUrl");
                Grid.SetColumn(image, 0);
                Grid.SetRow(image, 0);
                image.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                image.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

                grid.Children.Add(image);
                return grid;
            });
        }
    }
}
