/*
 * Address search purposes; NewAddress is 0 and the default, while None is 3.
 */
namespace Synelin.ViewModel
{
    public enum SearchAddressFor
    {
        NewAddress,
        OnlyGetAddress,
        UpdateAddress,
        None
    }
}
