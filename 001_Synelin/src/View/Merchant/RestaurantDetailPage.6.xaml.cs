using System;
using FFImageLoading.Forms;
using Synelin.Base;
using Synelin.Common;
using Synelin.Controls;
using Synelin.Service;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Extended;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Skeleton;
using Xamarin.Forms.Skeleton.Animations;
using Xamarin.Forms.Xaml;

namespace Synelin.View.Merchant
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    
    public partial class RestaurantDetailPage : ContentPageBase<RestaurantDetailPageViewModel>
    {
        /// <summary>
        /// Builds the row template for the product list. The factory runs once per created cell, so
        /// every row gets its own set of views.
        /// </summary>
        private DataTemplate CreateProductItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var nameLabel = new Label { FontSize = 18 };
                nameLabel.SetBinding(Label.TextProperty, "itemName");
                nameLabel.SetDynamicResource(VisualElement.StyleProperty, "NewProductNameTextStyle");

                var descriptionLabel = new Label { FontSize = 14 };
                descriptionLabel.SetBinding(Label.TextProperty, "description");
                descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "NewProductDescTextStyle");

                var currencySpan = new Span();
                // The currency code comes from the resource dictionary, not from the item, so
                // every row shows the same code.
                currencySpan.SetDynamicResource(Span.TextProperty, "CurrencyCode");

                var priceSpan = new Span();
                // The leading space in the format keeps the price apart from the currency code,
                // e.g. "USD" and 12.5 show as "USD 12.5".
                priceSpan.SetBinding(Span.TextProperty, new Binding("price", stringFormat: " {0}"));

                var priceText = new FormattedString();
                priceText.Spans.Add(currencySpan);
                priceText.Spans.Add(priceSpan);

                var priceLabel = new Label { FontSize = 14 };
                priceLabel.SetDynamicResource(VisualElement.StyleProperty, "NewProductPriceTextStyle");
                priceLabel.SetDynamicResource(Label.TextColorProperty, "ThemeColor");
                priceLabel.FormattedText = priceText;

                var detailsLayout = new StackLayout
                {
                    Spacing = 5,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { nameLabel, descriptionLabel, priceLabel }
                };

                // The image asks for 82 while its frame is 80, so the rounded 20-unit corners clip
                // its edges.
                var productImage = new CachedImage
                {
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 82,
                    WidthRequest = 82,
                    Aspect = Aspect.Fill
                };
                productImage.SetBinding(CachedImage.SourceProperty, "CustProductImage");

                var imageFrame = new PancakeView
                {
                    BackgroundColor = Color.Transparent,
                    MinimumWidthRequest = 80,
                    MinimumHeightRequest = 80,
                    HeightRequest = 80,
                    WidthRequest = 80,
                    CornerRadius = new CornerRadius(20),
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(imageFrame, 0);
                Grid.SetRow(imageFrame, 0);
                // IsBusy is read from each row's own binding context, so the skeleton shows per
                // item rather than for the whole page.
                imageFrame.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                var loadingAnimation = new DefaultAnimationExtension { Source = AnimationTypes.Fade };
                // The markup extension is called directly, with no service provider, to get the
                // same fade animation that XAML would give.
                imageFrame.SetValue(Skeleton.AnimationProperty, ((IMarkupExtension<BaseAnimation>)loadingAnimation).ProvideValue(null));
                imageFrame.Content = productImage;

                var imageLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.End,
                    Children = { imageFrame }
                };

                var contentLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { detailsLayout, imageLayout }
                };

                var productRow = new ClickableStackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 30,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(20, 10)
                };
                // The command lives on the page's view model, not on the row item, so the binding
                // walks up to LstProductList's BindingContext. It depends on LstProductList
                // already being set when a cell is created.
                productRow.SetBinding(ClickableStackLayout.CommandProperty, new Binding("BindingContext.CmdProductSelected", source: LstProductList));
                // "." passes the row's own bound item as the command parameter, so the command
                // receives the tapped product.
                productRow.SetBinding(ClickableStackLayout.CommandParameterProperty, ".");
                productRow.Children.Add(contentLayout);

                return new ViewCell { View = productRow };
            });
        }
    }
}
