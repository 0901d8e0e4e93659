/*
 * Keeps two result lists, restaurants and products, and a toggle for which one is shown. The
 * search text comes from a MessagingCenter message, from the clear command, or from binding. Each
 * request captures the text it was made for, and its answer is dropped if the text has changed by
 * the time it arrives. The text each list was last filled for is kept, so switching between the
 * two reloads a list only when it is empty or stale.
 */
using System.Collections.Generic;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.Product;
using Synelin.Data.Restaurants;
using Synelin.Helpers;
using Synelin.Service.Abstractions.Home;
using Synelin.Service.Abstractions.Product;
using Xamarin.Forms;

namespace Synelin.ViewModel
{
    /// <summary>
    /// The search tab: restaurants or menu items matching the text, near the current position
    /// and for the home screen's delivery or pickup mode; the home screen's search box hands its
    /// text on through SearchRestaurantText.
    /// </summary>
    public class SearchPageViewModel : NavigableViewModel
    {
        readonly IHomeService homeService;
        readonly IProductService productService;

        public SearchPageViewModel(INavigationService navigationService, IHomeService homeService, IProductService productService) : base(navigationService)
        {
            this.homeService = homeService;
            this.productService = productService;
            // The message's text replaces the search and runs it for whichever kind is selected;
            // the clear icon shows for any non-empty text.
            MessagingCenter.Subscribe<string, string>(this, NotificarionCenter.SearchRestaurantText, (s, text) =>
            {
                IsTxtSearch = text;
                IsIconChanged = !string.IsNullOrEmpty(text);
                Search();
            });
        }

        /// <summary>The text that each list was last loaded for.</summary>
        string restaurantsText, productsText;

        #region Properties
        public string IsTxtSearch { get; set; } = "";
        public bool IsIconChanged { get; set; }
        public bool IsMerchantSelected { get; set; } = true;
        public bool IsItemSelected { get; set; }
        public List<Restaurant> LstRatedRestaurants { get; set; }
        public List<Products> LstProducts { get; set; }
        public bool IsShowNoRestAvai { get; set; }
        public bool IsShowNoProdAvai { get; set; }
        public bool IsWorking { get; set; }
        public bool IsRestaurentAvailable { get; set; }
        public bool IsProductAvailable { get; set; }
        #endregion

        #region Commands
        /// <summary>The menu button: the page opens or closes the side menu.</summary>
        public ICommandBase CmdBack => new HDCommand(() => SendValueToXaml(0));

        public ICommandBase CmdMerchant => new HDCommand(() =>
        {
            IsMerchantSelected = true;
            IsItemSelected = false;
            // Reloads when no restaurants are shown, or when the shown ones were found for other
            // text. For example, after searching "pizza" among items, switching back to merchants
            // whose list was loaded for "" fetches again.
            if (!IsRestaurentAvailable || restaurantsText != IsTxtSearch)
                GetTopRatedRestaurantsAPI();
        });

        public ICommandBase CmdItems => new HDCommand(() =>
        {
            IsMerchantSelected = false;
            IsItemSelected = true;
            // The same rule as for merchants, applied to the product list.
            if (!IsProductAvailable || productsText != IsTxtSearch)
                GetProductAPI();
        });

        public ICommandBase CmdClearSearch => new HDCommand(() =>
        {
            // Clearing runs an empty search for the selected kind rather than just emptying the
            // list.
            IsTxtSearch = "";
            IsIconChanged = false;
            Search();
        });

        public ICommandBase CmdMerchantSelected => new HDCommand((object o) =>
        {
            // No category is passed, so the restaurant page opens without scrolling to one; it
            // also sets Settings.MerchantId again during its own initialisation.
            Settings.MerchantId = ((Restaurant)o).restnCookId;
            NavigationService.PushAsync<RestaurantDetailPageViewModel>(new StoreCategoryModel { SelectedRestaurant = (Restaurant)o });
        });

        /// <summary>A found item is offered as the backend has it; a closed restaurant refuses the order.</summary>
        public ICommandBase CmdProductSelected => new HDCommand((object o) =>
        {
            // Set to true because no open state is at hand here, whereas the restaurant page sets
            // it from isOpen.
            ProductDetailPageViewModel.IsRestAvailable = true;
            NavigationService.PushAsync<ProductDetailPageViewModel>(o);
        });
        #endregion

        #region Service calls
        /// <summary>Searches the kind selected for the box's text.</summary>
        void Search()
        {
            if (IsMerchantSelected)
                GetTopRatedRestaurantsAPI();
            else
                GetProductAPI();
        }

        public async void GetTopRatedRestaurantsAPI()
        {
            IsWorking = true;
            // The text is captured before the await. If "pi" and then "piz" are sent and the "pi"
            // answer arrives last, it is dropped because the box now holds "piz".
            string text = IsTxtSearch;
            // The search uses the current location and the delivery or takeaway mode from AppData;
            // the text is trimmed, but null stays null.
            var reply = await homeService.GetTopRatedRestaurants(new RestaurantsRequestModel
            {
                CustomerId = Settings.LoggedDetail.userID, latPos = AppData.Location_Lat, longPos = AppData.Location_Long,
                restType = (int)(AppData.IsDeliveryModeSelected ? RestaurantType.Delivery : RestaurantType.TakeAway), searchValue = text?.Trim(),
            });
            // An answer to older text is dropped.
            if (text != IsTxtSearch)
                return;
            // Recorded only for an answer that is kept, so CmdMerchant can tell whether the list
            // matches the box.
            restaurantsText = text;
            // Any failure or an empty result gives a null list and the no-restaurants state.
            IsRestaurentAvailable = reply?.status == true && reply.data?.Count > 0;
            LstRatedRestaurants = IsRestaurentAvailable ? reply.data : null;
            IsShowNoRestAvai = !IsRestaurentAvailable;
            // A dropped answer returns before this line, so IsWorking stays true until the request
            // for the current text answers.
            IsWorking = false;
        }

        public async void GetProductAPI()
        {
            IsWorking = true;
            string text = IsTxtSearch;
            // Up to 50 products matching the trimmed keywords; unlike the restaurant search, no
            // location or mode is sent.
            var reply = await productService.GetProducts(new ProductRequestModel { keywords = text?.Trim(), custId = Settings.LoggedDetail.userID, page = 1, perPage = 50 });
            // The same check as for restaurants: an answer for older text is dropped.
            if (text != IsTxtSearch)
                return;
            productsText = text;
            IsProductAvailable = reply?.status == true && reply.data?.Count > 0;
            LstProducts = IsProductAvailable ? reply.data : null;
            IsShowNoProdAvai = !IsProductAvailable;
            IsWorking = false;
        }
        #endregion
    }
}
