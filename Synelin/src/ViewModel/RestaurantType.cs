/*
 * Restaurant kinds; All is 0, so it is the enum's default value.
 */
namespace Synelin.ViewModel
{
    public enum RestaurantType
    {
        All,
        Delivery,
        TakeAway
    }
}
