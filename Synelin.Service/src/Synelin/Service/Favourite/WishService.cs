/*
 * Sends favourite-merchant and top-rated listing requests to the server and turns the JSON replies
 * into models. Each method posts its request model as JSON with `Constants.Token` through
 * `CallPostMethodWithJsonAsync`, then deserializes the body. If the helper returns null,
 * DeserializeObject throws; that and any parse error are swallowed, so the method returns null.
 * `GetOffers` uses the same endpoint as `HomeService.GetTopRatedRestaurants`.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Synelin.Data.Favourite;
using Synelin.Data.Restaurants;
using Synelin.Service.Abstractions.Favourite;
using Synelin.Service.Base;

namespace Synelin.Service.Favourite
{
    public class WishService : ServiceBase, IWishService
    {
        public async Task<WishModel> GetAddRemoveFavourite(WishRequest wishRequest)
        {
            WishModel retValue = null;
            try
            {
                // Adding and removing share one endpoint; the request contents decide which action
                // the server takes.
                retValue = JsonConvert.DeserializeObject<WishModel>(await CallPostMethodWithJsonAsync(Constants.AddRemoveRestToFav, wishRequest, Constants.Token));
            }
            catch (Exception)
            {

            }
            return retValue;

        }

        public async Task<FavouriteRestaurents> GetFavourite(WishRequest requestModel)
        {
            FavouriteRestaurents retValue = null;
            try
            {
                retValue = JsonConvert.DeserializeObject<FavouriteRestaurents>(await CallPostMethodWithJsonAsync(Constants.GetFavouriteMerchantListing, requestModel, Constants.Token));
            }
            catch (Exception)
            {

            }
            return retValue;
           
        }

        public async Task<TopRatedRastaurants> GetOffers(RestaurantsRequestModel requestModel)
        {
            TopRatedRastaurants retValue = null;
            try
            {
                retValue = JsonConvert.DeserializeObject<TopRatedRastaurants>(await CallPostMethodWithJsonAsync(Constants.GetTopRatedCooknRest, requestModel, Constants.Token));
            }
            catch (Exception)
            {

            }
            return retValue;
        }
    }
}
