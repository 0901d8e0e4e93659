// Stand-in for Mono.Android's resource id manager, which the head's generated Resource class
// calls: on Android it brings the resource ids of the libraries up to date; there are none here.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
