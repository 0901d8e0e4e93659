using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Synelin.Data.Restaurants;
using Synelin.Service.Abstractions.Home;
using Synelin.Service.Base;

namespace Synelin.Service.Home
{
    /// <summary>
    /// Home screen calls; both return a TopRatedRastaurants, or null on any failure.
    /// </summary>
    public class HomeService : ServiceBase, IHomeService
    {
        /// <summary>
        /// Detail is fetched by ID but parsed into the same TopRatedRastaurants type as the
        /// listing.
        /// </summary>
        public async Task<TopRatedRastaurants> GetMerchantDetail(RestaurantsDetailRequestModel requsetModel)
        {
            TopRatedRastaurants retvalue = null;
            try
            {
                var result = JsonConvert.DeserializeObject<TopRatedRastaurants>(await CallPostMethodWithJsonAsync(Constants.GetRatedCooknRestDetail, requsetModel, Constants.Token));
                retvalue = result;

            }
            catch (Exception )
            {

            }
            return retvalue;
        }

        /// <summary>
        /// Returns top-rated restaurants, or null when the request or parsing fails.
        /// </summary>
        public async Task<TopRatedRastaurants> GetTopRatedRestaurants(RestaurantsRequestModel requsetModel)
        {
            TopRatedRastaurants retvalue = null;
            try
            {
                var result = JsonConvert.DeserializeObject<TopRatedRastaurants>(await CallPostMethodWithJsonAsync(Constants.GetTopRatedCooknRest, requsetModel, Constants.Token));
                retvalue = result;

            }
            catch (Exception)
            {

            }
            return retvalue;
        }
    }
}
