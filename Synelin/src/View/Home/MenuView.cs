/*
 * Menu enums with fixed numbers; MenuType starts at 50, so its values never overlap
 * SideMenuOption's 1 to 18.
 */
using Xamarin.Forms;

namespace Synelin.View.Home
{
    public enum MenuType
    {
        sidemenu = 50,
        navmenu = 51,
        None = 52
    }

    public enum SideMenuOption
    {
        Home = 1,
        Search = 2,
        History = 3,
        Cart = 4,
        /// <summary>
        /// Values 5 to 9 are unused between Cart and HomeFromSide.
        /// </summary>
        HomeFromSide = 10,
        MyAccount = 11,
        DeliveryAddress = 12,
        ManageCards = 13,
        Vonzuuwallet = 14,
        Favourite = 15,
        chagePassword = 16,
        Terms = 17,
        CloseOnly = 18
    }
}
