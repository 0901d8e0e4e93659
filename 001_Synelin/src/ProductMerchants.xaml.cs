using System;
using Synelin.Data;
using Synelin.Dependencies;
using Synelin.ViewModel;
using Synelin.Service.ServiceAccess;
using Synelin.Service;
using Synelin.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Skeleton;
using Xamarin.Forms.Skeleton.Animations;
using Xamarin.Essentials;
using FFImageLoading.Forms;
using Synelin.Helpers;

namespace Synelin
{
    public partial class MainPage : ContentPage
    {
        #region Private Functions.

        /// <summary>
        /// Builds the template of a merchant row in the merchant list.
        /// </summary>
        DataTemplate LoadDataTemplate()
        {
            DataTemplate dataTemplate = new DataTemplate(() =>
            {
                // The same loading image serves as the placeholder while loading and on failure,
                // so a broken URL looks like a picture still loading.
                var restaurantImage = new CachedImage
                {
                    DownsampleToViewSize = true,
                    ErrorPlaceholder = new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("ic_loading_image") as ImageSource,
                    LoadingPlaceholder = new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("ic_loading_image") as ImageSource,
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 130,
                    WidthRequest = 175,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                restaurantImage.SetBinding(CachedImage.SourceProperty, "CustcooknRestImageURL");
                Grid.SetRow(restaurantImage, 0);
                Grid.SetColumn(restaurantImage, 0);

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, "cooknRestName");
                nameLabel.SetDynamicResource(VisualElement.StyleProperty, "NewRestNameTextStyle");

                // Limited to one line so a long description cannot push the rating and footer rows
                // out of the card.
                var descriptionLabel = new Label
                {
                    MaxLines = 1
                };
                descriptionLabel.SetBinding(Label.TextProperty, "CustDescription");
                descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "NewHomeSubtitleTextStyle");

                var titleLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        nameLabel,
                        descriptionLabel
                    }
                };

                var openTimeLabel = new Label
                {
                    FontSize = 10,
                    VerticalTextAlignment = TextAlignment.Center
                };
                openTimeLabel.SetBinding(Label.TextProperty, "RestOpenTime");
                openTimeLabel.SetDynamicResource(VisualElement.StyleProperty, "NewHomeSubtitleTextStyle");

                var ratingView = new RatingView
                {
                    Margin = new Thickness(0, 0, 3, 0),
                    HorizontalOptions = LayoutOptions.End,
                    ColorOff = Color.LightGray,
                    ViewHeight = 25,
                    Spacing = 4,
                    HeightRequest = 12,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                ratingView.SetBinding(RatingView.ValueProperty, "rating");
                // Star colours follow the ThemeColor resource and update if it changes at runtime.
                ratingView.SetDynamicResource(RatingView.ColorOnProperty, "ThemeColor");
                ratingView.SetDynamicResource(VisualElement.WidthRequestProperty, "RatingViewWidth");

                var ratingCountSpan = new Span();
                ratingCountSpan.SetBinding(Span.TextProperty, "ratingCount");

                // Fixed at 20 units so the bracketed count keeps the star row aligned across rows;
                // wider counts may be clipped.
                var ratingCountLabel = new Label
                {
                    WidthRequest = 20,
                    MinimumWidthRequest = 20,
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span { Text = "(" },
                            ratingCountSpan,
                            new Span { Text = ")" },
                        }
                    },
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                ratingCountLabel.SetDynamicResource(VisualElement.StyleProperty, "SearchSubtitleTextStyle");

                // Disabled so the rating is display only and taps fall through to the row instead
                // of changing the stars.
                var ratingLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    IsEnabled = false,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Children =
                    {
                        ratingView,
                        ratingCountLabel
                    }
                };

                var ratingContainer = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Children =
                    {
                        ratingLayout
                    }
                };

                var infoLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        openTimeLabel,
                        ratingContainer
                    }
                };

                var distanceLabel = new Label
                {
                    Margin = new Thickness(0, 0, 0, 3),
                    FontSize = 10,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalTextAlignment = TextAlignment.End
                };
                distanceLabel.SetBinding(Label.TextProperty, "distance");
                distanceLabel.SetDynamicResource(VisualElement.StyleProperty, "NewHomeSubtitleTextStyle");

                object favouriteConverter;
                // The page's own resources are searched first, then the application's; if neither
                // defines the converter, the cast below yields null and the binding passes the raw
                // bool through unconverted.
                if (!Resources.TryGetValue("BoolToFavouritIcon", out favouriteConverter))
                    Application.Current.Resources.TryGetValue("BoolToFavouritIcon", out favouriteConverter);

                var favouriteImage = new ClickableImage
                {
                    HeightRequest = 20,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                favouriteImage.SetBinding(Image.SourceProperty, new Binding("isInFavorite", converter: favouriteConverter as IValueConverter));
                // Commands bind through LstItem's BindingContext because a row's BindingContext is
                // the merchant item, not the page view model; the item itself goes as the
                // parameter via ".".
                favouriteImage.SetBinding(ClickableImage.CommandProperty, new Binding("BindingContext.Cmdwish", source: LstItem));
                favouriteImage.SetBinding(ClickableImage.CommandParameterProperty, new Binding("."));

                var footerLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        distanceLabel,
                        favouriteImage
                    }
                };

                var detailsLayout = new StackLayout
                {
                    Padding = new Thickness(0, 10, 10, 10),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        titleLayout,
                        infoLayout,
                        footerLayout
                    }
                };
                Grid.SetRow(detailsLayout, 0);
                Grid.SetColumn(detailsLayout, 1);

                // Image fills column 0 and details column 1; 10 units separate them.
                var cardGrid = new Grid
                {
                    Padding = new Thickness(0),
                    ColumnSpacing = 10,
                    RowSpacing = 0,
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {
                        restaurantImage,
                        detailsLayout
                    }
                };

                var card = new Xamarin.Forms.PancakeView.PancakeView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    BackgroundColor = Color.White,
                    CornerRadius = (Xamarin.Forms.CornerRadius)new Xamarin.Forms.CornerRadiusTypeConverter().ConvertFromInvariantString("10"),
                    Padding = new Thickness(0),
                    Border = new Xamarin.Forms.PancakeView.Border
                    {
                        Thickness = 1,
                        Color = Color.FromRgb(234, 232, 232)
                    },
                    Content = cardGrid
                };
                Grid.SetRow(card, 0);
                Grid.SetColumn(card, 0);
                // While IsBusy is true the card shows as a placeholder filled with the
                // LoadingColor resource.
                card.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                card.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

                var offerLabel = new Label
                {
                    FontSize = 10,
                    Margin = new Thickness(10, 5),
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                offerLabel.SetBinding(VisualElement.IsVisibleProperty, "IsProductOffer");
                offerLabel.SetBinding(Label.TextProperty, "merchantOffer");
                offerLabel.SetDynamicResource(VisualElement.StyleProperty, "NewDiscountTextStyle");

                var offerView = new Xamarin.Forms.PancakeView.PancakeView
                {
                    CornerRadius = (Xamarin.Forms.CornerRadius)new Xamarin.Forms.CornerRadiusTypeConverter().ConvertFromInvariantString("0,7,0,7"),
                    Content = offerLabel
                };
                offerView.SetBinding(VisualElement.IsVisibleProperty, "IsProductOffer");
                offerView.SetDynamicResource(VisualElement.BackgroundColorProperty, "ThemeColor");

                var offerLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Margin = new Thickness(0, 0, 0, 20),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Children =
                    {
                        offerView
                    }
                };
                Grid.SetRow(offerLayout, 0);
                // Visibility is bound on the label, its rounded view and this layout alike, so the
                // badge takes no space when IsProductOffer is false.
                offerLayout.SetBinding(VisualElement.IsVisibleProperty, "IsProductOffer");
                offerLayout.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                // Hides the offer badge outright while IsBusy is true instead of drawing a
                // placeholder shape over it.
                offerLayout.SetValue(Skeleton.HideProperty, true);

                // Card and offer badge share row 0 with no column set, so the badge overlays the
                // card's lower left corner, 20 units above its bottom edge.
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(15, 0, 15, 10),
                    Children =
                    {
                        card,
                        offerLayout
                    }
                };
                Grid.SetRow(grid, 0);
                Grid.SetColumn(grid, 0);
                // Marks this grid as the skeleton root so its busy state and fade animation drive
                // the placeholder shapes of the card and offer badge beneath it.
                grid.SetValue(Skeleton.IsParentProperty, true);
                grid.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                // The markup extension is invoked by hand to get the same fade animation XAML
                // would produce; ProvideValue is given no service provider.
                grid.SetValue(Skeleton.AnimationProperty, ((IMarkupExtension<BaseAnimation>)new DefaultAnimationExtension
                {
                    Source = AnimationTypes.Fade
                }).ProvideValue(null));

                var layout = new ClickableStackLayout
                {
                    Children =
                    {
                        grid
                    }
                };
                // As with the favourite toggle, the command comes from the list's view model while
                // the tapped merchant is passed as the parameter.
                layout.SetBinding(ClickableStackLayout.CommandProperty, new Binding("BindingContext.CmdMerchantSelected", source: LstItem));
                layout.SetBinding(ClickableStackLayout.CommandParameterProperty, new Binding("."));

                // The ViewCell is built fresh by the template for each row the list creates.
                return new ViewCell
                {
                    View = layout
                };
            });
            return dataTemplate;
        }
        #endregion
    }

}
