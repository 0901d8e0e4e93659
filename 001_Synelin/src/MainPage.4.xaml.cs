using System;
using System.ComponentModel;
using FFImageLoading.Forms;
using Splat;
using Synelin.Model;
using Synelin.Service.Abstractions;
using Synelin.Service.Data.Helpers;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Skeleton;
using Xamarin.Forms.Skeleton.Animations;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;
using ItemsLayout = Xamarin.Forms.ItemsLayout;

namespace Synelin
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [DesignTimeVisible(true)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Picks the category grid's column count from the width divided by synelinScreenWidth:
        /// over 500 gives 8, over 350 gives 6, otherwise 4. For example, 720 / 2 = 360 gives 6
        /// columns.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            int num2 = 4;
            if (width / this.synelinScreenWidth > 500.0)
                num2 = 8;
            else if (width / this.synelinScreenWidth > 350.0)
                num2 = 6;
            GridItemsLayout itemsLayout = this.categoryCollectionView.ItemsLayout as GridItemsLayout;
            // Setting Span only when it changes avoids re-laying out the collection on every size
            // pass, since this override runs repeatedly.
            if (itemsLayout.Span == num2)
                return;
            itemsLayout.Span = num2;
        }

        /// <summary>
        /// Page resources win over application resources; a key found in neither throws from the
        /// application dictionary lookup.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            return Application.Current.Resources[key];
        }

        private DataTemplate CreateCategoryItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var stack = new StackLayout
                {
                    Padding = new Thickness(0, 0, 5, 0),
                    HeightRequest = 80
                };
                // Marks the tile as the skeleton parent so the shimmer on the picture follows the
                // item's IsBusy flag while loading.
                stack.SetValue(Skeleton.IsParentProperty, true);
                stack.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                stack.SetValue(Skeleton.AnimationProperty,
                    ((IMarkupExtension<BaseAnimation>)new DefaultAnimationExtension { Source = AnimationTypes.Fade }).ProvideValue(null));

                var grid = new Grid();

                var border = new Border { Thickness = 2 };
                // The border color comes from IsSelected through the
                // BoolToSelectCategoryBorderColor converter, which is how the selected category is
                // highlighted.
                border.SetBinding(Border.ColorProperty,
                    new Binding("IsSelected", converter: (IValueConverter)FindStaticResource("BoolToSelectCategoryBorderColor")));
                border.SetBinding(Border.DrawingStyleProperty, "BorderDrawingStyle");

                var pancake = new PancakeView
                {
                    MinimumHeightRequest = 55,
                    MinimumWidthRequest = 55,
                    HeightRequest = 55,
                    WidthRequest = 55,
                    CornerRadius = 27,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Border = border
                };
                Grid.SetColumn(pancake, 0);
                Grid.SetRow(pancake, 0);
                pancake.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                pancake.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

                var tap = new TapGestureRecognizer();
                // The command lives on the page's view model, so it is bound through CatProduct's
                // BindingContext, not the item's; the item itself is passed as the parameter.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.CmdCategorySelect", source: CatProduct));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                pancake.GestureRecognizers.Add(tap);

                var image = new CachedImage
                {
                    DownsampleToViewSize = true,
                    ErrorPlaceholder = "ic_loading_image",
                    LoadingPlaceholder = "ic_loading_image",
                    Aspect = Aspect.AspectFill,
                    MinimumWidthRequest = 55,
                    HeightRequest = 55
                };
                image.SetBinding(CachedImage.SourceProperty, "CustpictureThumbnailUrl");

                pancake.Content = image;
                grid.Children.Add(pancake);
                stack.Children.Add(grid);

                var label = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center
                };
                label.SetBinding(Label.TextProperty, "name");
                // A dynamic resource lets the label follow later style changes.
                label.SetDynamicResource(VisualElement.StyleProperty, "NewSignLabelStyle");
                stack.Children.Add(label);

                return stack;
            });
        }
    }
}
