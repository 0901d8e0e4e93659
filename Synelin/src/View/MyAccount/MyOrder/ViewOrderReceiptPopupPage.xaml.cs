/*
 * Shows an order receipt as a bottom sheet popup whose whole view tree is built in code and bound
 * to the view model passed to the constructor. The sheet lists each ordered item through a per-row
 * template. Below the items come amount rows made by CreateAmountRow and CreateAmountLabel, then
 * the total and the payment method, all read under TrackOrderReceipt on the model. A background
 * tap, a downward swipe calling the model's Popup, and taps on the backdrop or sheet content
 * running CmdBack are the ways out. Fixed texts go through Translate once, while currency, colours
 * and styles follow dynamic resources.
 */
using System;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Synelin.Controls;
using Synelin.Helpers;
using Synelin.ViewModel;
using Xamarin.Forms.Extended;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Synelin.View.MyAccount.MyOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewOrderReceiptPopupPage : PopupPage
    {
        /// <summary>
        /// The receipt view model given to the constructor; it becomes the BindingContext and is
        /// what DownSwiped asks to close the popup.
        /// </summary>
        ViewOrderReceiptPopupPageViewModel model;
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewOrderReceiptPopupPage"/> class.
        /// </summary>

        public ViewOrderReceiptPopupPage(ViewOrderReceiptPopupPageViewModel receiptmodel)
        {
            model = receiptmodel;
            // Tapping outside the popup also closes it, without going through the view model.
            this.CloseWhenBackgroundIsClicked = true;
            this.InitializeComponent();
            // Assigned after the tree exists, so every path bound in InitializeComponent, such as
            // TrackOrderReceipt.amount or IsShowDeliveryDetail, resolves against this model; child
            // views inherit it, and the items layout gives each of its rows one ordered item
            // instead.
            this.BindingContext = model;
        }

        private void DownSwiped(object sender, SwipedEventArgs e)
        {
            // Other swipe directions are ignored, so only a downward swipe hands closing over to
            // the view model.
            if (e.Direction == SwipeDirection.Down)
            {
                model.Popup();
            }
        }

        /// <summary>
        /// Proportional bounds (0, 1, 1, 0.8) on the sheet container inside this layout give full
        /// width and 80% of the height, aligned to the bottom: in an 800-unit tall layout the sheet
        /// is 640 tall and starts at (800 - 640) × 1 = 160.
        /// </summary>
        AbsoluteLayout swipeContent;

        /// <summary>
        /// Builds the sheet in code: a half-transparent black backdrop bound to CmdBack, with a
        /// white sheet anchored to the bottom at 80% of the height. A downward swipe on the sheet
        /// area calls DownSwiped.
        /// </summary>
        private void InitializeComponent()
        {
            Animation = new ScaleAnimation
            {
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Bottom,
                ScaleIn = 1.2,
                ScaleOut = 0.8,
                DurationIn = 400,
                DurationOut = 300,
                EasingIn = Easing.Linear,
                EasingOut = Easing.Linear,
                HasBackgroundAnimation = true
            };

            var root = new ClickableStackLayout();
            root.SetBinding(ClickableStackLayout.CommandProperty, "CmdBack");
            root.Children.Add(new StackLayout { BackgroundColor = Color.Black, Opacity = 0.5 });

            swipeContent = new AbsoluteLayout
            {
                StyleId = "swipeContent",
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(swipeContent, 0);
            Grid.SetColumn(swipeContent, 0);

            var sheetContainer = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            AbsoluteLayout.SetLayoutFlags(sheetContainer, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(sheetContainer, new Rectangle(0, 1, 1, 0.8));

            var swipeArea = new StackLayout { VerticalOptions = LayoutOptions.EndAndExpand };
            var downSwipe = new SwipeGestureRecognizer { Direction = SwipeDirection.Down };
            downSwipe.Swiped += DownSwiped;
            swipeArea.GestureRecognizers.Add(downSwipe);

            var sheet = new PancakeView
            {
                Padding = new Thickness(20),
                BackgroundColor = Color.White,
                Opacity = 1,
                Margin = new Thickness(5, 0, 5, 0),
                VerticalOptions = LayoutOptions.StartAndExpand,
                CornerRadius = new CornerRadius(15, 15, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var sheetContent = new ClickableStackLayout { Padding = new Thickness(15, 0) };
            sheetContent.SetBinding(ClickableStackLayout.CommandProperty, "CmdBack");

            var indicator = new BoxView
            {
                CornerRadius = new CornerRadius(5),
                HeightRequest = 3,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 80,
                Margin = new Thickness(0)
            };
            indicator.SetDynamicResource(VisualElement.BackgroundColorProperty, "IndicatorColor");
            sheetContent.Children.Add(indicator);

            var helpBadge = new PancakeView
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(10, 5),
                Opacity = 1,
                CornerRadius = new CornerRadius(3)
            };
            helpBadge.SetDynamicResource(VisualElement.BackgroundColorProperty, "ThemeColor");

            var helpButton = new ClickableStackLayout
            {
                Spacing = 5,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            helpButton.SetBinding(ClickableStackLayout.CommandProperty, "CmdHelp");

            var helpLabel = new Label
            {
                Text = "Help",
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            helpLabel.SetDynamicResource(VisualElement.StyleProperty, "TrackOrderOrderAttributes");
            helpButton.Children.Add(helpLabel);
            helpButton.Children.Add(new Image { Source = "icQueWhite", HeightRequest = 10, WidthRequest = 10 });
            helpBadge.Content = helpButton;
            sheetContent.Children.Add(helpBadge);

            var itemsSection = new StackLayout { Spacing = 15 };
            var orderedItemsLayout = new StackLayout();
            orderedItemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "TrackOrderReceipt.orderedItems");

            BindableLayout.SetItemTemplate(orderedItemsLayout, CreateOrderItemTemplate());
            itemsSection.Children.Add(orderedItemsLayout);

            var itemsSeparator = new BoxView { HeightRequest = 1 };
            itemsSeparator.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeperatorColor");
            itemsSection.Children.Add(itemsSeparator);
            sheetContent.Children.Add(itemsSection);

            var totalsSection = new StackLayout { Spacing = 15, Margin = new Thickness(0, 15, 0, 0) };
            totalsSection.Children.Add(CreateAmountRow("Sub_total", "TrackOrderReceipt.subAmount", "IntroTitleColor"));

            var deliveryRow = CreateAmountRow("Delivery_Fee", "TrackOrderReceipt.deliveryCharges", "IntroTitleColor");
            deliveryRow.SetBinding(VisualElement.IsVisibleProperty, "IsShowDeliveryDetail");
            totalsSection.Children.Add(deliveryRow);

            var tipRow = CreateAmountRow("Tips", "TrackOrderReceipt.tip", "IntroTitleColor");
            tipRow.SetBinding(VisualElement.IsVisibleProperty, "IsShowDeliveryDetail");
            totalsSection.Children.Add(tipRow);

            totalsSection.Children.Add(CreateAmountRow("NB.APP.CartPage.ServiceFee", "TrackOrderReceipt.serviceChargeAmount", "IntroTitleColor"));
            totalsSection.Children.Add(CreateAmountRow("Discount", "TrackOrderReceipt.discountAmount", "CancelButtonColor"));

            var totalsSeparator = new BoxView { HeightRequest = 1, Margin = new Thickness(0, 15, 0, 10) };
            totalsSeparator.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeperatorColor");
            totalsSection.Children.Add(totalsSeparator);
            sheetContent.Children.Add(totalsSection);

            var totalRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 0, 0, 15)
            };
            var totalLabel = new Label { Text = Translate("Total"), HorizontalOptions = LayoutOptions.Start };
            totalLabel.SetDynamicResource(VisualElement.StyleProperty, "MenuTitileStyle");
            totalRow.Children.Add(totalLabel);

            var taxLabel = new Label { Text = Translate("GST"), HorizontalOptions = LayoutOptions.StartAndExpand };
            taxLabel.SetDynamicResource(VisualElement.StyleProperty, "MenuTitileStyle");
            taxLabel.SetDynamicResource(Label.TextColorProperty, "IndicatorColor");
            totalRow.Children.Add(taxLabel);

            totalRow.Children.Add(CreateAmountLabel("TrackOrderReceipt.amount", "IntroTitleColor"));
            sheetContent.Children.Add(totalRow);

            var paymentRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            var paymentTitle = new Label
            {
                Text = Translate("NB.APP.OrderDetailScreen.PaymentMethod"),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            paymentTitle.SetDynamicResource(VisualElement.StyleProperty, "MenuTitileStyle");
            paymentRow.Children.Add(paymentTitle);

            var paymentMethod = new Label { HorizontalOptions = LayoutOptions.EndAndExpand };
            paymentMethod.SetBinding(Label.TextProperty, "TrackOrderReceipt.paymentMethod");
            paymentMethod.SetDynamicResource(VisualElement.StyleProperty, "MenuTitileStyle");
            paymentRow.Children.Add(paymentMethod);
            sheetContent.Children.Add(paymentRow);

            sheet.Content = sheetContent;
            swipeArea.Children.Add(sheet);
            sheetContainer.Children.Add(swipeArea);
            swipeContent.Children.Add(sheetContainer);
            root.Children.Add(swipeContent);
            Content = root;
        }

        /// <summary>
        /// Makes one horizontal amount line: the translated title expands from the left and
        /// CreateAmountLabel sits at the right. The caller can still set more on the returned row,
        /// as the delivery and tip rows do with their IsVisible binding.
        /// </summary>
        private static StackLayout CreateAmountRow(string titleKey, string amountPath, string amountColorKey)
        {
            var row = new StackLayout { Orientation = StackOrientation.Horizontal };

            var title = new Label { Text = Translate(titleKey), HorizontalOptions = LayoutOptions.StartAndExpand };
            title.SetDynamicResource(VisualElement.StyleProperty, "MenuTitileStyle");
            row.Children.Add(title);

            row.Children.Add(CreateAmountLabel(amountPath, amountColorKey));
            return row;
        }

        /// <summary>
        /// Renders "&lt;CurrencyCode&gt; &lt;amount&gt;"; the currency comes from a dynamic
        /// resource, so a theme change updates it without rebinding.
        /// </summary>
        private static Label CreateAmountLabel(string amountPath, string colorKey)
        {
            var label = new Label { HorizontalOptions = LayoutOptions.EndAndExpand };
            label.SetDynamicResource(VisualElement.StyleProperty, "MenuTitileStyle");
            // The colour key is chosen per row: the discount line passes CancelButtonColor, the
            // other amounts IntroTitleColor.
            label.SetDynamicResource(Label.TextColorProperty, colorKey);

            var currency = new Span();
            currency.SetDynamicResource(Span.TextProperty, "CurrencyCode");
            var amount = new Span();
            // The path is relative to the inherited BindingContext, here the page's view model, so
            // callers pass full paths like TrackOrderReceipt.subAmount.
            amount.SetBinding(Span.TextProperty, amountPath);

            var formatted = new FormattedString();
            formatted.Spans.Add(currency);
            formatted.Spans.Add(new Span { Text = " " });
            formatted.Spans.Add(amount);
            label.FormattedText = formatted;
            return label;
        }

        /// <summary>
        /// Every fixed caption of the sheet, including the total, GST and payment-method titles,
        /// goes through here; the cast means the extension has to return a string.
        /// </summary>
        private static string Translate(string key)
        {
            // Calls the markup extension directly with a null service provider, so it must not
            // depend on one. The text is set once at build time and does not follow a later
            // language change.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        /// <summary>
        /// Supplies the layout of each ordered item: a quantity column, the item's name over its
        /// attribute description, and its line total with currency. BindableLayout applies it to
        /// TrackOrderReceipt.orderedItems, so each row binds to one item.
        /// </summary>
        private static DataTemplate CreateOrderItemTemplate()
        {
            // The factory runs once per realized row, so every row gets its own views and spans;
            // shared instances would end up attached to several rows at once.
            return new DataTemplate(() =>
            {
                var row = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 15d
                };

                var quantitySpan = new Span();
                // Binding paths are case-sensitive strings matched against the item's property
                // names; a mismatch leaves the span empty without raising an error.
                quantitySpan.SetBinding(Span.TextProperty, "productQuantity");
                var quantityText = new FormattedString();
                quantityText.Spans.Add(quantitySpan);
                quantityText.Spans.Add(new Span { Text = " " });
                // The three spans read as quantity, space and X, e.g. a productQuantity of 2 shows
                // "2 X".
                quantityText.Spans.Add(new Span { Text = "X" });

                // Fixed widths on the quantity and total labels keep the columns aligned across
                // rows whatever the digit count, e.g. "2 X" and "12 X" take the same 50 units.
                var quantityLabel = new Label
                {
                    MinimumWidthRequest = 50d,
                    WidthRequest = 50d,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                quantityLabel.SetDynamicResource(VisualElement.StyleProperty, "OrderTotalValueStyle");
                quantityLabel.FormattedText = quantityText;
                row.Children.Add(quantityLabel);

                // Name and attribute description stack vertically in the middle column, between
                // the fixed 50-unit quantity label and the 100-unit total label.
                var detailsLayout = new StackLayout();

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, "productName");
                nameLabel.SetDynamicResource(VisualElement.StyleProperty, "MenuTitileStyle");
                nameLabel.VerticalTextAlignment = TextAlignment.Center;
                detailsLayout.Children.Add(nameLabel);

                var attributeLabel = new Label();
                attributeLabel.SetBinding(Label.TextProperty, "CustAttributeDescription");
                attributeLabel.SetDynamicResource(VisualElement.StyleProperty, "SubProductPopupStyle");
                detailsLayout.Children.Add(attributeLabel);

                row.Children.Add(detailsLayout);

                var totalLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    MinimumWidthRequest = 100d,
                    WidthRequest = 100d
                };
                totalLabel.SetDynamicResource(VisualElement.StyleProperty, "MenuTitileStyle");
                // EndAndExpand takes the spare row width, pushing the total to the right edge.
                totalLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                totalLabel.VerticalOptions = LayoutOptions.CenterAndExpand;

                var currencySpan = new Span();
                // The currency code comes from a dynamic resource rather than the item, so all
                // rows show the same code and follow it if the resource is replaced at run time.
                currencySpan.SetDynamicResource(Span.TextProperty, "CurrencyCode");
                var priceSpan = new Span();
                priceSpan.SetBinding(Span.TextProperty, "productTotalPrice");
                var totalText = new FormattedString();
                totalText.Spans.Add(currencySpan);
                totalText.Spans.Add(new Span { Text = " " });
                totalText.Spans.Add(priceSpan);

                totalLabel.FormattedText = totalText;
                row.Children.Add(totalLabel);

                return row;
            });
        }
    }
}
