/*
 * Shows a search screen with two modes, restaurants and items, each with its own result list,
 * built entirely in code. The constructor resolves a view model from Splat's locator and
 * subscribes to its OnSendToXamlEvent to toggle the side menu on the CustomTabbarPage it was
 * given. OnAppearing later swaps that reference for the page's BindingContext. Data loads through
 * GetTopRatedRestaurantsAPI and GetProductAPI, called from OnAppearing, Refresh and the search box
 * losing focus, each with its own conditions. Typing in the box flips IsIconChanged, which picks
 * the clear icon's image through a converter.
 */
using System;
using FFImageLoading.Forms;
using Splat;
using Synelin.Base;
using Synelin.Controls;
using Synelin.Helpers;
using Synelin.View.Home;
using Synelin.ViewModel;
using Xamarin.Forms.Extended;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Skeleton.Animations;
using Xamarin.Forms.Skeleton;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Synelin.View.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPageBase<SearchPageViewModel>
    {
        /// <summary>
        /// Static, so it is shared by every SearchPage. Setting it makes the next Refresh reload
        /// both lists, whatever is selected or already loaded.
        /// </summary>
        public static bool IsRefreshData = false;
        /// <summary>
        /// Set three ways: from the locator in the constructor, from BindingContext in OnAppearing,
        /// and from BindingContext in SearchText_TextChanged when still null; whichever instance it
        /// holds is the one the handlers and ConvertToView use.
        /// </summary>
        private SearchPageViewModel viewModel;
        public ContentView MyView;
        /// <summary>
        /// Held only to open or close the side menu when the view model raises its event.
        /// </summary>
        CustomTabbarPage customTabbarPage;
        /// <summary>
        /// Root view of the page; it is also set as Content and handed out by ConvertToView.
        /// </summary>
        ContentView MainView;
        CustomFrame searchView;
        /// <summary>
        /// Its Text is bound to IsTxtSearch, and SearchText_TextChanged reads it back to pick the
        /// icon state.
        /// </summary>
        CustomEntry SearchText;
        /// <summary>
        /// CollProduct shows LstRatedRestaurants and LstProductList shows LstProducts; both are
        /// also binding sources inside the row templates, so each row's command resolves on the
        /// list's BindingContext.
        /// </summary>
        ListView CollProduct, LstProductList;
        public SearchPage(CustomTabbarPage customTabbarPage)
        {
            // The tree is built before viewModel is set; nothing in the build reads the field, and
            // the bindings wait for a BindingContext to arrive.
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // The view model must be registered with Splat's locator; if GetService returns null,
            // the subscription on the next line throws a NullReferenceException.
            viewModel = Locator.Current.GetService<SearchPageViewModel>();
            viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent;
            this.customTabbarPage = customTabbarPage;
        }
        private void ViewModel_OnSendToXamlEvent(int value)
        {
            // Toggles the side menu from its current state. The event's value is not read.
            if (CustomTabbarPage.IsSideMenuOpen)
                customTabbarPage.CloseAnimation();
            else
                customTabbarPage.OpenAnimation();
        }
        public override void Dispose()
        {
        }
        /// <summary>
        /// Forces a layout pass, binds MainView to the current viewModel field and returns it, so a
        /// caller can show this page's content inside another container with its bindings resolving
        /// against that instance.
        /// </summary>
        public ContentView ConvertToView()
        {
            MainView.ForceLayout();
            MainView.BindingContext = viewModel;
            return MainView;
        }
        public void BindingViewModel(bool RemovedBinding = false)
        {
        }
        /// <summary>
        /// Example: with IsMerchantSelected true, IsItemSelected false, IsRestaurentAvailable false
        /// and IsRefreshData false, only GetTopRatedRestaurantsAPI runs; with IsRefreshData true
        /// both APIs run whatever the other flags say.
        /// </summary>
        public void Refresh()
        {
            // Without a forced reload, merchants load only when the merchant option is selected
            // and none are available yet.
            if ((!viewModel.IsRestaurentAvailable && viewModel.IsMerchantSelected) || IsRefreshData)
            {
                viewModel.GetTopRatedRestaurantsAPI();
            }
            if ((!viewModel.IsProductAvailable && viewModel.IsItemSelected) || IsRefreshData)
            {
                viewModel.GetProductAPI();
            }
            // Cleared after one Refresh, so a forced reload runs only once per request.
            IsRefreshData = false;
        }
        /// <summary>
        /// Unlike Refresh, this ignores the availability flags and reloads for each selected mode
        /// every time the box loses focus; if both selection flags are true, both APIs run.
        /// </summary>
        void CustomEntry_Unfocused(object sender, FocusEventArgs e)
        {
            if (viewModel.IsMerchantSelected)
                viewModel.GetTopRatedRestaurantsAPI();
            if (viewModel.IsItemSelected)
                viewModel.GetProductAPI();
        }


        /// <summary>
        /// The null check covers a text change arriving while viewModel is unset, by taking the
        /// view model from BindingContext instead.
        /// </summary>
        public void SearchText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (viewModel == null)
            {
                viewModel = this.BindingContext as SearchPageViewModel;
            }
            // Only an exact empty string clears the icon flag. Whitespace, or null text, sets it.
            if (SearchText.Text == "")
            {
                viewModel.IsIconChanged = false;
            }
            else
            {
                viewModel.IsIconChanged = true;
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
			// Replaces the instance resolved in the constructor with the page's BindingContext.
			viewModel = BindingContext as SearchPageViewModel;
            // The availability check reads the base class's ViewModel property while the call goes
            // through the viewModel field just assigned. Only restaurants load here; products wait
            // for Refresh or for the search box to lose focus.
            if (!ViewModel.IsRestaurentAvailable)
            {
                viewModel.GetTopRatedRestaurantsAPI();
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Builds the page in code; both result lists stay in the layout, and only the one whose
        /// selection flag is true is visible.
        /// </summary>
        private void InitializeComponent()
        {
            var searchTypeBackground = (IValueConverter)Application.Current.Resources["BoolToSearchTypeBGColor"];
            var searchTypeText = (IValueConverter)Application.Current.Resources["BoolToSearchTypeTextColor"];
            var searchIconConverter = (IValueConverter)Application.Current.Resources["IsSearchIconConverter"];

            // Navigation bar
            var navigationBar = new CustomNavigationBar
            {
                IsShowTitle = true,
                Title = Translate("SearchTitle"),
                Padding = new Thickness(0, 15),
                IsShowBackButton = true
            };
            navigationBar.SetValue(CustomNavigationBar.LeftButtonStyleProperty, CustomNavigationBar.LeftButton.Menu);
            navigationBar.SetValue(CustomNavigationBar.DropShadowColorProperty, Color.Black);
            navigationBar.SetBinding(CustomNavigationBar.BackCommandProperty, new Binding("CmdBack"));

            // Restaurants switch
            var restaurantsLabel = new ClickableLabel
            {
                HeightRequest = 100,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = Translate("RESTAURANTS")
            };
            restaurantsLabel.SetBinding(ClickableLabel.CommandProperty, new Binding("CmdMerchant"));
            restaurantsLabel.SetDynamicResource(VisualElement.StyleProperty, "CategoryBtnStyle");
            restaurantsLabel.SetBinding(Label.TextColorProperty, new Binding("IsMerchantSelected", converter: searchTypeText));

            var restaurantsTab = new PancakeView
            {
                HeightRequest = 100,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = restaurantsLabel
            };
            restaurantsTab.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsMerchantSelected", converter: searchTypeBackground));
            restaurantsTab.SetValue(PancakeView.CornerRadiusProperty, new CornerRadius(5));
            var restaurantsTap = new TapGestureRecognizer();
            restaurantsTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("CmdMerchant"));
            restaurantsTab.GestureRecognizers.Add(restaurantsTap);

            var restaurantsButton = new ClickableStackLayout
            {
                HeightRequest = 100,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            restaurantsButton.SetBinding(ClickableStackLayout.CommandProperty, new Binding("CmdMerchant"));
            Grid.SetColumn(restaurantsButton, 0);
            Grid.SetRow(restaurantsButton, 0);
            restaurantsButton.Children.Add(restaurantsTab);

            // Items switch
            var itemsLabel = new ClickableLabel
            {
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 100,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = Translate("ITEMS")
            };
            itemsLabel.SetBinding(ClickableLabel.CommandProperty, new Binding("CmdItems"));
            itemsLabel.SetBinding(Label.TextColorProperty, new Binding("IsItemSelected", converter: searchTypeText));
            itemsLabel.SetDynamicResource(VisualElement.StyleProperty, "CategoryBtnStyle");

            var itemsTab = new PancakeView
            {
                HeightRequest = 100,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = itemsLabel
            };
            itemsTab.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsItemSelected", converter: searchTypeBackground));
            itemsTab.SetValue(PancakeView.CornerRadiusProperty, new CornerRadius(5));
            var itemsTap = new TapGestureRecognizer();
            itemsTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("CmdItems"));
            itemsTab.GestureRecognizers.Add(itemsTap);

            var itemsButton = new ClickableStackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            itemsButton.SetBinding(ClickableStackLayout.CommandProperty, new Binding("CmdItems"));
            Grid.SetColumn(itemsButton, 1);
            Grid.SetRow(itemsButton, 0);
            itemsButton.Children.Add(itemsTab);

            var searchTypeGrid = new Grid
            {
                Padding = new Thickness(15, 10),
                VerticalOptions = LayoutOptions.StartAndExpand,
                ColumnSpacing = 15,
                Margin = new Thickness(0, 50, 0, 10)
            };
            searchTypeGrid.Children.Add(restaurantsButton);
            searchTypeGrid.Children.Add(itemsButton);

            // Search box
            var searchIcon = new Image
            {
                Source = "icSearch",
                Aspect = Aspect.AspectFit
            };

            SearchText = new CustomEntry
            {
                Placeholder = Translate("SearchPlaceHolder"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            SearchText.SetBinding(Entry.TextProperty, new Binding("IsTxtSearch"));
            SearchText.TextChanged += SearchText_TextChanged;
            SearchText.Unfocused += CustomEntry_Unfocused;
            SearchText.SetDynamicResource(VisualElement.StyleProperty, "SearchBoxStyle");

            var clearIcon = new ClickableImage
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 15,
                Margin = new Thickness(15, 0)
            };
            clearIcon.SetBinding(Image.SourceProperty, new Binding("IsIconChanged", converter: searchIconConverter));
            clearIcon.SetBinding(ClickableImage.CommandProperty, new Binding("CmdClearSearch"));

            var searchBoxLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0, 0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            searchBoxLayout.Children.Add(searchIcon);
            searchBoxLayout.Children.Add(SearchText);
            searchBoxLayout.Children.Add(clearIcon);

            searchView = new CustomFrame
            {
                Margin = new Thickness(5),
                Padding = new Thickness(0),
                HeightRequest = 50,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.StartAndExpand,
                CornerRadius = 5f,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = searchBoxLayout
            };

            var searchViewLayout = new StackLayout();
            searchViewLayout.Children.Add(searchView);

            // Restaurant results
            var noRestaurantLabel = new Label
            {
                Margin = new Thickness(10, 50, 10, 0),
                Text = Translate("NB.APP.SearchPage.NoRestaurantFound"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            noRestaurantLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowNoRestAvai"));
            noRestaurantLabel.SetDynamicResource(VisualElement.StyleProperty, "IntroTitle");

            var restaurantsFooter = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 50, 0, 0)
            };
            restaurantsFooter.Children.Add(noRestaurantLabel);

            CollProduct = new ListView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None,
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = new DataTemplate(CreateRestaurantCell),
                Footer = restaurantsFooter
            };
            CollProduct.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsMerchantSelected"));
            CollProduct.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("LstRatedRestaurants"));

            // Product results
            var noProductLabel = new Label
            {
                Margin = new Thickness(10, 50, 10, 0),
                Text = Translate("NB.APP.SearchPage.NoProductFound"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            noProductLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowNoProdAvai"));
            noProductLabel.SetDynamicResource(VisualElement.StyleProperty, "IntroTitle");

            var productsFooter = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 50, 0, 0)
            };
            productsFooter.Children.Add(noProductLabel);

            var infiniteScroll = new InfiniteScrollBehavior();
            infiniteScroll.SetBinding(InfiniteScrollBehavior.IsLoadingMoreProperty, new Binding("IsWorking"));

            LstProductList = new ListView
            {
                SeparatorVisibility = SeparatorVisibility.Default,
                BackgroundColor = Color.Transparent,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                SelectionMode = ListViewSelectionMode.None,
                HasUnevenRows = true,
                ItemTemplate = CreateProductItemTemplate(),
                Footer = productsFooter
            };
            LstProductList.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsItemSelected"));
            LstProductList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("LstProducts"));
            LstProductList.Behaviors.Add(infiniteScroll);

            var resultsLayout = new StackLayout
            {
                Padding = new Thickness(10, 0)
            };
            resultsLayout.Children.Add(searchViewLayout);
            resultsLayout.Children.Add(CollProduct);
            resultsLayout.Children.Add(LstProductList);

            var pageLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            pageLayout.Children.Add(navigationBar);
            pageLayout.Children.Add(searchTypeGrid);
            pageLayout.Children.Add(resultsLayout);

            MainView = new ContentView
            {
                BackgroundColor = Color.White,
                Content = pageLayout
            };

            Content = MainView;
        }

        /// <summary>
        /// Gives the title, tab captions, placeholder and empty-result texts, each fixed when the
        /// page is built.
        /// </summary>
        private static string Translate(string key)
        {
            // ProvideValue receives null, so no service provider reaches the extension.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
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
            // The lambda reads the LstProductList field each time a row is created, not when this
            // template is made inside the list's own initializer, so by then the field holds the
            // list.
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
                // The "." path binds the row's own item, so CmdProductSelected receives the
                // product that was tapped.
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
                // Set as a local value after the style, and local values take precedence over
                // style setters, so descriptions are size 15 whatever SearchSubtitleTextStyle
                // says.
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

                // A fixed 80 by 80 frame keeps every row's image column the same size, whatever
                // the picture's own dimensions.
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
                // CustProductImage is taken from the item as is; CachedImage loads and caches
                // whatever source it holds.
                productImage.SetBinding(CachedImage.SourceProperty, new Binding("CustProductImage"));
                imageFrame.Content = productImage;

                imageLayout.Children.Add(imageFrame);
                rowLayout.Children.Add(imageLayout);
                productLayout.Children.Add(rowLayout);

                // ListView needs cells, so the row layout is wrapped in a ViewCell.
                return new ViewCell { View = productLayout };
            });
        }

        /// <summary>
        /// A restaurant found: picture, name, address, opening hours and rating, with its count
        /// of ratings on a tab; a tap opens the restaurant.
        /// </summary>
        private object CreateRestaurantCell()
        {
            // The cell's root is the tap target: its command is looked up on CollProduct's
            // BindingContext and its parameter is the restaurant item, as the product rows do with
            // LstProductList.
            var tap = new ClickableStackLayout();
            tap.SetBinding(ClickableStackLayout.CommandProperty, new Binding("BindingContext.CmdMerchantSelected", source: CollProduct));
            tap.SetBinding(ClickableStackLayout.CommandParameterProperty, ".");

            // The same placeholder image covers both loading and a failed load; AspectFill at 136
            // high crops the picture rather than leaving bars.
            var image = new CachedImage { DownsampleToViewSize = true, ErrorPlaceholder = "ic_loading_image", LoadingPlaceholder = "ic_loading_image", HeightRequest = 136, Aspect = Aspect.AspectFill };
            image.SetBinding(CachedImage.SourceProperty, "CustcooknRestImageURL");

            var details = new StackLayout { Padding = new Thickness(15, 10, 0, 0), HorizontalOptions = LayoutOptions.FillAndExpand };
            // Adds three labels in order, name, address and opening time, each pairing an item
            // property with its text style.
            foreach (var (path, style) in new[] { ("cooknRestName", "SearchTitleTextStyle"), ("restnCookAddress", "SearchSubtitleTextStyle"), ("RestOpenTime", "SearchSubtitleTextStyle") })
            {
                var label = new Label();
                label.SetBinding(Label.TextProperty, path);
                label.SetDynamicResource(VisualElement.StyleProperty, style);
                details.Children.Add(label);
            }
            var rating = new RatingView { IsEnabled = false, ColorOff = Color.LightGray, Spacing = 4, ViewHeight = 20, WidthRequest = 70, HeightRequest = 12 };
            rating.SetBinding(RatingView.ValueProperty, "rating");
            rating.SetDynamicResource(RatingView.ColorOnProperty, "ThemeColor");
            var ratingText = new Label();
            // The format keeps at most one decimal and drops a trailing zero, e.g. 4.0 shows "4"
            // and 3.46 shows "3.5".
            ratingText.SetBinding(Label.TextProperty, new Binding("rating", stringFormat: "{0:0.#}"));
            ratingText.SetDynamicResource(VisualElement.StyleProperty, "SearchSubtitleTextStyle");
            details.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(0, 15, 10, 15), Spacing = 5, Children = { rating, ratingText } });

            var card = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = GridLength.Star } } };
            card.Children.Add(image, 0, 0);
            card.Children.Add(details, 1, 0);
            var frame = new PancakeView { BackgroundColor = Color.White, CornerRadius = 5, Content = card };
            // Skeleton state follows each restaurant item's IsBusy; unlike the product rows, no
            // animation is set here.
            frame.SetBinding(Skeleton.IsBusyProperty, "IsBusy");

            var count = new Label();
            count.SetBinding(Label.TextProperty, "ratingCount");
            count.SetDynamicResource(VisualElement.StyleProperty, "SearchRatingTextStyle");
            var countTab = new PancakeView { CornerRadius = new CornerRadius(10, 0, 0, 10), HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.StartAndExpand, Margin = new Thickness(0, 8, 5, 0), Padding = 15, Content = count };
            countTab.SetDynamicResource(VisualElement.BackgroundColorProperty, "ThemeColor");

            // The outer Grid has no row or column definitions, so both children share its single
            // cell and the count tab is drawn over the padded card, pulled to the top and end by
            // its layout options.
            tap.Children.Add(new Grid { Children = { new Grid { Padding = 15, Children = { frame } }, countTab } });
            return new ViewCell { View = tap };
        }
    }
}
