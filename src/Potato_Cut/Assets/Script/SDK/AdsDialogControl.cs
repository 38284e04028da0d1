/*
 * A popup that offers to unlock an item by watching a rewarded ad. It bounces in on start. Yes
 * plays an ad keyed by the item's spriteType. The ad callback saves the item as unlocked and
 * removes the dialog, the lock overlay and the item's ItemLock.
 */
using UnityEngine;
using DG.Tweening;
public class AdsDialogControl : MonoBehaviour
{
    [SerializeField]
    private GameObject panel;
    public GameObject lockObj;
    public GameObject obj;
    void Start()
    {
        panel.transform.localScale = Vector3.zero;
        panel.transform.DOScale(Vector3.one,0.6f).SetEase(Ease.OutBounce);
        var gos = GameObject.FindGameObjectsWithTag("AdsDialog");
        // Starts at 1, so one dialog tagged "AdsDialog" survives: the first one returned by the
        // search, which need not be this one.
        for(int i = 1; i < gos.Length; i++)
            Destroy(gos[i]);
    }
    public void Yes()
    {
        int type = lockObj.transform.parent.GetComponent<ItemLock>().spriteType;
        Ads.getInstance().PlayAds(Unlock,type+"");
    }
    public void No()
    {
        Destroy(gameObject);
    }
    private void Unlock()
    {
        // 0 is the value that makes ItemLock remove itself in Awake, so the item stays unlocked on
        // later loads.
        PlayerPrefs.SetInt(obj.name + "_lock",0);
        Destroy(gameObject);
        Destroy(lockObj);
        // Destroy only takes effect at the end of the frame, so lockObj's parent can still be read
        // after the line above.
        Destroy(lockObj.transform.parent.GetComponent<ItemLock>());
    }
}
