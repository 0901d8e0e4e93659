using Synelin.Base;
using Synelin.Command;
using Synelin.Controls;
using Synelin.Helpers;
using Synelin.Service.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Extended;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace Synelin.View.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPageBase<ViewModel.SearchPageViewModel>
    {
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
                ItemTemplate = new DataTemplate(CreateProductCell),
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

        private static string Translate(string key)
        {
            // ProvideValue receives null, so no service provider reaches the extension.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
