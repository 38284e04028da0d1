/*
 * Plays the three potato kitchens on the test host by tapping, dragging, pressing and releasing
 * pieces, and checks each step's states, positions, sounds and final success. Each scene is built
 * under Ends(Root()), and its step component is wired to the next button, the success particle and
 * the finger fields. Its count rises by one as each step object finishes. Row, AllOn and AnyOn
 * build and inspect the cut pieces and lines, and Pops collects the oil pop clones the fryer
 * spawns.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The potato kitchens: wash the potatoes, cut the potatoes, fry the fries.
public class PotatoKitchenTests : Host
{
    // ---- wash the potatoes ----
    [Fact]
    public void WashingThreePotatoesBetweenTapOnAndOffShowsSuccess()
    {
        var root = Ends(Root());
        var steps = Make("steps", root);
        var water = Box("water", root, 300, 300, 100, 100);
        water.SetActive(false);
        var inWaterPos = Make("in_water_pos", root, 300, 300);
        var plate = Box("plate", root, 600, 300, 100, 100);
        // The tap is both the first and the last step object: water must be turned on before
        // washing and off after the third potato.
        var tap = Add<WaterControl>(Make("tap", root, 300, 450, 40, 40), "steps", steps, "water", water);
        var potatos = Make("potatos", root);
        var washers = new WashPotato[3];
        var bars = new Slider[3];
        var dirts = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            // Slots are 120 apart from x 100, so slot 1 is at (220, 100), where a refused drag
            // sends potato 1 back.
            var p = Piece("potato", Make("slot_" + i, potatos, 100 + 120 * i, 100), 0, 0, 30, 30);
            dirts[i] = Add<Image>(Make("dirt", p));
            bars[i] = Add<Slider>(Off("bar", root));
            // outWaterPos is the potato's own slot, so a drop that is not accepted returns it
            // there.
            washers[i] = Add<WashPotato>(p, "steps", steps, "outWaterPos", p.transform.parent.gameObject, "inWaterPos", inWaterPos,
                "donePos", Make("done_" + i, plate, -30 + 30 * i, 0), "inWaterSpite", Off("in_water", root), "dirtSpite", dirts[i].gameObject,
                "slider", bars[i].gameObject, "potatos", potatos, "finger", finger);
        }
        // The count rises by one per finished object: the tap makes it 1, potato i makes it i + 2,
        // and the closing tap makes it 5.
        var step = Add<WashStep>(steps, "stepObjs", new[] { tap.gameObject, washers[0].gameObject, washers[1].gameObject, washers[2].gameObject, tap.gameObject },
            "water", water, "potatos", potatos, "NextSceneBtn", next, "SuccessParticle", success, "finger", finger);
        root.SetActive(true);
        Engine.Run(0.3f);
        Assert.NotEqual(Vector3.one, tap.transform.localScale);   // the tap pulses: its turn

        Tap(tap.gameObject, tap, "ChangeWater");
        Assert.True(water.activeSelf);
        Assert.Equal(Vector3.one, tap.transform.localScale);
        for (int i = 0; i < 3; i++)
        {
            var potato = washers[i];
            Drag(potato, water);
            Assert.Equal(WashPotato.inWater, potato.state);
            Assert.Equal(inWaterPos.transform.position, potato.transform.position);
            if (i == 0)
            {
                // One potato at a time; the tap is not for now.
                Assert.Equal(WashPotato.wait, washers[1].state);
                Drag(washers[1], water);
                Assert.Equal(new Vector3(220, 100, 0), washers[1].transform.position);
                Tap(tap.gameObject, tap, "ChangeWater");
                Assert.True(water.activeSelf);
            }
            Press(potato);
            Vector3 at = potato.transform.position, d = new Vector3(7, 7, 0);
            // Scrubbing is a held press moved back and forth by (7, 7), one frame per move, until
            // the potato leaves inWater; 1000 moves is the limit, and by move 200 the dirt should
            // be about half faded.
            for (int n = 0; potato.state == WashPotato.inWater; n++)
            {
                Assert.True(n < 1000, "the potato never got clean");
                MoveTo(potato, at + d * (n % 2 == 0 ? 1 : -1), frames: 1);
                if (n == 200) Assert.InRange(dirts[i].color.a, 0.2f, 0.8f);
            }
            // A clean potato has a full bar, fully faded dirt and has played the wash sound.
            Assert.True(bars[i].value == 1 && dirts[i].color.a <= 0 && Played("wash"));
            Release(potato);
            Drag(potato, plate);
            Assert.Equal(WashPotato.done, potato.state);
            // Each finished potato is parented to its own done point on the plate, child i.
            Assert.Equal(plate.transform.GetChild(i), potato.transform.parent);
            Engine.Frame();
            Assert.Equal(i + 2, step.count);
        }
        Assert.True(water.activeSelf);
        Tap(tap.gameObject, tap, "ChangeWater");
        Assert.False(water.activeSelf);
        Assert.Equal(5, step.count);
        Succeeds();
        NoErrors();
    }

    // ---- cut the potatoes ----
    // A group of n children spaced along (dx, dy); a line (w, h given) carries a collider.
    static GameObject Row(string name, GameObject parent, int n, string child, float dx, float dy, float w = 0, float h = 0)
    {
        var g = Make(name, parent);
        for (int k = 0; k < n; k++)
        {
            // Offsets are centred on the group: for n = 5 and dx = 20, k − 2 gives −40, −20, 0, 20
            // and 40.
            var c = Make(child + k, g, dx * (k - (n - 1) / 2f), dy * (k - (n - 1) / 2f), w, h);
            // Only cut lines get a collider, so the knife can be dragged onto them, and they start
            // hidden until the potato reaches the board.
            if (w > 0) { Add<BoxCollider2D>(c); c.SetActive(false); }
        }
        return g;
    }

    /// <summary>
    /// Enumerable.All is true for a group with no children, and Any is false.
    /// </summary>
    static bool AllOn(GameObject g) => Enumerable.Range(0, g.transform.childCount).All(k => g.transform.GetChild(k).gameObject.activeSelf);
    static bool AnyOn(GameObject g) => Enumerable.Range(0, g.transform.childCount).Any(k => g.transform.GetChild(k).gameObject.activeSelf);

    [Fact]
    public void CuttingThreePotatoesFourThenTwoLinesFillsThePlate()
    {
        var root = Ends(Root());
        var steps = Make("steps", root);
        var board = Make("board", root, 400, 300, 200, 200);
        var inBoard = Box("in_board_pos", root, 400, 300, 100, 100);
        var plate = Make("plate", root, 400, 600);
        for (int i = 0; i < 3; i++) Make("place_" + i, plate, -60 + 60 * i, 0);
        var knife = Add<CutKnife>(Piece("knife", root, 700, 300, 20, 80));
        var potatos = Make("potatos", root);
        var cutters = new CutPotato[3];
        var g = new GameObject[3, 6];   // first_cut, first_lines, first_done, second_cut, second_lines, second_done
        for (int i = 0; i < 3; i++)
        {
            var p = Piece("potato", Make("basket_" + i, potatos, 100, 100 + 100 * i), 0, 0, 40, 40);
            Make("whole", p);
            g[i, 0] = Row("first_cut", p, 5, "piece_", 20, 0);
            g[i, 1] = Row("first_lines", p, 4, "line_", 20, 0, 4, 60);
            g[i, 2] = Row("first_done", p, 5, "done_", 20, 0);
            g[i, 3] = Row("second_cut", p, 3, "piece_", 0, 20);
            g[i, 4] = Row("second_lines", p, 2, "line_", 0, 20, 60, 4);
            g[i, 5] = Row("second_done", p, 3, "done_", 0, 20);
            // The second-cut group starts 150 above the potato and is expected to move onto the
            // board once the first four cuts are done.
            g[i, 3].transform.localPosition = new Vector3(0, 150, 0);
            g[i, 0].SetActive(false);
            g[i, 3].SetActive(false);
            // Done pieces start hidden and appear only as cutting finishes.
            for (int k = 0; k < 5; k++) g[i, 2].transform.GetChild(k).gameObject.SetActive(false);
            for (int k = 0; k < 3; k++) g[i, 5].transform.GetChild(k).gameObject.SetActive(false);
            cutters[i] = Add<CutPotato>(p, "steps", steps, "inBasketPos", p.transform.parent.gameObject, "potatos", potatos,
                "first_cut_potatos", g[i, 0], "first_cut_lines", g[i, 1], "first_done_potatos", g[i, 2], "second_cut_potatos", g[i, 3],
                "second_cut_lines", g[i, 4], "second_done_potatos", g[i, 5],
                "knife", knife.gameObject, "borad", board.transform, "inPlatePos", plate.transform, "finger", finger);
        }
        var step = Add<CutStep>(steps, "stepObjs", cutters.Select(c => c.gameObject).ToArray(), "board", board, "potatos", potatos,
            "NextSceneBtn", next, "SuccessParticle", success, "finger", finger);
        root.SetActive(true);
        Engine.Frame();
        Drag(knife, inBoard);   // no potato on the board yet: the knife stays
        Assert.Equal(new Vector3(700, 300, 0), knife.transform.position);
        // A potato dropped short of the board goes back to its basket position and parent.
        Press(cutters[0]);      // dropped short of the board: back to its basket
        MoveTo(cutters[0], new Vector3(250, 100, 0));
        Release(cutters[0]);
        Assert.Equal(new Vector3(100, 100, 0), cutters[0].transform.position);
        Assert.Equal(potatos.transform.GetChild(0), cutters[0].transform.parent);

        for (int i = 0; i < 3; i++)
        {
            var potato = cutters[i];
            Drag(potato, inBoard);
            Assert.Equal(CutPotato.inBoard, potato.state);
            Assert.Equal(board.transform.position, potato.transform.position);
            Engine.Run(0.4f);
            for (int n = 0; n < 6; n++)
            {
                // Cuts 0 to 3 use the four first lines; cuts 4 and 5 use the two second lines,
                // which n % 4 maps to children 0 and 1.
                var line = g[i, n < 4 ? 1 : 4].transform.GetChild(n % 4).gameObject;
                Assert.True(line.activeSelf, "line " + n + " not shown");
                Drag(knife, line);
                Assert.False(line.activeSelf);
                // Each cut waits 2.6 s for its animation; after the last cut only 1.2 s is waited,
                // and the frame loop below covers the move to the plate.
                Engine.Run(n == 5 ? 1.2f : 2.6f);
                Assert.Equal(n + 1, potato.line_count);
                if (n == 3)
                {
                    // After four cuts every first done piece is on, although its group is still
                    // inactive, every first cut piece is off, and the second cut pieces sit on the
                    // board.
                    Assert.True(AllOn(g[i, 2]) && !g[i, 2].activeSelf && !AnyOn(g[i, 0]));
                    Assert.Equal(board.transform.position, g[i, 3].transform.position);
                }
            }
            // Steps one frame at a time until the count moves from i to i + 1, failing after 150
            // frames.
            for (int f = 0; step.count == i; f++)
            {
                Assert.True(f < 150, "the cut potato never reached the plate");
                Engine.Frame();
            }
            Assert.True(AllOn(g[i, 5]) && !AnyOn(g[i, 3]));
            Assert.Equal(plate.transform.GetChild(i).position, g[i, 5].transform.position);
            // Finished pieces sit at plate place i at half scale.
            Assert.Equal(new Vector3(0.5f, 0.5f, 1), g[i, 5].transform.localScale);
            Assert.Equal(plate.transform.GetChild(i), potato.transform.parent);
            Assert.Equal(CutPotato.done, potato.state);
            // The next potato becomes takeable only after this one is done.
            if (i < 2) Assert.Equal(CutPotato.inBasket, cutters[i + 1].state);
        }
        Assert.True(Played("cut"));
        Assert.Equal(new Vector3(700, 300, 0), knife.transform.position);
        Succeeds();
        NoErrors();
    }

    // ---- fry the fries ----
    static GameObject[] Pops(GameObject m) =>
        Enumerable.Range(0, m.transform.childCount).Select(k => m.transform.GetChild(k).gameObject).Where(c => c.name == "oil_pop(Clone)").ToArray();

    [Fact]
    public void FriesFriedFifteenSecondsAreScoopedOntoThePlate()
    {
        // The pop is made under a separate "prefabs" root and turned into a prefab, so only its
        // clones appear under the machine.
        var pop = Make("oil_pop", Root("prefabs"), 0, 0, 10, 10);
        Add<Image>(pop);
        Add<OilPopControl>(pop);
        Engine.MakePrefab(pop);
        var root = Ends(Root());
        var machine = Box("machine", root, 400, 300, 200, 100);
        Add<OilMachine>(machine, "popPrefab", pop);
        var inOil = Off("fries_in_oil", machine);
        var colors = new Image[3];
        for (int k = 0; k < 3; k++)
        {
            var piece = Make("fry", inOil, -40 + 40 * k, 0);
            Add<InOilAnimation>(piece);
            colors[k] = Add<Image>(Make("colour", piece));
            // Fries start at grey 0.5 and are expected to reach a red of 1 when frying ends.
            colors[k].color = new Color(0.5f, 0.5f, 0.5f, 1);
        }
        var bar = Add<Slider>(Off("bar", root));
        var plate = Box("plate", root, 700, 100, 100, 60);
        var spoonGo = Piece("spoonful", root, 700, 300, 30, 60);
        Add<Rigidbody2D>(spoonGo);
        var inSpoon = Make("in_spoonful", spoonGo, 0, 20);
        var friesInSpoon = Off("fries_in_spoonful", spoonGo, 0, 20);
        // At machine-local −300 the fries start at world (100, 300), since the machine is at (400,
        // 300), and they return there at the end.
        var friesGo = Piece("fries", machine, -300, 0, 40, 40);
        var half = Make("left_half", friesGo);
        Make("right_half", half);
        var spoon = Add<FryFriesSpoonful>(spoonGo, "fries", friesGo, "fries_in_spoonful", friesInSpoon, "machine", machine.transform, "plate", plate.transform);
        var fries = Add<FryFries>(friesGo, "spoonful", spoonGo, "inSpoonful", inSpoon, "machine", machine, "slider", bar.gameObject, "fries", inOil,
            "NextSceneBtn", next, "SuccessParticle", success, "finger", finger);
        root.SetActive(true);
        Engine.Frame();
        Assert.True(Played("stove"));

        Drag(fries, machine);
        Assert.Equal(FryFries.inOil, fries.state);
        Assert.Equal(new Vector3(390, 307, 0), friesGo.transform.position);
        Assert.True(inOil.activeSelf && !half.activeSelf && bar.gameObject.activeSelf);
        Assert.True(Played("frying"));
        Engine.Run(7.5f);
        // Halfway through, at t = 0.5, OutQuad gives 1 − 0.5² = 0.75; the colour follows the same
        // curve, 0.5 + 0.5 × 0.75 = 0.875.
        Assert.InRange(bar.value, 0.7f, 0.8f);   // OutQuad, the default ease
        Assert.InRange(colors[0].color.r, 0.85f, 0.9f);
        Assert.Contains(Pops(machine), p => p.GetComponent<Image>().sprite?.name.StartsWith("oil_pop_") == true);
        Assert.NotEqual(Vector3.one, spoonGo.transform.localScale);   // the spoon's turn
        Drag(spoon, friesGo);   // not fried yet: the spoon takes nothing and goes back
        Assert.Equal(FryFriesSpoonful.inBasket, spoon.state);
        Assert.Equal(new Vector3(700, 300, 0), spoonGo.transform.position);
        Engine.Run(7.3f);
        Assert.Equal(FryFries.fried, fries.state);
        Assert.False(bar.gameObject.activeSelf);
        Assert.Equal(1f, colors[2].color.r);

        // Once the fries are fried, the spoon takes them: the fries are parented to its
        // in_spoonful point, and the fries in oil are hidden.
        Drag(spoon, friesGo);
        Assert.Equal(FryFriesSpoonful.colleted, spoon.state);
        Assert.Equal(inSpoon.transform, friesGo.transform.parent);
        Assert.True(friesInSpoon.activeSelf && !inOil.activeSelf);
        // Dropping on the plate finishes both pieces: the fries go back under the machine at their
        // start with both halves shown, the spoon returns, and no audio source keeps playing.
        Drag(spoon, plate);
        Assert.Equal(FryFriesSpoonful.done, spoon.state);
        Assert.Equal(FryFries.done, fries.state);
        Assert.Equal(machine.transform, friesGo.transform.parent);
        Assert.Equal(new Vector3(100, 300, 0), friesGo.transform.position);
        Assert.True(half.activeSelf && half.transform.GetChild(0).gameObject.activeSelf && !friesInSpoon.activeSelf);
        Assert.Equal(new Vector3(700, 300, 0), spoonGo.transform.position);
        Assert.DoesNotContain(AudioManager.instance.GetComponentsInChildren<AudioSource>(), s => s.isPlaying);
        Succeeds();
        // Pops spawned during frying are expected to be gone once the scene succeeds.
        Assert.Empty(Pops(machine));
        NoErrors();
    }
}
