/*
 * Review targets numbered from 1, so a default zero matches no named member.
 */
namespace Synelin.ViewModel
{
    public enum ReviewType
    {
        Agent = 1,
        Merchant = 2,
        Item = 3,
    }
}
