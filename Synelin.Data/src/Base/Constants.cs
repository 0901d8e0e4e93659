/*
 * Process-wide settings held in public static fields that any code may reassign. Request models
 * copy some of them when they are constructed, while the image and price properties read them on
 * every access.
 */
namespace Synelin.Data.Base
{
    public class Constants
    {
        public static int storeId = 0;
        public static int languageId = 0;
        public static string apiKey = "";
        public static string timeZoneId = "";
        public static string appName = "";
        public static string uniqueSeoCode = "";
        public static string token = "";
        public static string publicKeyAuth = "";
        public static string deviceOStype = "";
        public static string apkVersion = "";
        public static string CurrencyCode = "";
        public static string DUMMY_PIC_URL= "https://";
        public static string DUMMY_PIC_NAME= "default-image";
    }
}
