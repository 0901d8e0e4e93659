using System.Threading.Tasks;
using Synelin.Data.Restaurants;

namespace Synelin.Service.Abstractions.Home
{
    /// <summary>
    /// Contract of HomeService; the app resolves it from the service locator.
    /// </summary>
    public interface IHomeService
    {
        Task<TopRatedRastaurants> GetMerchantDetail(RestaurantsDetailRequestModel requestModel);
        Task<TopRatedRastaurants> GetTopRatedRestaurants(RestaurantsRequestModel requestModel);
    }
}
