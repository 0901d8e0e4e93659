/*
 * Loads banner data for the home screen and for a merchant store, both through the inherited JSON
 * post helper with the shared token. Both parse into the same banner model, so one request type
 * serves two endpoints.
 */
using System;
using System.Threading.Tasks;
using Synelin.Service.Base;
using Synelin.Service.Abstractions.Home;
using Synelin.Data.Home;
using Newtonsoft.Json;

namespace QuanoTec.Service.Home
{
    public class BannerService : ServiceBase,IBannerService
    {
        public BannerService()
        {
                
        }

        public async Task<BannerModel> GetHomeBanner(BannerRequsetModel requestModel)
        {
            BannerModel retvalue = null;
            try
            {
                string json = await CallPostMethodWithJsonAsync(Constants.GetHomeBanner, requestModel,Constants.Token);
                retvalue = JsonConvert.DeserializeObject<BannerModel>(json);
            }
            catch
            {
                
            }
            return retvalue;
        }

        public async Task<BannerModel> GetMerchantBanner(BannerRequsetModel requestModel)
        {
            BannerModel retvalue = null;
            try
            {
                string json = await CallPostMethodWithJsonAsync(Constants.GetStoreBanner, requestModel: requestModel,token:Constants.Token);
                retvalue = JsonConvert.DeserializeObject<BannerModel>(json);
            }
            catch
            {

            }
            return retvalue;
        }
    }
}
