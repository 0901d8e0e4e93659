using System;
using FFImageLoading.Forms;
using Synelin.Base;
using Synelin.Controls;
using Synelin.Helpers;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Skeleton;
using Xamarin.Forms.Skeleton.Animations;
using Xamarin.Forms.Xaml;

namespace Synelin.View.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPageBase<SearchPageViewModel>
    {
        public SearchPage()
        {
            InitializeComponent();
            // The same instance serves as ViewModel and BindingContext so that XAML bindings and
            // code use one object.
            BindingContext = ViewModel = new SearchPageViewModel(this);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning false leaves back handling to the default behaviour.
            return false;
        }

        /// <summary>
        /// Each call to the factory builds a fresh row, so no views are shared between cells.
        /// </summary>
        private DataTemplate CreateProductItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var productLayout = new ClickableStackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 30,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(15, 10)
                };
                // The command is looked up on the list's BindingContext, not the row's, because
                // each row's BindingContext is the product item; the row itself goes along as the
                // parameter below.
                productLayout.SetBinding(ClickableStackLayout.CommandProperty, new Binding("BindingContext.CmdProductSelected", source: LstProductList));
                productLayout.SetBinding(ClickableStackLayout.CommandParameterProperty, new Binding("."));

                var rowLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                var textLayout = new StackLayout
                {
                    Spacing = 10,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, new Binding("itemName"));
                nameLabel.SetDynamicResource(VisualElement.StyleProperty, "SearchTitleTextStyle");
                textLayout.Children.Add(nameLabel);

                var descriptionLabel = new Label();
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("description"));
                descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "SearchSubtitleTextStyle");
                descriptionLabel.FontSize = 15;
                textLayout.Children.Add(descriptionLabel);

                var priceLabel = new Label();
                priceLabel.SetDynamicResource(VisualElement.StyleProperty, "SearchRatingTextStyle");
                priceLabel.SetDynamicResource(Label.TextColorProperty, "ThemeColor");
                var priceText = new FormattedString();
                var currencySpan = new Span();
                currencySpan.SetDynamicResource(Span.TextProperty, "CurrencyCode");
                priceText.Spans.Add(currencySpan);
                var priceSpan = new Span();
                // The currency code comes first in its own span, and the leading space in this
                // format separates it from the price, e.g. "USD" + " 12.50" shows "USD 12.50".
                priceSpan.SetBinding(Span.TextProperty, new Binding("price", stringFormat: " {0}"));
                priceText.Spans.Add(priceSpan);
                priceLabel.FormattedText = priceText;
                textLayout.Children.Add(priceLabel);

                rowLayout.Children.Add(textLayout);

                var imageLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.End
                };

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
                // IsBusy is read from each product item, so every row shows its own loading state.
                imageFrame.SetBinding(Skeleton.IsBusyProperty, new Binding("IsBusy"));
                // ProvideValue is called directly because the markup extension is used from code;
                // the null service provider is passed as is to get the Beat animation that pulses
                // the frame while IsBusy is true.
                BaseAnimation skeletonAnimation = new DefaultAnimationExtension { Source = AnimationTypes.Beat }.ProvideValue(null);
                imageFrame.SetValue(Skeleton.AnimationProperty, skeletonAnimation);

                // The image asks for 82 against the 80-unit frame, and the frame's 20 corner
                // radius rounds the picture; DownsampleToViewSize decodes it at view size, not
                // full size.
                var productImage = new CachedImage
                {
                    DownsampleToViewSize = true,
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 82,
                    WidthRequest = 82,
                    Aspect = Aspect.Fill
                };
                productImage.SetBinding(CachedImage.SourceProperty, new Binding("CustProductImage"));
                imageFrame.Content = productImage;

                imageLayout.Children.Add(imageFrame);
                rowLayout.Children.Add(imageLayout);
                productLayout.Children.Add(rowLayout);

                return new ViewCell { View = productLayout };
            });
        }
    }
}
