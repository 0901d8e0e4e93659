using System.Threading.Tasks;
using Synelin.Data.Favourite;
using Synelin.Data.Restaurants;

namespace Synelin.Service.Abstractions.Favourite
{
    /// <summary>
    /// Contract of WishService; the app resolves it from the service locator.
    /// </summary>
    public interface IWishService
    {
        Task<WishModel> GetAddRemoveFavourite(WishRequest wishRequest);
        Task<FavouriteRestaurents> GetFavourite(WishRequest requestModel);
        Task<TopRatedRastaurants> GetOffers(RestaurantsRequestModel requestModel);
    }
}
