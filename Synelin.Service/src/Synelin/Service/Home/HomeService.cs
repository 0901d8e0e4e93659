/*
 * Fetches merchant data for the home screen: the details of one merchant and the top-rated
 * listing. Both methods post JSON with `Constants.Token` and deserialize the reply into
 * `TopRatedRastaurants`. On a failed request or a parse error they return null instead of
 * throwing.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Synelin.Data.Restaurants;
using Synelin.Service.Abstractions.Home;
using Synelin.Service.Base;

namespace Synelin.Service.Home
{
    public class HomeService : ServiceBase, IHomeService
    {
        /// <summary>
        /// Uses the detail endpoint, but the reply is read into the same `TopRatedRastaurants` type
        /// as the listing.
        /// </summary>
        public async Task<TopRatedRastaurants> GetMerchantDetail(RestaurantsDetailRequestModel requestModel)
        {
            TopRatedRastaurants retvalue = null;
            try
            {
                retvalue = JsonConvert.DeserializeObject<TopRatedRastaurants>(await CallPostMethodWithJsonAsync(Constants.GetRatedCooknRestDetail, requestModel, Constants.Token));

            }
            catch (Exception )
            {

            }
            return retvalue;
        }

        public async Task<TopRatedRastaurants> GetTopRatedRestaurants(RestaurantsRequestModel requestModel)
        {
            TopRatedRastaurants retvalue = null;
            try
            {
                retvalue = JsonConvert.DeserializeObject<TopRatedRastaurants>(await CallPostMethodWithJsonAsync(Constants.GetTopRatedCooknRest, requestModel, Constants.Token));

            }
            catch (Exception)
            {

            }
            return retvalue;
        }
    }
}
