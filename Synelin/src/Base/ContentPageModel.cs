using Synelin.ViewModel;

namespace Synelin.Base
{
    /// <summary>
    /// Navigation parameter of the content page: its title and the topic (or address) it shows.
    /// </summary>
    public class ContentPageModel
    {
        public string Title { get; set; }

        public string ContentURL { get; set; }

        public TopicType topicType { get; set; }

        /// <summary>
        /// The topic as the server names it.
        /// </summary>
        public string GetTopicType => topicType.ToString();
    }
}
