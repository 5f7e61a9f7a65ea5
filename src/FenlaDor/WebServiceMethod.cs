/*
 * Holds short string codes for the web service: the success and failure result values, the key
 * that names the called method, and one code per callable method.
 */
namespace FenlaDor
{
    public class WebServiceMethod
    {
        public const string resultSuccess = "1";
        public const string resultFailed = "0";
        // services mehotd name
        public const string serviceMethod = "sm";
        public const string login = "l";
        public const string playMiniGameCard = "pmgc";
        public const string openChestDailyBonus = "ocdb";
        public const string inviteFriend = "if";
        public const string registerPushnotification = "rpn";
        public const string buyGemBuyIAP = "bgbp";
	}
}
