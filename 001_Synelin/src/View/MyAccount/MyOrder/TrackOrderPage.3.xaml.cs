using FFImageLoading.Forms;
using Synelin.Base;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace Synelin.View.MyAccount.MyOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrackOrderPage : ContentPageBase<TrackOrderPageViewModel>
    {
        /// <summary>
        /// Builds the item card for each ordered product. The factory runs once per card, so every
        /// card gets its own views and spans; none of them are shared between items.
        /// </summary>
        DataTemplate LoadDataTemplate() => new DataTemplate(() =>
        {
            var productImage = new CachedImage
            {
                ErrorPlaceholder = "ic_loading_image",
                LoadingPlaceholder = "ic_loading_image",
                Aspect = Aspect.AspectFill,
                HeightRequest = 130,
                WidthRequest = 130,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start
            };
            // The binding paths must match the item's property names exactly, including the
            // lower-case names. A mismatched path leaves the value unset rather than failing.
            productImage.SetBinding(CachedImage.SourceProperty, "productImage");

            var productNameLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center
            };
            productNameLabel.SetBinding(Label.TextProperty, "productName");
            // A dynamic resource, unlike a static one, follows later changes to the app-wide
            // style, so restyling the app updates cards that are already on screen.
            productNameLabel.SetDynamicResource(VisualElement.StyleProperty, "ProductOrderNameStyle");

            var attributeLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center
            };
            attributeLabel.SetBinding(Label.TextProperty, "CustAttributeDescription");
            attributeLabel.SetDynamicResource(VisualElement.StyleProperty, "LiveOrderDetailAttributeStyle");

            var currencySpan = new Span();
            // The currency comes from app resources rather than the item, so every card shows the
            // same code. If the key is missing, the span stays empty and the price shows with no
            // code.
            currencySpan.SetDynamicResource(Span.TextProperty, "CurrencyCode");
            currencySpan.SetDynamicResource(Span.StyleProperty, "ProductOrderPriceStyle");

            var priceSpan = new Span();
            priceSpan.SetBinding(Span.TextProperty, "productPrice");
            priceSpan.SetDynamicResource(Span.StyleProperty, "ProductOrderPriceStyle");

            var timesSpan = new Span
            {
                Text = "X",
            };
            timesSpan.SetDynamicResource(Span.StyleProperty, "ProductOrderPriceStyle");
            // Set after the shared price style so the times sign and quantity take their own
            // color. A value set directly on the span takes precedence over the style's setter.
            timesSpan.SetDynamicResource(Span.TextColorProperty, "NumberOfProductsColor");

            var quantitySpan = new Span();
            quantitySpan.SetBinding(Span.TextProperty, "productQuantity");
            quantitySpan.SetDynamicResource(Span.StyleProperty, "ProductOrderPriceStyle");
            quantitySpan.SetDynamicResource(Span.TextColorProperty, "NumberOfProductsColor");

            var pancakeView = new PancakeView()
            {
                BackgroundColor = Color.White,
                CornerRadius = new CornerRadius(20, 0, 0, 20),
                Padding = new Thickness(25, 25, 25, 25),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Shadow = new DropShadow
                {
                    Color = Color.FromRgb(168, 179, 185),
                    Offset = new Point(0, 0),
                },
                Content = new StackLayout
                {
                    Children =
                    {
                        new StackLayout
                        {
                            Spacing = 10,
                            Children =
                            {
                                productImage,
                                productNameLabel,
                                attributeLabel,
                            }
                        },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            Margin = new Thickness(0, 20, 0, 0),
                            Children =
                            {
                                new Label
                                {
                                    // The price line is one label made of spans, so currency,
                                    // price, "X" and quantity wrap and align as a single run of
                                    // text. Price and quantity appear as bound; no formatting is
                                    // applied here.
                                    VerticalOptions = LayoutOptions.EndAndExpand,
                                    FormattedText = new FormattedString
                                    {
                                        Spans =
                                        {
                                            currencySpan,
                                            priceSpan,
                                            new Span
                                            {
                                                Text = " ",
                                            },
                                            timesSpan,
                                            new Span
                                            {
                                                Text = " ",
                                            },
                                            quantitySpan,
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            };
            // The row and column are both zero because the outer grid holds only this card. The
            // grid's padding spaces neighbouring cards apart.
            Grid.SetRow(pancakeView, 0);
            Grid.SetColumn(pancakeView, 0);

            return new Grid()
            {
                Padding = new Thickness(15, 10),
                Children =
                {
                    pancakeView
                }
            };
        });
    }
}
