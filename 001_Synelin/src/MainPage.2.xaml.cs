using Acr.UserDialogs;
using FFImageLoading.Forms;
using Synelin.Controls;
using Synelin.Data.DataProvider.Products;
using Synelin.Data.ViewModel;
using Synelin.Helpers;
using Synelin.Rest.Service.Products;
using Synelin.Service.Products;
using Xamarin.Forms;

namespace Synelin
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
            // The template runs once per displayed item, so each row gets its own image and grid;
            // sharing one view across rows would not work.
            CatProduct.ItemTemplate = new DataTemplate(() =>
            {
                CachedImage image = new CachedImage()
                {
                    DownsampleToViewSize = true,
                    ErrorPlaceholder = ImageSource.FromFile("ic_loading_image"),
                    LoadingPlaceholder = ImageSource.FromFile("ic_loading_image"),
                    Aspect = Aspect.Fill
                };
                // The binding path is case-sensitive and must match the item property exactly, or
                // the placeholder stays shown.
                image.SetBinding(CachedImage.SourceProperty, "pictureUrl");
                // Setting the column and row before the image is wrapped has no layout effect,
                // because the PancakeView, not the image, is the grid child.
                Grid.SetColumn(image, 0);
                Grid.SetRow(image, 0);
                Grid grid = new Grid();
                grid.HorizontalOptions = LayoutOptions.FillAndExpand;
                grid.VerticalOptions = LayoutOptions.FillAndExpand;
                // The skeleton reads IsBusy from each item's binding context.
                grid.SetBinding(Xamarin.Forms.Skeleton.Skeleton.IsBusyProperty, "IsBusy");
                grid.SetDynamicResource(Xamarin.Forms.Skeleton.Skeleton.BackgroundColorProperty, "LoadingColor");
                grid.Children.Add(new Xamarin.Forms.PancakeView.PancakeView()
                {
                    Margin = new Thickness(15, 0, 15, 0),
                    Padding = new Thickness(0),
                    CornerRadius = 10,
                    Content = image
                });

                return grid;
            });
        }


    }
}
