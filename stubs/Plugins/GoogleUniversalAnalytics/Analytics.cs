// Stand-in for Google Universal Analytics for Unity: hits are written to the log, nothing is sent.
using UnityEngine;

public class Analytics : MonoBehaviour
{
    public static GoogleUniversalAnalytics gua;

    public void Init()
    {
        gua = new GoogleUniversalAnalytics();
    }
}

public class GoogleUniversalAnalytics
{
    public void sendEventHit(string eventCategory, string eventAction)
    {
        Debug.Log("Analytics event: " + eventCategory + " / " + eventAction);
    }

    public void sendTransactionHit(string transactionID, string affiliation, double revenue, double shipping, double tax, string currencyCode)
    {
        Debug.Log("Analytics transaction: " + transactionID + " " + revenue + " " + currencyCode);
    }
}
