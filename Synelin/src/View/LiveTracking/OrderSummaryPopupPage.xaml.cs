/*
 * Shows an order summary in a popup page, listing each ordered item in the OrderedItems layout.
 * The constructor keeps the supplied view model, loads the XAML, attaches a code-built item
 * template and then binds the page to the model. Each item row has a left column with the product
 * name, price detail and attribute text, and a fixed-width amount column on the right.
 */
using System;
using Rg.Plugins.Popup.Services;
using Synelin.ViewModel.LiveTracking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.LiveTracking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderSummaryPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        OrderSummaryPopupPageViewModel model;

        public OrderSummaryPopupPage(OrderSummaryPopupPageViewModel popupmodel)
        {
            try
            {
                model = popupmodel;
                InitializeComponent();
                // OrderedItems only exists once InitializeComponent has run, so the template has
                // to be attached after that call.
                BindableLayout.SetItemTemplate(OrderedItems, new DataTemplate(CreateOrderItemView));
                BindingContext = model;
            }
            catch (Exception ex)
            {
               
            }

        }

        /// <summary>
        /// The DataTemplate calls this once for each item, and the bindings inside resolve against
        /// that item rather than the page model.
        /// </summary>
        private Xamarin.Forms.View CreateOrderItemView()
        {
            var itemLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            var detailLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };

            var nameLabel = new Label();
            nameLabel.SetDynamicResource(VisualElement.StyleProperty, "LiveOrderDetailStyle");
            var nameText = new FormattedString();
            var nameSpan = new Span();
            // The name and the price detail are consecutive spans in one label, so they flow and
            // wrap as a single run of text.
            nameSpan.SetBinding(Span.TextProperty, "productName");
            nameText.Spans.Add(nameSpan);
            var priceDetailSpan = new Span();
            priceDetailSpan.SetBinding(Span.TextProperty, "GetProductPriceDetail");
            nameText.Spans.Add(priceDetailSpan);
            nameLabel.FormattedText = nameText;
            detailLayout.Children.Add(nameLabel);

            var attributeLabel = new Label();
            attributeLabel.SetBinding(Label.TextProperty, "CustAttributeDescription");
            attributeLabel.SetDynamicResource(VisualElement.StyleProperty, "LiveOrderDetailAttributeStyle");
            detailLayout.Children.Add(attributeLabel);

            itemLayout.Children.Add(detailLayout);

            // The fixed 100-unit width lines amounts up across rows, and EndAndExpand pushes the
            // column to the right edge.
            var amountLabel = new Label
            {
                MinimumWidthRequest = 100d,
                WidthRequest = 100d,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            amountLabel.SetDynamicResource(VisualElement.StyleProperty, "LiveAmountStyle");
            var amountText = new FormattedString();
            var currencySpan = new Span();
            // The currency text comes from a resource, not from the item, so every row shows the
            // same value.
            currencySpan.SetDynamicResource(Span.TextProperty, "CurrencyCode");
            amountText.Spans.Add(currencySpan);
            amountText.Spans.Add(new Span { Text = "" });
            var totalSpan = new Span();
            totalSpan.SetBinding(Span.TextProperty, "productTotalPrice");
            amountText.Spans.Add(totalSpan);
            amountLabel.FormattedText = amountText;
            itemLayout.Children.Add(amountLabel);

            return itemLayout;
        }
    }
}
