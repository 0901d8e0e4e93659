/*
 * Fetches app-level reference data: locale string resources, topic content and version
 * information. Each call posts its request as JSON with the shared token to its own endpoint and
 * deserializes the reply. Each returns null when any step throws.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Synelin.Data.Version;
using Synelin.Service.Abstractions.Version;
using Synelin.Service.Base;

namespace Synelin.Service.Version
{
    public class VersionInfoService : ServiceBase, IVersionInfoService
    {
        

        /// <summary>
        /// Null here means the resources could not be loaded or parsed, so callers that need
        /// localized strings must handle that case.
        /// </summary>
        public async Task<LocaleStringResourcesModel> GetLocalStringResource(LocaleStringResourcesRequestModel requestModel)
        {
            LocaleStringResourcesModel retValue = null;
            try
            {
                String json = await CallPostMethodWithJsonAsync(Constants.GetLocalStringResource, requestModel: requestModel, token: Constants.Token);
                retValue = JsonConvert.DeserializeObject<LocaleStringResourcesModel>(json);
            }
            catch (Exception ex)
            {
            }
            return retValue;

        }

        public async Task<TopicModel> GetTopic(TopicRequestModel requestModel)
        {
            TopicModel retvalue = null;
            try
            {
                string json = await CallPostMethodWithJsonAsync(Constants.GetTopic, requestModel, Constants.Token);
                retvalue = JsonConvert.DeserializeObject<TopicModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retvalue;

        }

        /// <summary>
        /// A failed request gives null, so a caller comparing versions must check for null before
        /// reading any fields.
        /// </summary>
        public async Task<VersionResponseModel> GetVersionInfo(VersionRequestModel requestModel)
        {
            VersionResponseModel retValue = null;
            try
            {
             String json =    await CallPostMethodWithJsonAsync(Constants.GetVersionInfo, requestModel: requestModel,token:Constants.Token);
                retValue = JsonConvert.DeserializeObject<VersionResponseModel>(json);
            }
            catch (Exception ex)
            {
            }
            return retValue;

        }

      
    }
}
