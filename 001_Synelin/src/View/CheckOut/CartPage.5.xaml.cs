using System;
using FFImageLoading.Forms;
using Synelin.Base;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Skeleton;
using Xamarin.Forms.Skeleton.Animations;
using Xamarin.Forms.Xaml;

namespace Synelin.View.CheckOut
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartPage : ContentPageBase<ViewModel.CartPageViewModel>
    {
        private sealed partial class CartItemTemplate
        {
            internal object LoadDataTemplate()
            {
                // The same file is used as both loading and error placeholder, so a failed load
                // looks like one still loading.
                var productImage = new CachedImage
                {
                    DownsampleToViewSize = true,
                    ErrorPlaceholder = ImageSource.FromFile("ic_loading_image"),
                    LoadingPlaceholder = ImageSource.FromFile("ic_loading_image"),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 100,
                    WidthRequest = 100
                };
                // The image URL is bound per cart item; downsampling to the 100 by 100 view size
                // keeps decoded images small in a long list.
                productImage.SetBinding(CachedImage.SourceProperty, "productImageURL");

                var imageHolder = new StackLayout
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(15),
                    Children = { productImage }
                };
                Grid.SetRow(imageHolder, 0);
                Grid.SetColumn(imageHolder, 0);

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, "productName");
                nameLabel.SetDynamicResource(VisualElement.StyleProperty, "SearchTitleTextStyle");

                var attributeLabel = new Label();
                attributeLabel.SetBinding(Label.TextProperty, "ConvertedProductAttribute");
                attributeLabel.SetDynamicResource(VisualElement.StyleProperty, "SearchSubtitleTextStyle");

                // The currency code comes from a resource rather than the item, so it changes with
                // the app's resources while the price span follows the bound item.
                var currencySpan = new Span();
                currencySpan.SetDynamicResource(Span.TextProperty, "CurrencyCode");
                var priceSpan = new Span();
                priceSpan.SetBinding(Span.TextProperty, "productPrice");

                var priceLabel = new Label
                {
                    VerticalOptions = LayoutOptions.End,
                    FormattedText = new FormattedString { Spans = { currencySpan, priceSpan } }
                };
                priceLabel.SetDynamicResource(VisualElement.StyleProperty, "MenuTitileStyle");

                var timesLabel = new Label
                {
                    Text = "X",
                    FontSize = 10,
                    VerticalOptions = LayoutOptions.End
                };
                timesLabel.SetDynamicResource(VisualElement.StyleProperty, "IntroDetail");

                var quantityLabel = new Label { VerticalOptions = LayoutOptions.End };
                quantityLabel.SetBinding(Label.TextProperty, "quantity");
                quantityLabel.SetDynamicResource(VisualElement.StyleProperty, "IntroDetail");

                var priceRow = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Children = { priceLabel, timesLabel, quantityLabel }
                };
                priceRow.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                priceRow.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

                var bottomRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0, 15, 10, 15),
                    Spacing = 0
                };
                bottomRow.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                bottomRow.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

                var detailsStack = new StackLayout
                {
                    Padding = new Thickness(15, 10, 0, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Children = { nameLabel, attributeLabel, priceRow, bottomRow }
                };

                // Only one corner is rounded so this inner card lines up with the outer card,
                // whose rounding is on the opposite side.
                var detailsCard = new PancakeView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White,
                    CornerRadius = new CornerRadius(0, 0, 15, 0),
                    Padding = new Thickness(0),
                    Content = detailsStack
                };
                Grid.SetRow(detailsCard, 0);
                Grid.SetColumn(detailsCard, 1);

                // The image column sizes to its content (100 plus 15 padding on each side, about
                // 130 wide) and the details take the remaining width.
                var contentGrid = new Grid
                {
                    Padding = new Thickness(0),
                    ColumnSpacing = 2,
                    RowSpacing = 0,
                    VerticalOptions = LayoutOptions.Center,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    Children = { imageHolder, detailsCard }
                };

                var card = new PancakeView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    BackgroundColor = Color.White,
                    CornerRadius = new CornerRadius(35, 0, 0, 35),
                    Padding = new Thickness(0),
                    Shadow = new DropShadow
                    {
                        Color = Color.FromHex("#A8B3B9"),
                        Offset = new Point(0, 0)
                    },
                    Content = contentGrid
                };
                Grid.SetRow(card, 0);
                Grid.SetColumn(card, 0);
                card.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                card.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

                var cardGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(15),
                    Children = { card }
                };
                Grid.SetRow(cardGrid, 0);
                Grid.SetColumn(cardGrid, 0);
                // Marks this grid as the skeleton parent, so the IsBusy bindings on the card, rows
                // and buttons below show placeholder shimmer together while the item's IsBusy is
                // true.
                cardGrid.SetValue(Skeleton.IsParentProperty, true);
                cardGrid.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                // The fade animation is obtained through the markup extension so the code matches
                // what the XAML attribute would produce; ProvideValue is given no service provider
                // here.
                var animation = ((IMarkupExtension<BaseAnimation>)new DefaultAnimationExtension { Source = AnimationTypes.Fade }).ProvideValue(null);
                cardGrid.SetValue(Skeleton.AnimationProperty, animation);

                // The corner radius rounds only the outer corner on each button, so the pair reads
                // as one joined control with 1 unit of spacing between them.
                var decreaseButton = CreateQuantityButton(
                    "icSubtract",
                    new CornerRadius(10, 0, 0, 0),
                    new Thickness(0, 10, 0, 35),
                    new Thickness(15, 20),
                    "BindingContext.CMDRemoveQuantity");

                // The 16.5 vertical padding, against 20 on the decrease button, keeps the two
                // buttons the same height when their icons differ in size.
                var increaseButton = CreateQuantityButton(
                    "icPlus",
                    new CornerRadius(0, 0, 0, 10),
                    new Thickness(0, 10, 10, 35),
                    new Thickness(15, 16.5),
                    "BindingContext.CMDAddQuantity");

                // The negative bottom margin pulls the buttons 30 units down over the card's
                // bottom edge; together with the 35 bottom margin on each button they sit
                // overlapping the card corner rather than below it.
                var quantityButtons = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.End,
                    Spacing = 1,
                    Margin = new Thickness(0, 0, 0, -30),
                    Children = { decreaseButton, increaseButton }
                };

                // Both children share the single cell of this outer grid, so the quantity buttons
                // are drawn on top of the card grid, which comes first.
                return new Grid
                {
                    Children = { cardGrid, quantityButtons }
                };
            }

            /// <summary>
            /// Builds one themed quantity button; the decrease and increase buttons differ only in
            /// icon, corner rounding, margin, padding and the command path they bind to.
            /// </summary>
            private PancakeView CreateQuantityButton(string iconName, CornerRadius cornerRadius, Thickness margin, Thickness padding, string commandPath)
            {
                var button = new PancakeView
                {
                    CornerRadius = cornerRadius,
                    HorizontalOptions = LayoutOptions.End,
                    Margin = margin,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Padding = padding,
                    Shadow = new DropShadow
                    {
                        Color = Color.Gray,
                        Offset = new Point(0, 0.1),
                        Opacity = 0.3f
                    },
                    Content = new Image
                    {
                        Source = ImageSource.FromFile(iconName),
                        WidthRequest = 9,
                        Aspect = Aspect.AspectFit,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand
                    }
                };
                button.SetDynamicResource(VisualElement.BackgroundColorProperty, "ThemeColor");
                button.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                button.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

                var tapGesture = new TapGestureRecognizer();
                // The command lives on the page's view model, not on the cart item, so the binding
                // source is the named list element and the path goes through its BindingContext;
                // the item itself is sent as the parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: FindPageElement("LstProductList")));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                button.GestureRecognizers.Add(tapGesture);

                return button;
            }

            /// <summary>
            /// Walks the stored parent chain and returns the first element whose name scope holds
            /// the given name, or null when none does; a null source leaves the tap command binding
            /// without a command, so the button does nothing.
            /// </summary>
            private object FindPageElement(string name)
            {
                foreach (object parent in parentValues)
                {
                    if (parent is Element element)
                    {
                        object found = element.FindByName<object>(name);
                        if (found != null)
                            return found;
                    }
                }
                return null;
            }
        }
    }
}
