using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AdsTests : Host
{
    /// <summary>
    /// Matches a whole log line, so the request text must match what was logged exactly.
    /// </summary>
    static bool Asked(string request) => Engine.Logs.Contains("ads: " + request);

    [Fact]
    public void NextButtonAsksForAnInterstitialInTheAdScenesOnlyAndPulses()
    {
        NextBtnControl next = null;
        // The button is built inactive and turned on only after the scene's frame, so its enable
        // runs inside the loaded scene.
        Engine.OnSceneLoad = name =>
        {
            var root = Root();
            next = Add<NextBtnControl>(Make("next", root));
            next.gameObject.SetActive(false);
            root.SetActive(true);
        };
        SceneManager.LoadScene("Wing_1");
        Engine.Frame();
        next.gameObject.SetActive(true);
        // No request at all is logged from Wing_1.
        Assert.DoesNotContain(Engine.Logs, l => l.StartsWith("ads:"));

        SceneManager.LoadScene("Hotdog_2");
        Engine.Frame();
        next.gameObject.SetActive(true);
        Assert.True(Asked("interstitial 1 asked for Hotdog_2"));
        // After 0.3 s the button has shrunk below 0.9, so it pulses while waiting.
        Engine.Run(0.3f);
        Assert.True(next.transform.localScale.x < 0.9f);

        // The request is logged with "Pass", not with the object's name.
        new GameObject("pass").AddComponent<ShowFullAd>().ShowAd();
        Assert.True(Asked("interstitial 1 asked for Pass"));
        NoErrors();
    }

    [Fact]
    public void LockedItemUnlocksOnlyWhenTheVideoFinishes()
    {
        var prefab = Root("AdsDialog_1");
        prefab.tag = "AdsDialog";
        // The tag lets the test count the open dialogs.
        Add<AdsDialogControl>(prefab, "panel", Make("panel", prefab));
        Engine.MakePrefab(prefab, "Ads/AdsDialog_1");
        prefab.SetActive(true);

        var root = Root();
        var item = Make("fries_1", root, 0, 0, 100, 80);
        var itemLock = Add<ItemLock>(item, "_spriteType", 1);
        root.SetActive(true);
        // The badge is the item's first child, sized to the item's 100 x 80.
        var badge = item.transform.GetChild(0);
        Assert.Equal("watchVideo_1", badge.GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Equal(new Vector2(100, 80), badge.GetComponent<RectTransform>().sizeDelta);
        // The lock lives in PlayerPrefs under the item's name plus "_lock"; 1 means locked.
        Assert.Equal(1, PlayerPrefs.GetInt("fries_1_lock"));

        AdsDialogControl dialog = TapItem(itemLock);
        // A second tap while a dialog is open must not open another.
        TapItem(itemLock);
        Assert.Single(GameObject.FindGameObjectsWithTag("AdsDialog"));
        dialog.No();
        Engine.Frame();
        Assert.Empty(GameObject.FindGameObjectsWithTag("AdsDialog"));
        Assert.True(itemLock != null);

        dialog = TapItem(itemLock);
        dialog.Yes();
        Engine.Frame();
        Assert.True(Asked("rewarded video asked, type 1"));
        // Agreeing only asks for the video; the lock and badge stay until it finishes.
        Assert.True(itemLock != null && badge != null);

        Ads.getInstance().OnVideoFinish("finished");
        Engine.Frame();
        Assert.True(itemLock == null && badge == null && dialog == null);
        Assert.Equal(0, PlayerPrefs.GetInt("fries_1_lock"));
        // With the pref at 0, a new lock adds no badge.
        item.AddComponent<ItemLock>();
        Engine.Frame();
        Assert.Equal(0, item.transform.childCount);
        NoErrors();
    }

    // The pointer's press and release over the item: the canvas raycast asks the item's filter each time.
    static AdsDialogControl TapItem(ItemLock item)
    {
        Engine.SetPointer(Vector3.zero, true);
        Engine.Frame();
        // On press the filter must answer false.
        Assert.False(item.IsRaycastLocationValid(Vector2.zero, Camera.main));
        Engine.SetPointer(Vector3.zero, false);
        Engine.Frame();
        item.IsRaycastLocationValid(Vector2.zero, Camera.main);
        Engine.Frame();
        // Last() is the newest dialog.
        return GameObject.FindGameObjectsWithTag("AdsDialog").Last().GetComponent<AdsDialogControl>();
    }
}
