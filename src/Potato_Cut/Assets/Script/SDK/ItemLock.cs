/*
 * Covers a UI item with a "watch video" image while ads are on and the item is still locked. The
 * lock state is saved in PlayerPrefs as "<object name>_lock", with 1 for locked and 0 for
 * unlocked. As a canvas raycast filter it rejects every hit. While it is being tested, though, it
 * tracks a mouse press and release, and on release it opens an AdsDialog prefab, handing it the
 * overlay and this object.
 */
using UnityEngine;
using UnityEngine.UI;
public class ItemLock : MonoBehaviour,ICanvasRaycastFilter
{
    /// <summary>
    /// Static, so all instances share it, and each Awake overwrites it with the current AdManager
    /// answer.
    /// </summary>
    private static bool isAdsOpen = true;
    [SerializeField]
    private int _spriteType;
    public int spriteType
    {
        get{return _spriteType;}
        set{_spriteType = value;}
    }
    private GameObject lockBtn;
    private bool isClickDown = false;
    void Awake()
    {
        isAdsOpen = AdManager.instance.isAdOpen();
        if(!isAdsOpen)
        {
            Destroy(this);
            return;
        }
        // If a saved value exists, 1 builds the overlay and any other value removes the component,
        // leaving the item usable. If nothing is saved yet, the item starts locked and 1 is
        // written.
        if(PlayerPrefs.HasKey(gameObject.name+"_lock"))
        {
            if(PlayerPrefs.GetInt(gameObject.name+"_lock") == 1)
                CreateLock();
            else
                Destroy(this);
        }
        else
        {
            CreateLock();
            PlayerPrefs.SetInt(gameObject.name+"_lock",1);
        }
    }
    private void CreateLock()
    {
        var lockCanvas = new GameObject("lock");
        lockCanvas.transform.SetParent(transform);
        lockCanvas.AddComponent<RectTransform>();
        lockCanvas.AddComponent<Image>();
        // The overlay sprite and the dialog prefab are both loaded from Resources by spriteType;
        // spriteType 2 loads "Ads/watchVideo_2" and "Ads/AdsDialog_2".
        lockCanvas.GetComponent<Image>().sprite = Resources.Load<Sprite>("Ads/watchVideo_"+spriteType);
        lockCanvas.GetComponent<RectTransform>().sizeDelta = GetComponent<RectTransform>().sizeDelta;
        lockCanvas.transform.localPosition = Vector3.zero;
        lockCanvas.transform.localScale = Vector3.one;
        lockBtn = lockCanvas;
    }
    private void ShowDialog()
    {
        var dialog = Instantiate(Resources.Load<GameObject>("Ads/AdsDialog_"+spriteType.ToString()));
        dialog.GetComponent<AdsDialogControl>().lockObj = lockBtn;
        dialog.GetComponent<AdsDialogControl>().obj = transform.gameObject;
    }
    /// <summary>
    /// Always returns false, so the locked item never receives the hit itself. A press followed by
    /// a release, both seen during raycasts over this item, opens the dialog.
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        if (Input.GetMouseButtonDown(0))
        {
            isClickDown = true;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (isClickDown)
                ShowDialog();
            isClickDown = false;
        }
        return false;
    }
}
