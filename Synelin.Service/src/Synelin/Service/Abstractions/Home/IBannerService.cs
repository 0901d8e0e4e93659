using System.Threading.Tasks;
using Synelin.Data.Home;

namespace Synelin.Service.Abstractions.Home
{
    /// <summary>
    /// Contract of BannerService; the app resolves it from the service locator.
    /// </summary>
    public interface IBannerService
    {
        Task<BannerModel> GetHomeBanner(BannerRequsetModel requestModel);
        Task<BannerModel> GetMerchantBanner(BannerRequsetModel requestModel);
    }
}
