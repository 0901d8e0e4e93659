#pragma warning disable 1591

using Xamarin.Forms;

namespace Synelin.View.MyAccount.MyOrder {
    
    
    /// <summary>
    /// TrackOrderPage
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("View/MyAccount/MyOrder/TrackOrderPage.xaml")]
    public partial class TrackOrderPage : global::Synelin.Base.ContentPageBase<Synelin.ViewModel.TrackOrderPageViewModel> {
        
        /// <summary>
        /// Builds the view for one timeline entry: a dot between two lines on row 0, then the time
        /// and the title, each centred across all three columns. Returned as an object so it can
        /// serve as a template factory; a new tree is built on every call.
        /// </summary>
        private object LoadOrderStatusTemplate() {
            var grid = new Grid { ColumnSpacing = 0d };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // The Auto middle column sizes to the 15-unit dot, and the two star columns split the
            // remaining width equally, so the dot stays centred and the lines fill to both edges.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // The fixed 30-unit row gives the dot and the lines a shared vertical centre.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var leftLine = new BoxView {
                HeightRequest = 1d,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(leftLine, 0);
            Grid.SetColumn(leftLine, 0);
            leftLine.SetDynamicResource(VisualElement.BackgroundColorProperty, "ThemeColor");
            grid.Children.Add(leftLine);

            var statusDot = new BoxView {
                MinimumHeightRequest = 15d,
                MinimumWidthRequest = 15d,
                HeightRequest = 15d,
                WidthRequest = 15d,
                CornerRadius = new CornerRadius(7),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(statusDot, 0);
            Grid.SetColumn(statusDot, 1);
            // Dot colour follows the step's isUpdate flag through the converter; if the key is not
            // found, the converter is null and the raw bool is bound.
            statusDot.SetBinding(BoxView.ColorProperty, new Binding("isUpdate", converter: FindConverter("BoolToOrderStatusDoneConverter")));
            grid.Children.Add(statusDot);

            var rightLine = new BoxView {
                HeightRequest = 1d,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(rightLine, 0);
            Grid.SetColumn(rightLine, 2);
            rightLine.SetDynamicResource(VisualElement.BackgroundColorProperty, "ThemeColor");
            grid.Children.Add(rightLine);

            var dateLabel = new Label {
                FontSize = 9d,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(dateLabel, 1);
            Grid.SetColumn(dateLabel, 0);
            Grid.SetColumnSpan(dateLabel, 3);
            dateLabel.SetBinding(Label.TextProperty, new Binding("CustDate"));
            // The date and the title use the same converter key, so both change colour together
            // once the step is reached.
            dateLabel.SetBinding(Label.TextColorProperty, new Binding("isUpdate", converter: FindConverter("BoolToOrderStatusDoneTextColorConverter")));
            // The style is applied after FontSize is set; a style value does not replace a locally
            // set property.
            dateLabel.SetDynamicResource(VisualElement.StyleProperty, "FoodStatusTimeStyle");
            grid.Children.Add(dateLabel);

            var titleLabel = new Label {
                FontSize = 10d,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap
            };
            Grid.SetRow(titleLabel, 2);
            Grid.SetColumn(titleLabel, 0);
            Grid.SetColumnSpan(titleLabel, 3);
            titleLabel.SetBinding(Label.TextProperty, new Binding("statusTitle"));
            titleLabel.SetBinding(Label.TextColorProperty, new Binding("isUpdate", converter: FindConverter("BoolToOrderStatusDoneTextColorConverter")));
            titleLabel.SetDynamicResource(VisualElement.StyleProperty, "FoodStatus");
            grid.Children.Add(titleLabel);

            var card = new global::Xamarin.Forms.PancakeView.PancakeView {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = grid
            };

            var root = new StackLayout();
            root.Children.Add(card);
            return root;
        }

        /// <summary>
        /// Looks in page resources first and then in application resources, so a page-level key
        /// takes priority over an application-level one. Returns null if the key is missing or the
        /// value is not a converter.
        /// </summary>
        private IValueConverter FindConverter(string key) {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }
    }
}
#pragma warning restore 1591
