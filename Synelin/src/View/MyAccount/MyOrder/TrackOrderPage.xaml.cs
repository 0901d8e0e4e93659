/*
 * Builds an order-tracking page whose two item templates are assembled in code rather than in
 * XAML. LstStatus gets one status step per item, and LstItems gets one product card per ordered
 * item. On each appearance the page uses the view model it found in BindingContext on the first
 * appearance, calls TrackOrder on it, and raises the static IsPageShowing flag, which
 * OnDisappearing clears. The status templates colour their dot and text through converters found
 * by key, first in the page's resources and then in the application's.
 */
using FFImageLoading.Forms;
using Synelin.Base;
using Synelin.ViewModel;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Synelin.View.MyAccount.MyOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class TrackOrderPage : ContentPageBase<TrackOrderPageViewModel>

    {
        /// <summary>
        /// Filled from BindingContext on the first OnAppearing and reused after that, so a later
        /// change of BindingContext does not reach this field.
        /// </summary>
        TrackOrderPageViewModel viewModel;
        public TrackOrderPage()
        {
            // InitializeComponent must run first, because it creates the LstStatus and LstItems
            // elements that the next two lines configure.
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // The factory is called once per bound item, so each status entry gets its own view
            // tree. CreateOrderedItemTemplate does the same for ordered items through its lambda.
            BindableLayout.SetItemTemplate(LstStatus, new DataTemplate(LoadOrderStatusTemplate));
            BindableLayout.SetItemTemplate(LstItems, CreateOrderedItemTemplate());
        }
        public override void Dispose()
        {
        }

        protected override void OnAppearing()
        {
           
            base.OnAppearing();

            if (viewModel == null)
            {
                viewModel = BindingContext as TrackOrderPageViewModel;
            }
             // Runs on every appearance, not only the first, so the tracking request is sent again
             // each time the page comes back into view.
             viewModel.TrackOrder();
            // IsPageShowing is static, so every TrackOrderPage instance shares it. It stays true
            // from here until OnDisappearing resets it.
            TrackOrderPageViewModel.IsPageShowing = true;
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            TrackOrderPageViewModel.IsPageShowing = false;
        }

        /// <summary>
        /// Each ordered item becomes a white card holding its image, name, attribute text and a
        /// price line. The item must expose productImage, productName, CustAttributeDescription,
        /// productPrice and productQuantity for these bindings to show anything.
        /// </summary>
        DataTemplate CreateOrderedItemTemplate() => new DataTemplate(() =>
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
            // The shared loading placeholder is shown while the bound source loads and also when
            // it fails.
            productImage.SetBinding(CachedImage.SourceProperty, "productImage");

            var productNameLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center
            };
            productNameLabel.SetBinding(Label.TextProperty, "productName");
            // SetDynamicResource looks the style up by key and reapplies it if that resource entry
            // is replaced later.
            productNameLabel.SetDynamicResource(VisualElement.StyleProperty, "ProductOrderNameStyle");

            var attributeLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center
            };
            attributeLabel.SetBinding(Label.TextProperty, "CustAttributeDescription");
            attributeLabel.SetDynamicResource(VisualElement.StyleProperty, "LiveOrderDetailAttributeStyle");

            var currencySpan = new Span();
            // The currency text comes from a resource rather than from the item, so every card
            // shows the same code.
            currencySpan.SetDynamicResource(Span.TextProperty, "CurrencyCode");
            currencySpan.SetDynamicResource(Span.StyleProperty, "ProductOrderPriceStyle");

            var priceSpan = new Span();
            priceSpan.SetBinding(Span.TextProperty, "productPrice");
            priceSpan.SetDynamicResource(Span.StyleProperty, "ProductOrderPriceStyle");

            // The spans read currency, price, space, X, space, quantity, with no space after the
            // currency. For example, a CurrencyCode resource of "$", a price of 12.50 and a
            // quantity of 2 display as "$12.50 X 2".
            var timesSpan = new Span
            {
                Text = "X",
            };
            timesSpan.SetDynamicResource(Span.StyleProperty, "ProductOrderPriceStyle");
            timesSpan.SetDynamicResource(Span.TextColorProperty, "NumberOfProductsColor");

            var quantitySpan = new Span();
            quantitySpan.SetBinding(Span.TextProperty, "productQuantity");
            quantitySpan.SetDynamicResource(Span.StyleProperty, "ProductOrderPriceStyle");
            quantitySpan.SetDynamicResource(Span.TextColorProperty, "NumberOfProductsColor");

            // CornerRadius(20, 0, 0, 20) is top-left, top-right, bottom-left, bottom-right, so
            // only the top-left and bottom-right corners are rounded.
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
                                    // EndAndExpand pushes the price line to the bottom of the
                                    // horizontal row, 20 units below the image block set by the
                                    // row's margin.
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
            // The grid has one cell, so the card fills it. The grid's padding of 15 horizontal and
            // 10 vertical spaces the cards apart.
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

        /// <summary>
        /// Returns object so it matches the Func&lt;object&gt; that the DataTemplate constructor
        /// takes. Each call builds one timeline step.
        /// </summary>
        private object LoadOrderStatusTemplate() {
            // The columns are star, auto, star, so the dot sits in the middle column and two
            // equal-width lines flank it. Zero column spacing lets each line meet the dot with no
            // gap.
            var grid = new Grid { ColumnSpacing = 0d };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // Row 0 is fixed at 30 units for the line and dot. Rows 1 and 2 size themselves to the
            // date and the title.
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

            // A 15 by 15 box with a corner radius of 7 draws as a near-circle. The minimum sizes
            // keep it from shrinking below that.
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
            // The dot colour depends on the item's isUpdate value through the converter found for
            // this key.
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
            // Spanning all three columns centres the date under the whole step, not just under the
            // dot.
            Grid.SetColumnSpan(dateLabel, 3);
            dateLabel.SetBinding(Label.TextProperty, new Binding("CustDate"));
            // The date and the title use the same isUpdate converter, so both texts change colour
            // together.
            dateLabel.SetBinding(Label.TextColorProperty, new Binding("isUpdate", converter: FindConverter("BoolToOrderStatusDoneTextColorConverter")));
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
        /// Page resources are checked before application resources, so a page-level entry overrides
        /// an application-level entry with the same key. The method returns null when the key is in
        /// neither dictionary, or when the value found is not an IValueConverter.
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
