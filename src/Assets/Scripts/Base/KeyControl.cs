/*
 * Keeps an on/off setting in PlayerPrefs under controlKeyName, shows it by swapping the Image
 * sprite (oldSprite when on) and flips it on click; for "shortClipKey" the value also drives
 * AudioManager.instance.soundOn.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeyControl : MonoBehaviour
{
    [SerializeField] string controlKeyName = "";

    [SerializeField] float cd;
    bool cdKey;

    bool key;

    [SerializeField] Sprite swapSprite;
    [SerializeField] Sprite oldSprite;

    void Start() {
        key = PlayerPrefs.GetInt(controlKeyName) == 1;
        if(oldSprite != null && swapSprite != null)
            GetComponent<Image>().sprite = key ? oldSprite : swapSprite;
    }

    public void OnBtnClick() {
        if(!cdKey) {
            cdKey = true;
            // cdKey stays true until RecoverCD runs cd seconds later, so clicks in between are
            // ignored.
            Invoke("RecoverCD",cd);
            key = !key;
            if(oldSprite != null && swapSprite != null)
                GetComponent<Image>().sprite = key ? oldSprite : swapSprite; 
            PlayerPrefs.SetInt(controlKeyName, key? 1 : 0 );
            if(controlKeyName == "shortClipKey")
                AudioManager.instance.soundOn = key;
        }
    }


    void RecoverCD() {
        cdKey = false;
    }
}
