/*
 * Names two notification kinds; Home is zero, so it is the default value.
 */
namespace Synelin.Data.Notification
{
    public enum NotificationTypeEnum
    {
        Home = 0,
        Merchant = 1
    }
}
