/*
 * Drives three kitchen scenes (coating wings in egg and bread, frying wings, and cracking, salting
 * and stirring eggs) with simulated pointer input and engine time. Each test checks the states,
 * positions, sprites and sounds that result. Each scene builder wires parts together through named
 * field values and fills the test's fields. So a builder has to run before a test reads `bowlEgg`,
 * `bread`, `plate`, `bar`, `machine`, `handle`, `wingPos`, `slider` or `clamp`.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The wing and egg kitchens: coat the wings, fry the wings, mix the eggs.
public class WingKitchenTests : Host
{
    /// <summary>
    /// Creates a named child with a white Image. An alpha of 0 keeps a layer invisible until the
    /// script under test raises it, which is how coating progress is checked.
    /// </summary>
    static Image Img(string name, GameObject parent, float alpha = 1, Sprite sprite = null)
    {
        var image = Add<Image>(Make(name, parent));
        image.color = new Color(1, 1, 1, alpha);
        image.sprite = sprite;
        return image;
    }

    // Rubs (or stirs) back and forth around a point while the script still wants it.
    static void Rub(MonoBehaviour script, Vector3 at, System.Func<bool> more, int strokes = 200)
    {
        // Alternates 100 units right and left of the point, spending 4 frames per move. `more` is
        // checked before every stroke, so rubbing stops as soon as the state changes. The stroke
        // cap ends the loop even if it never does.
        for (int i = 0; i < strokes && more(); i++) MoveTo(script, at + new Vector3(i % 2 == 0 ? 100 : -100, 0, 0), frames: 4);
    }

    // ---- coat the wings ----
    Slider bar;
    /// <summary>
    /// Set by CoatingScene and read by the coating tests.
    /// </summary>
    GameObject bowlEgg, bread, plate;

    WingEggBread[] CoatingScene()
    {
        var root = Ends(Root());
        bowlEgg = Make("bowl_egg", root, 0, 300);
        Box("eggs_front", bowlEgg, 0, 0, 400, 160);
        bread = Box("bread", root, 400, 300, 200, 100);
        plate = Box("plate", root, -180, -370, 200, 300);
        bar = Add<Slider>(Off("bar", root));
        var steps = Make("steps", root);
        var wings = new WingEggBread[2];
        // Builds wing 1 first so wing 0 can take `wings[1].gameObject` as its next object. In
        // ascending order, `wings[1]` would still be null there.
        for (int i = 1; i >= 0; i--)
        {
            var go = Piece("wing_" + i, root, 100, -300 - 150 * i, 60, 40);
            wings[i] = Add<WingEggBread>(go, "nextGameObject", i == 0 ? wings[1].gameObject : null, "steps", steps,
                "wing_egg", Img("wing_egg", go, 0).gameObject, "wing_bread", Img("wing_bread", go, 0).gameObject,
                "bowl_bread", bread, "bowl_egg", bowlEgg, "plate", plate, "sliderBar", bar, "finger", finger);
        }
        // The step controller gets the wings in index order, so wing 0 goes first and wing 1
        // waits.
        Add<StepWingEggBread>(steps, "stepObjs", wings.Select(w => w.gameObject).ToArray(), "NextSceneBtn", next, "SuccessParticle", success);
        root.SetActive(true);
        // One frame lets the scene's components initialise before any input arrives.
        Engine.Frame();
        return wings;
    }

    /// <summary>
    /// Children 1 and 2 are the wing_egg and wing_bread images added in CoatingScene, after the
    /// piece's first child.
    /// </summary>
    static float Alpha(WingEggBread wing, int child) => wing.transform.GetChild(child).GetComponent<Image>().color.a;

    [Fact]
    public void EachWingIsRubbedInEggThenBreadAndRestsOnThePlate()
    {
        var wings = CoatingScene();
        Vector3 egg = bowlEgg.transform.position;
        Press(wings[0]);
        MoveTo(wings[0], egg);
        Assert.Equal(WingEggBread.shouldCoverEgg, wings[0].state);
        Assert.True(bar.gameObject.activeSelf);
        // After 10 strokes the coating is partway done. The egg layer's alpha follows the bar
        // value exactly.
        Rub(wings[0], egg, () => true, 10);
        Assert.InRange(bar.value, 0.1f, 0.9f);
        Assert.Equal(bar.value, Alpha(wings[0], 1));
        Assert.True(Played("spoon_mix"));
        Rub(wings[0], egg, () => wings[0].state == WingEggBread.shouldCoverEgg);
        Assert.Equal(WingEggBread.hadCoverEgg, wings[0].state);
        Assert.Equal(1f, bar.value);
        Assert.Equal(1f, Alpha(wings[0], 1));
        Assert.False(bar.gameObject.activeSelf);
        MoveTo(wings[0], bread.transform.position);
        Assert.Equal(WingEggBread.hadCoverBread, wings[0].state);
        Assert.Equal(1f, Alpha(wings[0], 2));
        Assert.True(Played("crumbs"));
        MoveTo(wings[0], plate.transform.position);
        Release(wings[0]);
        Assert.Equal(WingEggBread.done, wings[0].state);
        // The plate is at (-180, -370). Each wing rests 10 units above its starting height, so
        // wing 0 lands at -290 and wing 1 at -440.
        Assert.Equal(new Vector3(-180, -290, 0), wings[0].transform.position);
        // The EventTrigger is removed, so a finished wing stops taking input.
        Assert.Null(wings[0].GetComponent<EventTrigger>());
        Assert.True(wings[0].transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(WingEggBread.shouldDo, wings[1].state);

        Press(wings[1]);
        MoveTo(wings[1], egg);
        Rub(wings[1], egg, () => wings[1].state == WingEggBread.shouldCoverEgg);
        MoveTo(wings[1], bread.transform.position);
        MoveTo(wings[1], plate.transform.position);
        Release(wings[1]);
        Assert.Equal(new Vector3(-180, -440, 0), wings[1].transform.position);
        Succeeds();
        NoErrors();
    }

    [Fact]
    public void AWingWaitsItsTurnGoesBackWhenLetGoAndKeepsItsRubbedEgg()
    {
        var wings = CoatingScene();
        Vector3 egg = bowlEgg.transform.position;
        Press(wings[1]);
        MoveTo(wings[1], egg);
        Release(wings[1]);
        // Wing 1 dragged out of turn returns to its start and stays in wait.
        Assert.Equal(new Vector3(100, -450, 0), wings[1].transform.position);
        Assert.Equal(WingEggBread.wait, wings[1].state);

        Press(wings[0]);
        MoveTo(wings[0], new Vector3(300, 0, 0));
        Release(wings[0]);
        // Dropped away from the bowl, wing 0 snaps back to its start at (100, -300).
        Assert.Equal(new Vector3(100, -300, 0), wings[0].transform.position);

        Press(wings[0]);
        MoveTo(wings[0], egg);
        Rub(wings[0], egg, () => true, 10);
        MoveTo(wings[0], bread.transform.position);
        Assert.Equal(WingEggBread.shouldCoverEgg, wings[0].state);
        float rubbed = bar.value;
        Release(wings[0]);
        // Let go mid-coating, the wing goes back to the egg bowl rather than its start. The rub
        // progress is kept to two decimals.
        Assert.Equal(egg, wings[0].transform.position);
        Assert.Equal(rubbed, bar.value, 2);
        Press(wings[0]);
        Rub(wings[0], egg, () => wings[0].state == WingEggBread.shouldCoverEgg);
        Assert.Equal(WingEggBread.hadCoverEgg, wings[0].state);
        NoErrors();
    }

    // ---- fry the wings ----
    GameObject machine, handle, wingPos;
    Slider slider;
    ClampControl clamp;

    WingOil[] FryingScene()
    {
        var root = Ends(Root());
        // The pop template starts inactive and unparented. It is activated only once it has become
        // a prefab, so the template itself never runs in the scene.
        var pop = Off("pop", null);
        Add<Image>(pop);
        Add<OilPopControl>(pop);
        Engine.MakePrefab(pop).SetActive(true);
        machine = Box("machine", root, 0, 0, 300, 150);
        Add<OilMachine>(machine, "popPrefab", pop);
        plate = Box("plate", root, 0, -300, 500, 120);
        var wingsGo = Make("wings", root, 0, -300);
        Add<SetChildsTop>(wingsGo);
        slider = Add<Slider>(Off("slider", root));
        var steps = Make("steps", root);
        var clampGo = Box("clamp", root, 400, 0, 60, 100);
        Make("hand", clampGo);
        wingPos = Make("wingPos", clampGo, 0, -40);
        handle = Add<EventTrigger>(Img("handle", clampGo).gameObject).gameObject;
        // The tongs learn where held wings attach (wingPos) and where the plate is.
        clamp = Add<ClampControl>(clampGo, "steps", steps, "wings", wingsGo, "wingPos", wingPos.GetComponent<RectTransform>(),
            "plate", plate.GetComponent<RectTransform>(), "finger", finger);
        var wings = new WingOil[3];
        for (int i = 0; i < 3; i++)
        {
            var go = Piece("Wing_" + i, wingsGo, -150 + 150 * i, 0, 80, 50);
            // Each wing's child 1 is the meat image. Its child is the fried overlay, which starts
            // at alpha 0 and is shown as frying goes on.
            Img("fried", Img("meat", go).gameObject, 0);
            wings[i] = Add<WingOil>(go, "steps", steps, "wings", wingsGo, "wing_out_oil", new Sprite { name = "out_oil" },
                "wing_in_oil", new Sprite { name = "in_oil" }, "wing_out_fried", new Sprite { name = "out_fried" }, "wing_in_fried", new Sprite { name = "in_fried" });
        }
        // The clamp is appended after the three wings, making the tongs the last step.
        Add<WingOilStep>(steps, "stepObjs", wings.Select(w => w.gameObject).Append(clampGo).ToArray(),
            "oilMachine", machine, "slider", slider.gameObject, "finger", finger, "NextSceneBtn", next, "SuccessParticle", success);
        root.SetActive(true);
        Engine.Frame();
        return wings;
    }

    /// <summary>
    /// Reads the fried overlay's sprite name through the meat image.
    /// </summary>
    static string Fried(WingOil w) => w.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite.name;

    [Fact]
    public void ThreeWingsFryGoldenThenTheTongsTakeEachToThePlate()
    {
        var wings = FryingScene();
        // The wings' parent sits at the plate's height, so the starting positions double as the
        // places each wing should rest on the plate.
        Vector3[] onPlate = wings.Select(w => w.transform.position).ToArray();

        foreach (var w in wings)
        {
            Drag(w, machine);
            // Dragging the third wing in reports fried_in_oil at once, while the first two stay
            // in_oil.
            Assert.Equal(w == wings[2] ? WingOil.fried_in_oil : WingOil.in_oil, w.state);
            Assert.Equal("in_oil", w.transform.GetChild(1).GetComponent<Image>().sprite.name);
        }
        Assert.True(Played("frying"));
        // Five seconds in, the slider, the pops and each overlay's alpha all show partway
        // progress.
        Engine.Run(5);
        Assert.InRange(slider.value, 0.5f, 0.9f);
        var pops = machine.GetComponentsInChildren<OilPopControl>();
        Assert.InRange(pops.Length, 1, 45);
        Assert.Contains(pops, p => p.GetComponent<Image>().sprite?.name.StartsWith("oil_pop_") == true);
        Assert.All(wings, w => Assert.InRange(w.transform.GetChild(1).GetChild(0).GetComponent<Image>().color.a, 0.5f, 0.9f));
        // At least one wing has drifted from its oil spot while frying.
        Assert.Contains(wings, w => Vector3.Distance(w.transform.position, w.inOilPos) > 0.1f);
        // By 10.1 s frying has finished: the slider is hidden and the tongs are ready.
        Engine.Run(5.1f);
        Assert.False(slider.gameObject.activeSelf);
        Assert.Equal(ClampControl.shouldDo, clamp.state);

        for (int n = 0; n < 3; n++)
        {
            Press(clamp, handle);
            // Touching a fried wing with the tongs parents it to wingPos. That is how the held
            // wing is found on the next line.
            MoveTo(clamp, wings.First(w => w.state == WingOil.fried_in_oil).transform.position, handle);
            var held = wings.Single(w => w.transform.parent == wingPos.transform);
            MoveTo(clamp, plate.transform.position, handle);
            Release(clamp, handle);
            Assert.Equal(WingOil.done, held.state);
            // The wing ends at the spot recorded before frying, showing its fried-out sprite.
            Assert.Equal(onPlate[System.Array.IndexOf(wings, held)], held.transform.position);
            Assert.Equal("out_fried", Fried(held));
        }
        // With all three plated, the handle's EventTrigger is gone, so the tongs stop taking
        // input.
        Assert.Null(handle.GetComponent<EventTrigger>());
        Succeeds();
        NoErrors();
    }

    [Fact]
    public void AWingLetGoOffTheFryerGoesBackAndTheTongsPutBackAWingLetGoOffThePlate()
    {
        var wings = FryingScene();
        Press(wings[0]);
        MoveTo(wings[0], new Vector3(300, -100, 0));
        Release(wings[0]);
        // Dropped away from the fryer, the wing returns to (-150, -300).
        Assert.Equal(new Vector3(-150, -300, 0), wings[0].transform.position);
        foreach (var w in wings) Drag(w, machine);
        Press(clamp, handle);
        MoveTo(clamp, wings[0].transform.position, handle);
        Release(clamp, handle);
        // Before frying ends, the tongs take nothing and return to their start at (400, 0).
        Assert.Equal(new Vector3(400, 0, 0), clamp.transform.position);
        Engine.Run(10.1f);

        Press(clamp, handle);
        MoveTo(clamp, wings[0].transform.position, handle);
        var held = wings.Single(w => w.transform.parent == wingPos.transform);
        Assert.Equal("out_fried", Fried(held));
        // Released away from the plate, the held wing goes back under "wings" in the fried_in_oil
        // state. Its sprite becomes in_fried again.
        MoveTo(clamp, new Vector3(300, 200, 0), handle);
        Release(clamp, handle);
        Assert.Equal("wings", held.transform.parent.name);
        Assert.Equal(WingOil.fried_in_oil, held.state);
        Assert.Equal("in_fried", Fried(held));
        Engine.Run(0.5f);
        // Half a second later it is back near its oil spot, allowing for the frying drift.
        Assert.InRange(Vector3.Distance(held.transform.position, held.inOilPos), 0.1f, 12);
        NoErrors();
    }

    // ---- mix the eggs ----
    [Fact]
    public void ThreeEggsCrackTheSaltShakesAndStirringMixesThem()
    {
        var root = Ends(Root());
        var bowl = Box("bowl", root, 0, -130, 400, 300);
        // One hidden liquid layer per egg, each shown when that egg breaks.
        var liquids = Enumerable.Range(0, 3).Select(i => Off("liquid_" + i, bowl)).ToArray();
        var salted = Off("salt_in_bowl", bowl);
        var mixed = Add<Image>(Off("mixed", bowl)).gameObject;
        var particle = Off("particle", root);
        var bar = Add<Slider>(Off("bar", root));
        var eggs = new Egg[3];
        for (int i = 0; i < 3; i++)
        {
            var go = Piece("egg", root, -300 + 100 * i, 200, 60, 80);
            // The shell is child 1 of each egg, tilted 30 degrees.
            Img("shell", go).transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 30));
            eggs[i] = Add<Egg>(go, "bowl", bowl, "eggInBowl", liquids[i]);
        }
        var saltGo = Piece("salt", root, 200, 200, 40, 80);
        Img("shaker", saltGo);
        var salt = Add<SaltControl>(saltGo, "bowl", bowl, "eggInBowl", salted, "saltParticle", particle);
        var spoonGo = Piece("spoon", root, 300, 200, 40, 100);
        Img("spoon", spoonGo, 1, new Sprite { name = "spoon" });
        var spoon = Add<SpoonControl>(spoonGo, "sliderBar", bar, "bowl", bowl, "inBowlSpoon", new Sprite { name = "in" },
            "outBowlSpoon", new Sprite { name = "out" }, "eggInBowl", mixed);
        Add<StepControl>(bowl, "stepObjs", eggs.Select(e => e.gameObject).Append(saltGo).Append(spoonGo).ToArray(),
            "finger", finger, "NextSceneBtn", next, "SuccessParticle", success);
        root.SetActive(true);
        Engine.Frame();

        for (int i = 0; i < 3; i++)
        {
            // Each egg takes 3 s in total. It shows egg_1 on the drop and egg_4 at 0.9 s, then is
            // destroyed with its liquid shown by 1.3 s. A further 1.7 s passes before the next
            // step.
            var shell = eggs[i].transform.GetChild(1).GetComponent<Image>();
            Assert.Equal(Egg.shouldDo, eggs[i].state);
            Drag(eggs[i], bowl);
            Assert.Equal(Egg.done, eggs[i].state);
            Assert.Equal("egg_1", shell.sprite.name);
            Engine.Run(0.9f);
            Assert.Equal("egg_4", shell.sprite.name);
            Engine.Run(0.4f);
            // Comparing with null uses Unity's equality, which treats a destroyed object as null.
            Assert.True(eggs[i] == null && liquids[i].activeSelf);
            // After each egg breaks, the next egg is in wait and not yet shouldDo.
            if (i < 2) Assert.Equal(Egg.wait, eggs[i + 1].state);
            Engine.Run(1.7f);
        }
        Assert.Equal(SaltControl.shouldDo, salt.state);
        Drag(salt, bowl);
        Assert.Equal(SaltControl.done, salt.state);
        // After 2.5 s the salt has sounded, its particle and salted layer are shown at full scale,
        // and the shaker is back at (200, 200).
        Engine.Run(2.5f);
        Assert.True(Played("salt") && particle.activeSelf && salted.activeSelf);
        Assert.Equal(Vector3.one, salted.transform.localScale);
        Assert.Equal(new Vector3(200, 200, 0), saltGo.transform.position);
        Assert.Equal(SpoonControl.wait, spoon.state);
        // The spoon becomes usable only 0.5 s later.
        Engine.Run(0.5f);
        Assert.Equal(SpoonControl.shouldDo, spoon.state);

        Press(spoon);
        MoveTo(spoon, bowl.transform.position);
        Assert.Equal(SpoonControl.inbowl, spoon.state);
        Assert.True(mixed.activeSelf && bar.gameObject.activeSelf);
        // Entering the bowl swaps the separate egg and salt layers for the single mixed image.
        Assert.All(liquids.Append(salted), g => Assert.False(g.activeSelf));
        Rub(spoon, bowl.transform.position, () => true, 12);
        Assert.InRange(bar.value, 0.1f, 0.9f);
        // Midway through, the mixed image shows one of frames 1 to 5. Frame 6 comes only once the
        // spoon is destroyed and the bar is hidden.
        Assert.Matches("eggsInBowl_[1-5]", mixed.GetComponent<Image>().sprite.name);
        Rub(spoon, bowl.transform.position, () => spoon != null);
        Assert.True(spoon == null);
        Assert.Equal("eggsInBowl_6", mixed.GetComponent<Image>().sprite.name);
        Assert.False(bar.gameObject.activeSelf);
        Succeeds();
        NoErrors();
    }
}
