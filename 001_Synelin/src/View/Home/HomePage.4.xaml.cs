using Synelin.Service.Abstractions;
using Synelin.ViewModel;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Synelin.Base;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Skeleton;
using Xamarin.Forms.Skeleton.Animations;
using FFImageLoading.Forms;

namespace Synelin.View.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPageBase<HomePageViewModel>
    {
        /// <summary>
        /// Builds one category tile in code: a round picture over a centred name, with skeleton
        /// placeholders while IsBusy is true.
        /// </summary>
        private Xamarin.Forms.View LoadCategoryTemplate()
        {
            var layout = new StackLayout
            {
                Padding = new Thickness(0, 0, 5, 0),
                HeightRequest = 80
            };
            // Marks the stack as the skeleton parent so the fade animation applies to the whole
            // tile while IsBusy is true.
            layout.SetValue(Skeleton.IsParentProperty, true);
            layout.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
            layout.SetValue(Skeleton.AnimationProperty,
                ((IMarkupExtension<BaseAnimation>)new DefaultAnimationExtension { Source = AnimationTypes.Fade }).ProvideValue(null));

            var grid = new Grid();

            var picture = new PancakeView
            {
                MinimumHeightRequest = 55,
                MinimumWidthRequest = 55,
                HeightRequest = 55,
                WidthRequest = 55,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetColumn(picture, 0);
            Grid.SetRow(picture, 0);
            // A radius of 27 on a 55-unit square gives a nearly round tile.
            picture.SetValue(PancakeView.CornerRadiusProperty, new CornerRadius(27));
            picture.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
            picture.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

            var border = new Border();
            border.SetValue(Border.ThicknessProperty, 2);
            // The border colour follows IsSelected through the converter; if no converter is
            // found, the raw bool is bound without conversion.
            border.SetBinding(Border.ColorProperty, new Binding("IsSelected", converter: FindConverter("BoolToSelectCategoryBorderColor")));
            border.SetBinding(Border.DrawingStyleProperty, "BorderDrawingStyle");
            picture.SetValue(PancakeView.BorderProperty, border);

            var tap = new TapGestureRecognizer();
            // The command is read from CatProduct's BindingContext, because the tile's own
            // BindingContext is the category item.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.CmdCategorySelect", source: CatProduct));
            // "." passes the tapped category item itself as the command parameter.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            picture.GestureRecognizers.Add(tap);

            var image = new CachedImage
            {
                DownsampleToViewSize = true,
                ErrorPlaceholder = "ic_loading_image",
                LoadingPlaceholder = "ic_loading_image"
            };
            image.SetBinding(CachedImage.SourceProperty, "CustpictureThumbnailUrl");
            image.Aspect = Aspect.AspectFill;
            image.MinimumWidthRequest = 55;
            image.HeightRequest = 55;
            picture.Content = image;

            grid.Children.Add(picture);
            layout.Children.Add(grid);

            var label = new Label();
            label.SetBinding(Label.TextProperty, "name");
            label.HorizontalTextAlignment = TextAlignment.Center;
            label.SetDynamicResource(VisualElement.StyleProperty, "NewSignLabelStyle");
            layout.Children.Add(label);

            return layout;
        }

        /// <summary>
        /// Looks in the page resources first, then the application resources; returns null when the
        /// key is missing or the value is not a converter.
        /// </summary>
        private IValueConverter FindConverter(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }
    }
}
