using System.Threading.Tasks;
using Synelin.Data.Version;

namespace Synelin.Service.Abstractions.Version
{
    /// <summary>
    /// Contract of VersionInfoService; the app resolves it from the service locator.
    /// </summary>
    public interface IVersionInfoService
    {
        Task<LocaleStringResourcesModel> GetLocalStringResource(LocaleStringResourcesRequestModel requestModel);
        Task<TopicModel> GetTopic(TopicRequestModel requestModel);
        Task<VersionResponseModel> GetVersionInfo(VersionRequestModel requestModel);
    }
}
