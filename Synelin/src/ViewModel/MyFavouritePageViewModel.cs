/*
 * Shows the logged-in customer's favourite merchants as a paged list that loads more as the user
 * scrolls. GetFavouriteListAPI restarts from page 0 behind placeholder rows. The collection's
 * OnLoadMore fetches later pages, while OnCanLoadMore allows more loading only while the loaded
 * count is below the server's total. ProductListing is the one fetch used by both paths: it reads
 * the shared CurrentPageNumber through GetFavouriteReqModel and updates that total. Removing a
 * favourite calls the wish service and drops the row locally, and ManageView switches between the
 * list and the empty state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.Favourite;
using Synelin.Data.Restaurants;
using Synelin.Helpers;
using Synelin.Service.Abstractions.Favourite;
using Synelin.View.Home;
using Xamarin.Forms;
using Xamarin.Forms.Extended;

namespace Synelin.ViewModel
{
    public class MyFavouritePageViewModel : NavigableViewModel, IMyFavouritePageViewModel
    {
        #region Variables and Properteis 

        bool wishListAvailable;
        IWishService wishService;
        /// <summary>
        /// CurrentPageNumber is the zero-based page the next request asks for; MaxdataIsThere holds
        /// the server's totalRecords and limits further loading.
        /// </summary>
        private int CurrentPageNumber = 0, MaxdataIsThere;

        /// <summary>
        /// ManageView raises this flag when the list is empty, so the view shows its empty state
        /// from it.
        /// </summary>
        public bool IswishListAvailable
        {
            get { return wishListAvailable; }
            set
            {
                if (wishListAvailable == value) return;
                wishListAvailable = value;
                OnPropertyChanged(nameof(IswishListAvailable));
            }
        }

        InfiniteScrollCollection<Restaurant> lstFavourite;


        public InfiniteScrollCollection<Restaurant> LstFavourite
        {
            get => lstFavourite;
            set
            {
                if (object.Equals(lstFavourite, value)) return;
                lstFavourite = value;
                OnPropertyChanged(nameof(LstFavourite));
            }
        }

        #endregion

        #region Constructor

        public MyFavouritePageViewModel(INavigationService navigationService, IWishService wishService) : base(navigationService)
        {
            this.wishService = wishService;
            LstFavourite = new InfiniteScrollCollection<Restaurant>
            {
                // Load more items
                OnLoadMore = async () =>
                {
                    IsBusy = true;
                    // load the next page
                    CurrentPageNumber++;
                    try
                    {
                        // request the next items
                        var itms = await ProductListing();
                        IsBusy = false;
                        // A null or empty result ends this load without adding items, and the
                        // page is asked for again on the next load.
                        if (itms == null || itms.Count == 0)
                            CurrentPageNumber--;
                        return itms ?? new List<Restaurant>();
                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        return new List<Restaurant>();
                    }
                },

                // Should we allow more loading requests?
                OnCanLoadMore = () =>
                {
                    // Example: with totalRecords 25 and 20 rows loaded, 20 < 25, so another page
                    // may load; once 25 rows are loaded, loading stops.
                    return LstFavourite.Count < MaxdataIsThere;
                },
            };

        }

        #endregion

        #region ICommands 

        public ICommandBase CmdBack
        {
            get
            {
                return new HDCommand(() =>
                {
                    SendValueToXaml((int)SideMenuOption.Favourite);
                });
            }
        }

        public ICommandBase CmdMerchantSelected
        {
            get
            {
                return new HDCommand((o) =>
                {
                    // The merchant id is stored in Settings before the detail page is pushed.
                    Settings.MerchantId = ((Restaurant)o).restnCookId;
                    NavigationService.PushAsync<RestaurantDetailPageViewModel>(new StoreCategoryModel { SelectedRestaurant = ((Restaurant)o) });
                });
            }
        }

        public ICommandBase CmdwishFav
        {
            get
            {
                return new HDCommand((o) =>
                {
                    AddRemoveFavouriteAPI((Restaurant)o);
                });
            }
        }

        public ICommandBase CmdStartShopping
        {
            get
            {
                return new HDCommand(() =>
                {
                    // Sends a message asking the side menu to switch to the home option.
                    MessagingCenter.Send("MyApp", NotificarionCenter.ChangeSideMenuIndex, SideMenuOption.HomeFromSide);
                });
            }
        }

        #endregion

        #region ServiceCalls
        public async void GetFavouriteListAPI()
        {
            // Offline, the list is left exactly as it was.
            if (!AppData.IsNetworkReachable())
            {
                ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                return;
            }

            // Clearing and resetting the page index first makes a refresh start again from page 0;
            // the total is cleared too, so the placeholders cannot ask for a next page meanwhile.
            LstFavourite.Clear();
            CurrentPageNumber = 0;
            MaxdataIsThere = 0;
            IswishListAvailable = false;
            LstFavourite.Add(new Restaurant { IsBusy = true });
            LstFavourite.Add(new Restaurant { IsBusy = true });
            LstFavourite.Add(new Restaurant { IsBusy = true });
            LstFavourite.Add(new Restaurant { IsBusy = true });
            LstFavourite.Add(new Restaurant { IsBusy = true });

            var itms = await ProductListing();
            // ProductListing never returns null, so the placeholders are always cleared here;
            // after a failure the list is empty, and ManageView shows the empty state.
            if (itms != null)
            {
                LstFavourite.Clear();
                LstFavourite.AddRange(itms);
            }
            ManageView();
        }

        public void ManageView()
        {
            // An empty list raises the empty-state flag without touching IsBusy; IsBusy is cleared
            // only when rows exist.
            if (LstFavourite == null || LstFavourite.Count == 0)
            {
                IswishListAvailable = true;
            }
            else
            {
                IsBusy = false;
                IswishListAvailable = false;
            }
        }

        public async void AddRemoveFavouriteAPI(Restaurant AddremoveWish)
        {
            try
            {
                if (!AppData.IsNetworkReachable())
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                    return;
                }

                // The request carries only the customer and merchant ids and no paging fields.
                var AddWish = await wishService.GetAddRemoveFavourite(new WishRequest
                {
                    customerId = Settings.LoggedDetail.userID,
                    merchantId = AddremoveWish.restnCookId,

                });
                if (AddWish != null)
                {
                    if (AddWish.status)
                    {
                        // On success, the row is dropped locally and its flag cleared instead of
                        // reloading; ManageView then shows the empty state if that was the last
                        // row.
                        LstFavourite.Remove(AddremoveWish);
                        AddremoveWish.isInFavorite = false;
                        ManageView();
                    }
                    else
                    {
                        NavigationService.ShowToast(AddWish.message);
                    }
                }
                else
                {
                    NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                }

            }
            catch (Exception ex)
            {
                NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
            }
        }

        public WishRequest GetFavouriteReqModel()
        {
            return new WishRequest
            {

                customerId = Settings.LoggedDetail.userID,
                pageIndex = CurrentPageNumber,
                pageSize = AppData.PAGE_SIZE,
                latPos = AppData.GetLat(),
                longPos = AppData.GetLong()
            };
        }
        /// <summary>
        /// Returns an empty list, never null, when the call fails, is rejected or throws, and
        /// shows the error; the total is only updated on success.
        /// </summary>
        public async Task<List<Restaurant>> ProductListing()
        {
            List<Restaurant> products = new List<Restaurant>();

            try
            {
                var restResultResp = await wishService.GetFavourite(GetFavouriteReqModel());
                if (restResultResp != null)
                {
                    if (restResultResp.status)
                    {
                        // The total is updated only on a successful reply; failures leave it
                        // unchanged and yield no items.
                        MaxdataIsThere = restResultResp.data.totalRecords;
                        products = restResultResp.data.cooknRests.ToList();
                    }
                    else
                    {
                        NavigationService.ShowToast(restResultResp.message);
                    }
                }
                else
                {
                    NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                }
            }
            catch (Exception ex)
            {
                NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
            }
            // Holds the fetched items, or the empty list it started as if the call failed, was
            // rejected or threw.
            return products;
        }
        #endregion


    }
}
