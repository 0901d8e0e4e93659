using Synelin.Base;
using Synelin.Service.Analytics;
using Synelin.Service.Data;
using Synelin.Service.Form;
using Synelin.Service.UI;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace Synelin.View.CheckOut {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class PaymentPage : ContentPageBase<PaymentPageViewModel> {
        public PaymentPage() {
            InitializeComponent();
            // The template is a factory, so each item gets its own card built by
            // CreateCardTemplate.
            BindableLayout.SetItemTemplate(LstCard, new DataTemplate(CreateCardTemplate));
        }

        /// <summary>
        /// Page resources win over application ones; if neither has the key, the application
        /// indexer is used and may throw.
        /// </summary>
        private object FindResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current?.Resources[key];
        }

        private object CreateCardTemplate() {
            var image = new Image {
                Aspect = Aspect.AspectFit,
                HeightRequest = 50d
            };
            image.SetBinding(Image.SourceProperty, "ImageUrl");

            var title = new Label {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            title.SetBinding(Label.TextProperty, "Title");
            title.SetDynamicResource(StyleProperty, "RestaurantOverviewTitleStyle");
            title.SetDynamicResource(Label.TextColorProperty, "DarkTextColor");

            var content = new StackLayout {
                Spacing = 25d
            };
            content.Children.Add(image);
            content.Children.Add(title);

            var border = new Border {
                Thickness = 1
            };
            // The border color follows the item's IsSelected through the converter, so only the
            // selected card shows the marked border.
            border.SetBinding(Border.ColorProperty,
                new Binding("IsSelected", converter: (IValueConverter)FindResource("BoolToSelectedTabBorderColor")));

            var card = new PancakeView {
                CornerRadius = 5,
                Padding = new Thickness(25d),
                Border = border,
                Shadow = new DropShadow {
                    Color = Color.Black,
                    Offset = new Point(0, 0)
                },
                Content = content
            };
            card.SetBinding(BackgroundColorProperty, "BGColor");

            var tap = new TapGestureRecognizer();
            // The command lives on the page's view model, not on the item, so the binding reaches
            // it through LstCard's BindingContext while the item data stays the card's own
            // context.
            tap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.CmdPositionChanged", source: LstCard));
            // "." passes the whole bound item, so the command learns which option was tapped.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            card.GestureRecognizers.Add(tap);

            var root = new StackLayout {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(15d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            root.Children.Add(card);
            return root;
        }
    }
}
