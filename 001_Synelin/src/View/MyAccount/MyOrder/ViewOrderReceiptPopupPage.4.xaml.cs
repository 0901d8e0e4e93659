using System;
using Rg.Plugins.Popup.Pages;
using Synelin.FlashAlert;
using Synelin.Resources;
using Synelin.ViewModel;
using Synelin.ViewModel.MyAccount.MyOrder;
using Xamarin.Forms;
using Xamarin.Forms.Extended;
using Xamarin.Forms.Xaml;

namespace Synelin.View.MyAccount.MyOrder
{
    public partial class ViewOrderReceiptPopupPage : PopupPage
    {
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
