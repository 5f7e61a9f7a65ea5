/*
 * Maps readable names to the short string keys of web-service message fields, so callers use these
 * constants instead of repeating literal keys. Being const, each value is inlined wherever it is
 * used.
 */
namespace FenlaDor
{
    public class WebServiceParam
    {
        // params
        public const string message = "msg";
        public const string data = "data";
        public const string callResult = "res";
        public const string gameServerId = "gsid";
        public const string facebookToken = "ft";
        public const string webserviceToken = "wst";
        public const string username = "un";
        public const string password = "ps";
        public const string canOpenDailyBonusChest = "codbc";
        public const string goldBonus = "gb";
        public const string inviteFriendData = "ifd";
        public const string cooldownPlayMiniGameCard = "cdpmgc";
        public const string deviceId = "did";
        public const string notifyId = "nid";
        public const string accountId = "aid";
        public const string notificationUrl = "nu";
        public const string notificationAppId = "nai";
        public const string iapItemId = "iii";
    }
}
