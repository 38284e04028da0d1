/*
 * Stores one callback, asks AdManager to show a rewarded ad, and runs that callback when
 * OnVideoFinish is called.
 */
using UnityEngine;
using UnityEngine.Events;
public class Ads : MonoBehaviour
{
    private static UnityAction mCall;
    private static Ads instance;
    public static Ads getInstance()
    {
        if ((object)instance == null)
        {
            instance = new Ads();
        }
        return instance;
    }
    public void PlayAds(UnityAction call,string value)
    {
        // Only one callback is held, so a second PlayAds call replaces a callback that is still
        // waiting.
        mCall = call;
        AdManager.instance.showRewardedAd(value);
    }
    public void OnVideoFinish(string msg)
    {
        // The message is not examined; any call runs the stored callback.
        if (mCall != null)
        {
            mCall();
        }
    }
}
