using System;
using System.Threading.Tasks;
using Synelin.Service.Base;
using Synelin.Service.Abstractions.Home;
using Synelin.Service.Base;
using Synelin.Data.Home;
using Newtonsoft.Json;

namespace QuanoTec.Service.Home
{
    /// <summary>
    /// Each method posts its request model to one backend endpoint with the shared token and
    /// deserializes the reply; any exception is swallowed, so callers get null on failure.
    /// </summary>
    public class BannerService : ServiceBase,IBannerService
    {
        public BannerService()
        {
                
        }

        public async Task<BannerModel> GetHomeBanner(BannerRequsetModel requsetModel)
        {
            // Stays null if the call or deserialization throws, which is the only failure signal
            // callers receive.
            BannerModel retvalue = null;
            try
            {
                string json = await CallPostMethodWithJsonAsync(Constants.GetHomeBanner, requsetModel,Constants.Token);
                retvalue = JsonConvert.DeserializeObject<BannerModel>(json);
            }
            catch
            {
                
            }
            return retvalue;
        }

        /// <summary>
        /// Same shape as the home banner call but against the store banner endpoint; both replies
        /// share BannerModel.
        /// </summary>
        public async Task<BannerModel> GetMerchantBanner(BannerRequsetModel requsetModel)
        {
            BannerModel retvalue = null;
            try
            {
                string json = await CallPostMethodWithJsonAsync(Constants.GetStoreBanner, requsetViewModel: requsetModel,token:Constants.Token);
                retvalue = JsonConvert.DeserializeObject<BannerModel>(json);
            }
            catch
            {

            }
            return retvalue;
        }
    }
}
