/*
 * Enumerates the store variants, with None as an explicit third value.
 */
using Xamarin.Forms;

namespace Synelin.Helpers
{
    public enum AppStoreType
    {
        StoreWise,
        ShopWise,
        None
    }
}
