using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The hotdog kitchens: slice the buns, fry the sausages, assemble the hotdogs, toppings carried to the end.
public class HotdogKitchenTests : Host
{
    // ---- slice the buns ----
    [Fact]
    public void EachBunOpensOnTheBoardIsCutAlongItsFifteenLinesAndMovesAside()
    {
        var root = Ends(Root());
        var rag = Box("rag", root, 0, 0, 200, 100);
        var knifeGo = Piece("knife", root, -300, 0, 20, 20);
        var canvas = Add<Canvas>(knifeGo);
        var knife = Add<KnifeControl>(knifeGo);
        var buns = new BunControl[2];
        // Built from last to first, so bun 1 exists when bun 0 names it as its next bun.
        for (int i = 1; i >= 0; i--)
        {
            var go = Piece("bun_" + i, root, 300, -200 - 150 * i, 60, 40);
            var bun = Off("bun", go);
            Add<Image>(bun);
            Make("top", bun);
            var lines = Box("black_line", bun, 0, 0, 160, 40);
            // 15 lines at x = -70 to 70, 10 apart.
            for (int j = 0; j < 15; j++) Add<Image>(Box("one_line", lines, -70 + 10 * j, 0, 4, 40));
            Make("shadow_in_plate", go);
            Make("bun_in_plate", go);
            buns[i] = Add<BunControl>(go, "nextBun", i == 0 ? buns[1].gameObject : null, "knife", knifeGo, "rag", rag,
                "blackLine", lines, "finger", finger, "NextSceneBtn", next, "SuccessParticle", success);
        }
        Add<StepStart>(Make("steps", root), "startObj", buns[0].gameObject);
        root.SetActive(true);
        Engine.Frame();
        // Only the first bun starts; the second waits its turn.
        Assert.Equal(new[] { BunControl.in_shelf, BunControl.wait }, buns.Select(b => b.state));

        for (int i = 0; i < 2; i++)
        {
            Drag(buns[i], rag);
            Assert.Equal(rag.transform.position, buns[i].transform.position);
            // Child 0 is the hint and child 1 is the bun; inside the bun, child 0 is the top and
            // child 1 the lines.
            Transform lines = buns[i].transform.GetChild(1).GetChild(1);
            int Shown() => Enumerable.Range(0, lines.childCount).Count(j => lines.GetChild(j).gameObject.activeSelf);
            // The lines appear over time: some by 0.6 s, all 15 by 2.1 s, and only then may the
            // knife cut.
            Engine.Run(0.6f);
            Assert.InRange(Shown(), 1, 14);
            Engine.Run(1.5f);
            Assert.Equal(15, Shown());
            Assert.Equal(KnifeControl.shouldDo, knife.state);

            Press(knife);
            MoveTo(knife, Vector3.zero, frames: 30);
            Assert.Equal(1, canvas.sortingOrder);
            // Passing a line removes it, so a cut halfway leaves 1 to 14.
            Assert.InRange(lines.childCount, 1, 14);
            // x 150 is past the last line at 70.
            MoveTo(knife, new Vector3(150, 0, 0), frames: 15);
            Release(knife);
            Assert.Equal(0, lines.childCount);
            // While held the knife's order is 1, and on release it goes back to 4 and to its
            // start.
            Assert.Equal(4, canvas.sortingOrder);
            Assert.Equal(new Vector3(-300, 0, 0), knifeGo.transform.position);
            Assert.Equal("sliced_bun", buns[i].transform.GetChild(1).GetComponent<Image>().sprite.name);
            Assert.False(lines.gameObject.activeSelf);
            Engine.Run(0.6f);
            // The cut bun moves aside to (250, -204 - 150 i); bun 1, for example, ends at (250,
            // -354).
            Assert.Equal(new Vector3(250, -204 - 150 * i, 0), buns[i].transform.position);
        }
        Assert.True(Played("bun_cutting"));
        Succeeds();
        NoErrors();
    }

    // ---- fry the sausages ----
    GameObject stoveGo, pan, oil, sausages, bar, handle;
    StoveBtn stove;
    OilBottle bottle;
    HotdogClamp clamp;
    HotdogSausage[] fried;

    void FryingScene()
    {
        var root = Ends(Root());
        var steps = Make("steps", root);
        pan = Box("pan", root, 0, 0, 200, 100);
        oil = Add<Image>(Make("oil", pan)).gameObject;
        sausages = Add<SetChildsTop>(Make("sausages", root, 300, 200)).gameObject;
        fried = new HotdogSausage[3];
        // Built from 2 down to 0, so the children read sausage_2, _1, _0.
        for (int n = 2; n >= 0; n--)
        {
            var s = Make("sausage_" + n, sausages, -100 + 100 * n, 0, 40, 20);
            Add<PolygonCollider2D>(s);
            // The browned layer starts transparent and reaches alpha 1 once fried.
            Add<Image>(Make("browned", s)).color = new Color(1, 1, 1, 0);
            fried[n] = Add<HotdogSausage>(s, "pan", pan);
        }
        stoveGo = Make("stove", root, -300, -300);
        Add<Image>(stoveGo).sprite = Load("Sprite/egg_1");
        stove = Add<StoveBtn>(stoveGo, "steps", steps, "sausages", sausages, "onImg", Load("Sprite/egg_2"));
        var bottleGo = Piece("oil_bottle", root, 300, -300, 40, 80);
        Make("cap", bottleGo);
        bottle = Add<OilBottle>(bottleGo, "steps", steps, "oil_in_pan", oil, "oilParticle", Off("drops", root));
        var clampGo = Box("clamp", root, -300, 200, 20, 20);
        Make("shadow", clampGo);
        var hold = Make("sausagePos", clampGo);
        handle = Make("handle", clampGo);
        Add<Image>(handle);
        Add<EventTrigger>(handle);
        bar = Off("bar", root);
        Add<Slider>(bar);
        clamp = Add<HotdogClamp>(clampGo, "steps", steps, "sausages", sausages, "sausagePos", (RectTransform)hold.transform,
            "pan", (RectTransform)pan.transform, "oil", oil, "slider", bar, "smoke", Off("smoke", root), "finger", finger);
        // The stove appears twice: turned on first and turned off last.
        Add<HotdogStep>(steps, "stepObjs", new[] { stoveGo, bottleGo, clampGo, stoveGo }, "oil", oil,
            "NextSceneBtn", next, "SuccessParticle", success, "finger", finger);
        root.SetActive(true);
        Engine.Frame();
    }

    void OilThePan()
    {
        Tap(stoveGo, stove, "ChangImage");
        Drag(bottle, pan);
        // Gives the oil time to be poured.
        Engine.Run(5.2f);
    }

    void Carry(HotdogSausage sausage, Vector3 to, Vector3? over = null)
    {
        Press(clamp, handle);
        if (over != null) MoveTo(clamp, over.Value, handle);
        // Reaching the sausage picks it up under the clamp's sausagePos.
        MoveTo(clamp, sausage.transform.position, handle);
        Assert.Equal("sausagePos", sausage.transform.parent.name);
        MoveTo(clamp, to, handle);
        Release(clamp, handle);
    }

    /// <summary>
    /// Index 8 is the digit after "sausage_".
    /// </summary>
    string Order() => string.Concat(Enumerable.Range(0, 3).Select(i => sausages.transform.GetChild(i).name[8]));

    string Sprite => stoveGo.GetComponent<Image>().sprite.name;

    [Fact]
    public void SausagesFryInTheOiledPanUntilTheStoveIsTurnedOff()
    {
        FryingScene();
        OilThePan();
        Assert.Equal("egg_2", Sprite);
        Assert.True(Played("stove"));
        Assert.True(Played("oil_pouring"));
        Assert.Equal(Vector3.one, oil.transform.localScale);
        Assert.Equal(new Vector3(300, -300, 0), bottle.transform.position);
        Assert.Equal(Quaternion.Euler(0, 0, 0), bottle.transform.rotation);

        for (int n = 0; n < 2; n++)
        {
            Carry(fried[n], pan.transform.position);
            Assert.True(fried[n].inPan);
            // Each sausage gets its own spot: sausage 0 at the pan plus (-1, 0), sausage 1 at the
            // pan plus (1, 5).
            Assert.Equal(pan.transform.position + new Vector3(2 * n - 1, 5 * n, 0), fried[n].transform.position);
        }
        // The bar shows only once all three are in the pan.
        Assert.False(bar.activeSelf);
        Carry(fried[2], pan.transform.position);
        // Carrying does not change the sibling order.
        Assert.Equal("210", Order());
        Assert.True(bar.activeSelf);
        // Once frying starts, the clamp's handle takes no more drags.
        Assert.Null(handle.GetComponent<EventTrigger>());
        Vector3 at = fried[1].transform.localPosition;
        Engine.Run(0.25f);
        Assert.NotEqual(at, fried[1].transform.localPosition);
        Assert.InRange(bar.GetComponent<Slider>().value, 0.01f, 0.1f);
        Assert.True(Played("frying"));

        // A tap during frying leaves the stove on.
        Tap(stoveGo, stove, "ChangImage");
        Assert.Equal("egg_2", Sprite);
        Engine.Run(10);
        Assert.False(bar.activeSelf);
        Assert.Equal(1f, fried[1].transform.GetChild(0).GetComponent<Image>().color.a);
        Assert.Equal(0f, oil.GetComponent<Image>().color.a);
        // Frying alone does not end the kitchen; the stove must be turned off.
        Assert.False(success.activeSelf);

        Tap(stoveGo, stove, "ChangImage");
        Assert.Equal("egg_1", Sprite);
        at = fried[1].transform.localPosition;
        Engine.Run(1);
        // With the stove off, the sausages stop moving.
        Assert.Equal(at, fried[1].transform.localPosition);
        Succeeds();
        NoErrors();
    }

    [Fact]
    public void ASausageLetGoOffThePanGoesBackInOrder()
    {
        FryingScene();
        OilThePan();
        // The pointer passes here on the way.
        var over = new Vector3(300, 300, 0);
        Carry(fried[1], new Vector3(-300, 0, 0), over);
        Assert.False(fried[1].inPan);
        // The sausage returns to its own place, here (300 + 0, 200), and keeps its sibling order.
        Assert.Equal(new Vector3(300, 200, 0), fried[1].transform.position);
        Assert.Equal("210", Order());
        Carry(fried[1], pan.transform.position, over);
        Assert.True(fried[1].inPan);
        NoErrors();
    }

    // ---- assemble the hotdogs ----
    [Fact]
    public void EachBunOpensOnTheBoardTakesASausageAndGoesToThePlate()
    {
        var root = Ends(Root());
        var steps = Make("steps", root);
        var rag = Box("rag", root, 0, 0, 100, 60);
        var plate = Make("plate", root, -300, 300);
        var sausages = Make("sausages", root, -300, -300);
        var cooked = new HotdogCookedSausage[2];
        // Sausage 0 sits at (-300, -300) and sausage 1 at (-450, -300).
        for (int n = 0; n < 2; n++) cooked[n] = Add<HotdogCookedSausage>(Piece("cooked_" + n, sausages, -150 * n, 0, 60, 20));
        var buns = new HotdogBun[2];
        for (int n = 0; n < 2; n++)
        {
            // Children: the hint, "closed", "back", then "front" holding the sausage.
            var go = Piece("bun_" + n, root, 300, -300 - 150 * n, 80, 40);
            Make("closed", go);
            Off("back", go);
            Off("sausage", Off("front", go));
            buns[n] = Add<HotdogBun>(go, "steps", steps, "sausages", sausages, "rag", rag, "plate", plate, "finger", finger);
        }
        Add<HotdogMixStep>(steps, "stepObjs", buns.Select(b => b.gameObject).ToArray(), "NextSceneBtn", next, "SuccessParticle", success);
        root.SetActive(true);
        Engine.Frame();
        // Only the first bun starts; the second waits.
        Assert.Equal(new[] { HotdogBun.outTable, HotdogBun.wait }, buns.Select(b => b.state));

        for (int n = 0; n < 2; n++)
        {
            // The sausages are used last first.
            var sausage = cooked[1 - n];
            Drag(sausage, rag);
            // Dropped on the rag before a bun is there, the sausage goes back to its start.
            Assert.Equal(new Vector3(-300 - 150 * (1 - n), -300, 0), sausage.transform.position);
            Drag(buns[n], rag);
            Transform bun = buns[n].transform;
            Assert.Equal(rag.transform.position, bun.position);
            Assert.False(bun.GetChild(1).gameObject.activeSelf);
            Assert.True(bun.GetChild(2).gameObject.activeSelf && bun.GetChild(3).gameObject.activeSelf);
            Engine.Run(0.1f);
            // Once a bun is open, the sausage's scale starts to change.
            Assert.NotEqual(Vector3.one, sausage.transform.localScale);
            Drag(sausage, buns[n].gameObject);
            Assert.True(sausage == null);
            Assert.True(bun.GetChild(3).GetChild(0).gameObject.activeSelf);
            Engine.Run(0.6f);
            // Each bun gets its own place on the plate: bun 0 at (-6, -5) and bun 1 at (-2, 1).
            Assert.Equal(plate.transform.position + new Vector3(4 * n - 6, 6 * n - 5, 0), bun.position);
        }
        Succeeds();
        NoErrors();
    }

    // ---- toppings, carried to the end ----
    GameObject shown, rays, smoke;

    void EndScene(string name)
    {
        var root = Root();
        shown = Make("hotdogs", root);
        // The default hotdog is child 0, hidden.
        Off("default", shown);
        rays = Off("rays", root);
        smoke = Off("smoke", root);
        Add<ShowHotdog>(shown);
        Add<HotdogEnd>(shown, "rays", rays, "smoke", smoke);
        root.SetActive(true);
    }

    static string[] Sprites(GameObject layer) =>
        Enumerable.Range(0, layer.transform.childCount).Select(i => layer.transform.GetChild(i).GetComponent<Image>().sprite.name).ToArray();

    [Fact]
    public void ToppingsAreAddedAndUndoneByTabAndTheHotdogIsCarriedToTheEnd()
    {
        var root = Root();
        var hotdog = Make("hotdog", root);
        GameObject back = Make("back", hotdog), mid = Make("mid", hotdog), front = Make("front", hotdog);
        string[] kinds = { "salad", "cheese", "sauce" };
        var tabs = kinds.Select(k => Make(k + "s", root)).ToArray();
        for (int t = 0; t < 3; t++)
        {
            Add<ShowFoodTypes>(tabs[t]);
            // The items are named after their kind plus 1 to 3.
            for (int i = 1; i <= 3; i++) Make(kinds[t] + "_" + i, tabs[t]);
        }
        var done = Add<HotdogDone>(hotdog, "saladBtns", tabs[0], "cheeseBtns", tabs[1], "sauceBtns", tabs[2],
            "front", front, "mid", mid, "back", back);
        var button = Make("button", root);
        // Items are counted from 1.
        GameObject Item(int t, int i) => tabs[t].transform.GetChild(i - 1).gameObject;
        root.SetActive(true);
        Engine.Frame();
        Assert.Equal(new[] { true, false, false }, tabs.Select(t => t.activeSelf));
        Assert.False(Item(0, 3).activeSelf);
        Engine.Run(0.3f);
        // The third item shows only after 0.3 s.
        Assert.True(Item(0, 3).activeSelf);

        Tap(Item(0, 2), done, "AddSalad");
        Tap(Item(0, 1), done, "AddSalad");
        // DeleteOnStep undoes the latest addition, so salad 2 is what remains.
        Tap(button, done, "DeleteOnStep");
        Tap(button, done, "ChangeFoodType", 1);
        Assert.Equal(new[] { false, true, false }, tabs.Select(t => t.activeSelf));
        Tap(Item(1, 3), done, "AddCheese");
        Tap(button, done, "ChangeFoodType", 2);
        Tap(Item(2, 1), done, "AddSauce");
        Tap(button, done, "DeleteOnStep");
        Engine.Run(0.5f);
        Assert.Equal(new[] { "front_02" }, Sprites(front));
        Assert.Equal(new[] { "back_02" }, Sprites(back));
        // The back layer takes the sprite's own size.
        Assert.Equal(Load("Sprite/back_02").rect.size, back.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(new[] { "mid_13" }, Sprites(mid));

        // Without this the end scene shows the default hotdog.
        done.Register();
        Engine.OnSceneLoad = EndScene;
        SceneManager.LoadScene("Hotdog_End");
        Engine.Frame();
        // Two frames let the load and the carried hotdog settle.
        Engine.Frame();
        Assert.True(tabs[0] == null);
        // The kept hotdog goes under the end scene's hotdogs, after the default, with its layers
        // as they were.
        Assert.Equal(hotdog.transform, shown.transform.GetChild(1));
        Assert.True(hotdog.activeSelf);
        Assert.False(shown.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(Vector3.one, hotdog.transform.localPosition);
        Assert.Equal(new[] { "front_02" }, Sprites(front));
        Assert.True(Played("end"));
        Assert.False(rays.activeSelf);
        Engine.Run(1.1f);
        // By 1.1 s the hotdog is scaled to 1.2 and the rays and smoke are showing.
        Assert.Equal(new Vector3(1.2f, 1.2f, 1), shown.transform.localScale);
        Assert.True(rays.activeSelf && smoke.activeSelf);
        NoErrors();
    }

    [Fact]
    public void TheEndSceneShowsTheDefaultHotdogWhenNoneWasKept()
    {
        // On a reset engine no hotdog has been kept.
        Engine.OnSceneLoad = EndScene;
        SceneManager.LoadScene("Hotdog_End");
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(1, shown.transform.childCount);
        Assert.True(shown.transform.GetChild(0).gameObject.activeSelf);
        NoErrors();
    }
}
