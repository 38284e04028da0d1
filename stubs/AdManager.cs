// Stand-in for the publisher's ad SDK (AdManager). Ads are on, every request is logged, no ad is shown and no
// reward is ever given: the SDK's reward callback into the game is Ads.getInstance().OnVideoFinish(msg).
using UnityEngine;

public class AdManager
{
    public static readonly AdManager instance = new AdManager();

    public bool isAdOpen() => true;

    public void gamePause(int type, string place) => Debug.Log("ads: interstitial " + type + " asked for " + place);

    public void showRewardedAd(string type) => Debug.Log("ads: rewarded video asked, type " + type);
}
