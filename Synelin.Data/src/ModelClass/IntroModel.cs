/*
 * Four text fields for one intro page: two image names, a title and body text.
 */
namespace Synelin.Data.ModelClass
{
    public class IntroModel
    {
        public string BGImageName { get; set; }
        public string TitleText { get; set; }
        public string ImageName { get; set; }
        public string DetailText { get; set; }
    }
}
