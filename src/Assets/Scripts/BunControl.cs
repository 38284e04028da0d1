/*
 * Drives one bun through three stages: drag to the table, slice along lines, then hand off to the
 * next bun. All stage changes go through the state setter. Dropping the shelved bun on the object
 * named "rag" sets in_table, which shows the table bun, pops it in, then reveals and pulses the
 * dashed lines and arms the knife. Setting done swaps in the sliced sprite and shrinks the bun
 * aside. When that tween ends, nextBun is put on the shelf, or, with no nextBun, the success
 * effects play. The tip coroutines share the hint finger through the tween field, and each new
 * hint kills the previous tween first.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class BunControl : MonoBehaviour
{
    [SerializeField]
    GameObject nextBun;
    [SerializeField]
    GameObject knife;
    [SerializeField]
    GameObject rag;
    [SerializeField]
    GameObject blackLine;

    /// <summary>
    /// Cached in Start by child index; see Start for the child order these fields need.
    /// </summary>
    Transform bun_in_plate;
    Transform shadow_in_plate;
    Transform bun;
    Transform shadow;

    // 麵包的狀態
    public const int wait = 0;
    public const int in_shelf = 1;
    public const int in_table = 2;
    public const int done = -1;

    // Player Tips
    Image[] lines;
    [SerializeField]
    public GameObject finger;
    Tween tween;

    [SerializeField]
    GameObject NextSceneBtn;
    [SerializeField]
    GameObject SuccessParticle;

    int _state;
    /// <summary>
    /// The setter runs its side effects on every assignment, even of the same value; assigning
    /// in_shelf again, for example, starts another PlayerTips coroutine.
    /// </summary>
    public int state
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;
            switch (_state)
            {
                case wait:
                    break;
                case in_shelf:
                    StartCoroutine("PlayerTips", rag);
                    break;
                case in_table:
                    // Stops the drag hint; the string form of StopCoroutine only stops coroutines
                    // started by that same name.
                    tween.Kill();
                    StopCoroutine("PlayerTips");

                    bun_in_plate.gameObject.SetActive(false);
                    shadow_in_plate.gameObject.SetActive(false);
                    bun.gameObject.SetActive(true);
                    shadow.gameObject.SetActive(true);
                    // Centres the bun on the rag wherever the drag happened to end.
                    this.transform.position = rag.transform.position;
                    AudioManager.instance.PlayShortClip("bun_place");
                    // The table bun and its shadow start at zero scale and grow to full size over
                    // 0.4 seconds.
                    bun.transform.localScale = Vector3.zero;
                    shadow.transform.localScale = Vector3.zero;

                    Tween scaleTween = bun.transform.DOScale(Vector3.one, 0.4f);
                    shadow.transform.DOScale(Vector3.one, 0.4f);
                    scaleTween.SetAutoKill();
                    // The line coroutines wait for this tween to be killed, which SetAutoKill
                    // makes happen on completion, so the lines appear only once the bun is full
                    // size.
                    scaleTween.OnKill(() =>
                    {
                        StartCoroutine("ShowBlackLine");
                        StartCoroutine("BlackLineAnimation");
                    });

                    // Lines are hidden here, before the 0.4 second tween ends, so ShowBlackLine
                    // can reveal them one by one; the lines array is kept for BlackLineAnimation
                    // and PlayerTipsKnife.
                    lines = blackLine.GetComponentsInChildren<Image>();
                    foreach (Image l in lines)
                    {
                        l.gameObject.SetActive(false);
                    }
                    break;
                case done:
                    StopCoroutine("ShowBlackLine");
                    StopCoroutine("BlackLineAnimation");
                    // Child 1 is the table bun (see Start); its own child 1 is hidden, and its
                    // image is replaced by the sliced sprite loaded from Resources.
                    this.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
                    transform.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/sliced_bun");
                    // Moves 50 left and 4 down from the position recorded in Start while shrinking
                    // to 0.3 over half a second.
                    Tween t = this.transform.DOMove(oldPos + new Vector3(-50, -4, 0), 0.5f);
                        this.transform.DOScale(new Vector3(.3f, .3f, 1), .5f);
                        tween.Kill();
                        t.SetAutoKill();
                        // When the move finishes, control passes down the chain: nextBun goes on
                        // the shelf, and a bun with no nextBun finishes the level.
                        t.OnKill(() =>
                        {
                            if (nextBun != null)
                            {
                                AudioManager.instance.PlayShortClip("bun_place_2");
                                nextBun.GetComponent<BunControl>().state = BunControl.in_shelf;
                            }
                            else
                                AllDone();

                        }
                    );

                    break;
            }
        }
    }
    Vector3 oldPos = Vector3.zero;
    void Start()
    {
        // Children must be in this order: 0 shadow, 1 table bun, 2 plate shadow, 3 plate bun; the
        // in_table and done cases depend on it.
        oldPos = transform.position;
        shadow = transform.GetChild(0);
        bun = transform.GetChild(1);
        shadow_in_plate = transform.GetChild(2);
        bun_in_plate = transform.GetChild(3);
    }

    System.Collections.IEnumerator ShowBlackLine()
    {
        // 讓黑線一個一個變成可見的
        for (int count = blackLine.transform.childCount - 1; count >= 0; count--)
        {
            AudioManager.instance.PlayShortClip("di");
            blackLine.transform.GetChild(count).gameObject.SetActive(true);
            yield return new WaitForSeconds(0.1f);
        }

        // After every line is shown, the hint switches to the knife, and the knife is given this
        // bun and a line_count of 15.
        StartCoroutine("PlayerTipsKnife");
        knife.GetComponent<KnifeControl>().state = KnifeControl.shouldDo;
        knife.GetComponent<KnifeControl>().line_count = 15;
        knife.GetComponent<KnifeControl>().nowBun = this.transform.gameObject;

    }

    /// <summary>
    /// Loops until stopped in the done case. Every 0.1 seconds it enlarges one line to 1.5 times
    /// for 0.2 seconds, walking from the last line to the first and wrapping around.
    /// </summary>
    System.Collections.IEnumerator BlackLineAnimation()
    {
        // 播放放大又縮小的動畫，由後往前
        int count = blackLine.transform.childCount - 1;
        while (true)
        {

            // Entries that compare equal to null, as destroyed Unity objects do, are skipped
            // without any wait.
            if (lines[count] != null)
            {
                lines[count].transform.localScale = Vector3.one * 1.5f;
                StartCoroutine("RecoverLinesScale", lines[count].transform);
                yield return new WaitForSeconds(0.1f);
            }
            count--;
            // With two or fewer children left under blackLine, each step also waits 2 seconds,
            // which slows the pulse.
            if (blackLine.transform.childCount <= 2)
                yield return new WaitForSeconds(2);

            if (count < 0)
                count = lines.Length - 1;
        }
    }
    System.Collections.IEnumerator RecoverLinesScale(Transform line)
    {
        yield return new WaitForSeconds(0.2f);
        if (line != null)
        {
            line.localScale = Vector3.one;
        }
    }

    // 按下時觸發
    public void OnButtonDown()
    {
        // Presses are ignored before the bun is shelved and after it is sliced.
        if (state == done || state == wait)
            return;
        if (state == in_shelf)
        {
            tween.Kill();
            StopCoroutine("PlayerTips");
            AudioManager.instance.PlayShortClip("button_down");
        }
    }
    public void OnButtonStay()
    {
        if (state == in_shelf)
        {
            // ScreenToWorldPoint reads z as the distance from the camera, so adding 100 places the
            // bun 100 units in front of it, under the pointer.
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 100));
            GetComponent<RectTransform>().position = pos;
        }
    }
    public void OnButtonUp()
    {
        if (state == done || state == wait)
            return;
        if (state == in_shelf)
        {
            // A release that did not reach the rag sends the bun back to its start and restarts
            // the hint.
            GetComponent<RectTransform>().position = oldPos;
            StartCoroutine("PlayerTips", rag);
            AudioManager.instance.PlayShortClip("button_up");
        }
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "rag")
        {
            state = in_table;
        }
    }

    // Player Tips
    System.Collections.IEnumerator PlayerTips(GameObject nowPointObj)
    {
        // Each cycle waits 2 seconds, then waits for the finger's full travel from the bun to the
        // target.
        while (true)
        {
            yield return new WaitForSeconds(2);
            float time = MoveFingerToShowHowToDo(transform.position, nowPointObj.transform.position);
            yield return new WaitForSeconds(time);
        }
    }
    System.Collections.IEnumerator PlayerTipsKnife()
    {
        while (true)
        {
            GameObject nowPointObj = null;
            // Points at the last line still present in lines, scanning from the end; if none
            // remain, only the 2 second wait runs.
            for (int count = lines.Length - 1; count >= 0; count--)
            {
                if (lines[count] != null)
                {
                    nowPointObj = lines[count].gameObject;
                    break;
                }
            }
            if (nowPointObj != null)
            {
                yield return new WaitForSeconds(MoveFingerToShowHowToDo(knife.transform.position, nowPointObj.transform.position));
            }
            yield return new WaitForSeconds(2);
        }
    }
    System.Collections.IEnumerator PlayerTipsInRag()
    {
        while (true)
        {
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(new Vector3(-10, 0, 0) + rag.transform.position, new Vector3(10, 0, 0) + rag.transform.position));
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(new Vector3(10, 0, 0) + rag.transform.position, new Vector3(-10, 0, 0) + rag.transform.position));
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(new Vector3(-10, 0, 0) + rag.transform.position, new Vector3(10, 0, 0) + rag.transform.position));
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(new Vector3(10, 0, 0) + rag.transform.position, new Vector3(-10, 0, 0) + rag.transform.position));
            yield return new WaitForSeconds(2);
        }
    }
    /// <summary>
    /// Returns the travel time at 30 units per second, e.g. a 300 unit gap gives 10 seconds.
    /// Killing the previous tween first fires its OnKill, which hides the finger before it is
    /// reused.
    /// </summary>
    float MoveFingerToShowHowToDo(Vector3 originPos, Vector3 targetPos)
    {
        tween.Kill();
        finger.GetComponent<RectTransform>().position = originPos;
        finger.SetActive(true);
        float time = Vector3.Distance(originPos, targetPos) / 30f;
        tween = finger.transform.DOMove(targetPos, time);
        tween.SetAutoKill();
        tween.OnKill(() => finger.SetActive(false));
        return time;
    }

    // 關卡完成
    public void AllDone()
    {
        AudioManager.instance.PlayShortClip("success");
        SuccessParticle.SetActive(true);
        // The next-scene button appears 2 seconds after the success effects.
        Invoke("ShowNextSceneBtn", 2);
    }

    void ShowNextSceneBtn()
    {
        NextSceneBtn.SetActive(true);
    }
}
