/*
 * Checks two meal screens: a chooser that saves its picks to PlayerPrefs and a wing end scene that
 * shows them, then a screenshot frame with its masks and a button that swaps sprites after a
 * cooldown. Each test builds its own object tree under Root(), sets component fields by name
 * through Add, activates the root, and then moves time forward with Engine.Frame or Engine.Run
 * before checking state. The only link between the chooser and the end scene is the saved choices,
 * because the end scene is built only when it loads.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MealTests : Host
{
    [Fact]
    public void ChosenMealIsSavedAndShownAtTheWingMealsEnd()
    {
        var root = Root();
        Image Shown(string name, string sprite)
        {
            // Each preview starts with a sprite from Sprite/, and the first frame is expected to
            // save that choice, as the bucket_1 check shows.
            var image = Add<Image>(Make(name, root));
            image.sprite = Load("Sprite/" + sprite);
            return image;
        }
        GameObject[] Items(string name, params float[] heights)
        {
            var items = new GameObject[heights.Length];
            // Every item is 50 wide with the given height, and those heights drive the content
            // size checks below.
            for (int i = 0; i < heights.Length; i++) items[i] = Make(name + i, root, 0, 0, 50, heights[i]);
            return items;
        }
        var content = Make("content", root);
        var list = Add<ChangeListType>(Make("list", root), "bucketSprite", Shown("bucket", "bucket_1"), "snacksSprite", Shown("snack", "snack_1"),
            "saucesSprite", Shown("sauce", "sauce_1"), "food", Shown("food", "sliced_bun"), "content", content,
            "buckets", Items("bucket_item", 100, 100), "snacks", Items("snack_item", 60, 60, 60), "sauces", Items("sauce_item", 40));
        root.SetActive(true);
        Engine.Frame();
        Assert.Equal("bucket_1", PlayerPrefs.GetString("bucket"));
        // 260 is the two bucket items of height 100 plus 30 per item, 2 × 100 + 2 × 30; the snack
        // tab gives 3 × 60 + 3 × 30 = 270.
        Assert.Equal(260, content.GetComponent<RectTransform>().sizeDelta.y);
        // Only the current tab's items are active, and GameObject.Find does not return inactive
        // objects, so snack items are not found yet.
        Assert.False(GameObject.Find("snack_item0") != null);

        // Tab index 1 is the snacks, so snack items appear and bucket items go away.
        Tap(Make("snack_tab", null), list, "ChangType", 1);
        Assert.Equal(270, content.GetComponent<RectTransform>().sizeDelta.y);
        Assert.True(GameObject.Find("snack_item0") != null && GameObject.Find("bucket_item0") == null);
        list.ChangBucketSprite(Load("Sprite/bucket_2"));
        list.ChangSnacksSprite(Load("Sprite/snack_2"));
        list.ChangSaucesSprite(Load("Sprite/sauce_2"));
        // Changing a choice also resizes its preview to the new sprite's rect size.
        Assert.Equal(Load("Sprite/snack_2").rect.size, GameObject.Find("snack").GetComponent<RectTransform>().sizeDelta);

        GameObject rays = null, smoke = null;
        WingEnd end = null;
        Engine.OnSceneLoad = name =>
        {
            var scene = Root();
            rays = Make("rays", scene);
            smoke = Make("smoke", scene);
            // Rays and smoke start hidden so the test can see WingEnd switch them on later.
            rays.SetActive(false);
            smoke.SetActive(false);
            end = Add<WingEnd>(Make("meal", scene), "bucketSprite", Add<Image>(Make("b", scene)), "snacksSprite", Add<Image>(Make("s", scene)),
                "saucesSprite", Add<Image>(Make("c", scene)), "rays", rays, "smoke", smoke);
            scene.SetActive(true);
        };
        SceneManager.LoadScene("Wing_End");
        // At 0.5 s the saved sprites are shown but the rays are still off; at 1.1 s the meal has
        // grown to 1.2 and the effects and the end sound have started.
        Engine.Run(0.5f);
        Assert.Equal("bucket_2", GameObject.Find("b").GetComponent<Image>().sprite.name);
        Assert.Equal(Load("Sprite/sauce_2").rect.size, GameObject.Find("c").GetComponent<RectTransform>().sizeDelta);
        Assert.False(rays.activeSelf);
        Engine.Run(0.6f);
        Assert.Equal(new Vector3(1.2f, 1.2f, 1), end.transform.localScale);
        Assert.True(rays.activeSelf && smoke.activeSelf && Played("end"));
        NoErrors();
    }

    [Fact]
    public void ScreenshotShowsTheCameraPictureInTheFrame()
    {
        // The expected 1137 × 640 keeps the 1280 × 720 ratio at a height of 640: 640 × 1280 / 720
        // = 1137.8, cut down to 1137.
        Screen.width = 1280;
        Screen.height = 720;
        var root = Root();
        var frame = Make("frame", root);
        Add<Image>(frame);
        var printer = Add<PrintScreen>(Make("printer", root), "showImage", frame);
        var mask = Add<PirntScreenMask>(Make("mask", root));
        var flash = Add<MaskControl>(Make("flash", root));
        Sprite a = Load("Sprite/egg_1"), b = Load("Sprite/egg_2");
        var button = Add<ShowBtnImageControl>(Make("button", root), "cd", 0.5f, "oldSprite", a, "swapSprite", b);
        Add<Image>(button.gameObject).sprite = a;
        root.SetActive(true);

        var culture = CultureInfo.CurrentCulture;
        // The capture runs under a culture whose decimal separator is a comma, so the checked
        // sizes must not depend on the current culture; finally restores the culture for other
        // tests.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try { printer.PrintScreenAndShow(); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal(new Vector2(1137, 640), frame.GetComponent<Image>().sprite.rect.size);
        Assert.Equal(new Vector2(1137, 640), frame.GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(new Vector3(0.8f, 0.8f, 1), frame.transform.localScale);

        mask.HideMask();
        flash.HideMask();
        Assert.False(mask.gameObject.activeSelf || flash.gameObject.activeSelf);
        mask.ShowMask();
        flash.ShowMask();
        Assert.True(mask.gameObject.activeSelf && flash.gameObject.activeSelf);

        // The second click comes inside the 0.5 s cooldown and is ignored, so the sprite stays on
        // b; a click after 0.6 s swaps it back to a.
        button.OnBtnClick();
        button.OnBtnClick();
        Assert.Equal(b, button.GetComponent<Image>().sprite);
        Engine.Run(0.6f);
        button.OnBtnClick();
        Assert.Equal(a, button.GetComponent<Image>().sprite);
        NoErrors();
    }
}
