/*
 * Models for the start-up calls: the app version check, the body text of a topic, and the
 * localized string table of a language. Each reply wraps its payload in data over the common
 * response fields.
 */
#region Reference namespace  
using System.Collections.Generic;
using Synelin.Data.Base;
#endregion

namespace Synelin.Data.Version
{
    public class VersionRequestModel : BaseRequestModel
    {
        public string deviceOStype { get; set; }
        public string apkVersion { get; set; }
    }

    public class VersionResponseModel : BaseResponseModel
    {
        public VersionInfo data { get; set; }
    }

    /// <summary>
    /// Version check: apiVersion is the newest app version, as a number in text.
    /// </summary>
    public class VersionInfo
    {
        public string apiVersion { get; set; }
        /// <summary>
        /// checkVersionUpdate and isNeedToForceFullyAppUpdate are separate flags, so the reply can
        /// mark an update as available without marking it as forced.
        /// </summary>
        public bool checkVersionUpdate { get; set; }
        public bool isNeedToForceFullyAppUpdate { get; set; }
        public string termsCondition { get; set; }
    }

    public class TopicRequestModel : BaseRequestModel
    {
        public string topicType { get; set; }
    }

    public class TopicModel : BaseResponseModel
    {
        public Topic data { get; set; }
    }

    public class Topic
    {
        public string bodyContent { get; set; }
    }

    public class LocaleStringResourcesRequestModel : BaseRequestModel
    {
        /// <summary>
        /// The table is requested for one language at a time, by its numeric id.
        /// </summary>
        public int languageId { get; set; }
    }

    public class LocaleStringResourcesModel : BaseResponseModel
    {
        public List<LocaleStringResource> data { get; set; }
    }

    /// <summary>
    /// One key and its text in the requested language.
    /// </summary>
    public class LocaleStringResource
    {
        public string resourceName { get; set; }
        public string resourceValue { get; set; }
    }
}
