using FFImageLoading.Forms;
using Synelin.Base;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace Synelin.View.Home
{
    public partial class HomePage : ContentPageBase<HomePageViewModel>
    {
        /// <summary>
        /// One static template is shared by every list using it; each item gets a fresh Grid from
        /// this factory, so no view instance is reused across items.
        /// </summary>
        private static readonly DataTemplate PictureItemTemplate = new DataTemplate(() =>
        {
            var main = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Binds to each item's IsBusy; while true, the Skeleton shimmer covers the tile.
            main.SetBinding(Xamarin.Forms.Skeleton.Skeleton.IsBusyProperty, "IsBusy");
            // Dynamic resource, so a theme change updates LoadingColor on existing tiles.
            main.SetDynamicResource(Xamarin.Forms.Skeleton.Skeleton.BackgroundColorProperty, "LoadingColor");

            // Downsampling to view size keeps decoded bitmaps small for list scrolling.
            var fav = new CachedImage() { ErrorPlaceholder = "ic_loading_image", LoadingPlaceholder = "ic_loading_image", DownsampleToViewSize = true };
            fav.SetBinding(CachedImage.SourceProperty, "pictureUrl");
            fav.SetValue(Grid.RowProperty, 0);
            fav.SetValue(Grid.ColumnProperty, 0);
            fav.Aspect = Aspect.Fill;

            var pv = new PancakeView { Margin = new Thickness(15, 0), Padding = new Thickness(0), CornerRadius = new CornerRadius(10) };

            pv.Content = fav;
            main.Children.Add(pv);

            return main;
        });
    }
}
