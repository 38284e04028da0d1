/*
 * Lets a UI button forward a pause request to the shared ad manager.
 */
using UnityEngine;

public class ShowFullAd : MonoBehaviour
{
    public void ShowAd()
    {
        AdManager.instance.gamePause(1, "Pass");
    }
}
