/*
 * Moves a draggable bun through states set via the state property. In outTable it bounces in a
 * loop while a hint finger slides from the bun to the rag, and the pointer handlers let the player
 * drag it, snapping it back on release. Touching the rag switches to inTable, which parks the bun
 * on the rag, swaps its child visuals, frees one waiting cooked sausage and starts a
 * sausage-to-bun hint. When that sausage touches the bun, the sausage is destroyed, the bun flies
 * to the plate and the mix step's count goes up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;
using UnityEngine.EventSystems;

public class HotdogBun : MonoBehaviour
{
    Vector3 oldPos = Vector3.zero;
    [SerializeField] GameObject steps;
    [SerializeField] GameObject sausages;
    [SerializeField] GameObject rag;
    [SerializeField] GameObject plate;

    /// <summary>
    /// Set on entering inTable; only a trigger from an object with exactly this name completes the
    /// bun. Stays null if no sausage was still waiting.
    /// </summary>
    Transform nowSausage;

    public const int wait = 0;
    public const int outTable = 1;
    public const int inTable = 2;
    public const int done = -1;

    int _state = wait;
    /// <summary>
    /// Every assignment runs the entry actions of the new value, even if it equals the current
    /// state; wait has none.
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
                case outTable:
                    DoAnimation();
                    break;
                case inTable:
                    GetComponent<BoxCollider2D>().offset = new Vector2(0, 50f);
                    GetComponent<BoxCollider2D>().size = new Vector2(300, 120);
                    // Stops the looping bounce built in DoAnimation.
                    seq.Kill();
                    AudioManager.instance.PlayShortClip("bun_place_2");
                    transform.position = rag.transform.position;
                    transform.GetChild(0).gameObject.SetActive(false);
                    transform.GetChild(1).gameObject.SetActive(false);
                    transform.GetChild(2).gameObject.SetActive(true);
                    transform.GetChild(3).gameObject.SetActive(true);
                    transform.GetChild(2).transform.localScale = Vector3.zero;
                    transform.GetChild(3).transform.localScale = Vector3.zero;
                    transform.GetChild(2).transform.DOScale(Vector3.one, 0.3f);
                    transform.GetChild(3).transform.DOScale(Vector3.one, 0.3f);
                    // Walks the children from last to first, so the highest-index waiting sausage
                    // is taken; clearing its isWait starts that sausage's bounce and lets it be
                    // dragged.
                    for(int i = sausages.transform.childCount -1;i >= 0;i--)
                    {
                        if(sausages.transform.GetChild(i).GetComponent<HotdogCookedSausage>().isWait)
                        {
                            sausages.transform.GetChild(i).GetComponent<HotdogCookedSausage>().isWait = false;
                            nowSausage = sausages.transform.GetChild(i);
                            break;
                        }
                    }
                    StartCoroutine("PlayerTipsSausage");
                    break;
                case done:
                    // Without the collider no further trigger events arrive, so contact cannot
                    // enter done again.
                    Destroy(GetComponent<BoxCollider2D>());
                    transform.GetChild(3).GetChild(0).gameObject.SetActive(true);
                    StopCoroutine("PlayerTipsSausage");
                    // Killing the finger tween fires its OnKill, which hides the finger.
                    tween.Kill();
                    // The number after the first underscore in the bun's name sets its plate
                    // offset: 1 gives (1*4-6, 6*1-5) = (-2, 1), 2 gives (2, 7). A name with no
                    // number there throws.
                    transform.DOMove(plate.transform.position + new Vector3(int.Parse(transform.name.Split('_')[1]) * 4 - 6, 6 * int.Parse(transform.name.Split('_')[1]) - 5, 0), 0.5f)
                             .SetAutoKill()
                             .OnKill(() =>
                             {
                                 // With auto-kill the move's completion kills the tween, so this
                                 // runs once as the bun lands.
                                 steps.GetComponent<HotdogMixStep>().count++;
                             });
                    transform.DOScale(new Vector3(0.5f, 0.5f, 1f), 0.5f);
                    break;
            }
        }
    }

    private void Start()
    {
        oldPos = transform.position;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "rag")
        {
            state = inTable;
        }
        // nowSausage is null before inTable, so sausage contact does nothing until then.
        if (nowSausage != null)
        {
            if (other.name == nowSausage.name)
            {
                Destroy(other.gameObject);
                state = done;
            }
        }
    }

    public void OnButtonDown()
    {
        if (state != outTable)
        {
            return;
        }
        // Resets scale so the drag isn't distorted mid-squash, then freezes the bounce by zeroing
        // its time scale and cancels the finger hint until release.
        GetComponent<RectTransform>().localScale = Vector3.one;
        seq.timeScale = 0;
        transform.GetChild(0).gameObject.SetActive(false);
        tween.Kill();
        finger.SetActive(false);
        StopCoroutine("PlayerTips");
        AudioManager.instance.PlayShortClip("button_down");
    }

    public void OnButtonStay()
    {
        if (state != outTable)
        {
            return;
        }
        GetComponent<RectTransform>().position = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 100));
    }

    public void OnButtonUp()
    {
        // Returns while the left button is still held. Once rag contact has switched to inTable,
        // release does nothing, so the bun stays on the rag.
        if (state != outTable || Input.GetMouseButton(0))
        {
            return;
        }
        seq.timeScale = 1;
        seq.Restart();
        transform.position = oldPos;
        transform.GetChild(0).gameObject.SetActive(true);

        AudioManager.instance.PlayShortClip("button_up");

        StartCoroutine("PlayerTips");
    }

    Sequence seq;
    void DoAnimation()
    {
        seq = DOTween.Sequence();
        // Squash, stretch and settle at 0.2 s each, then 1 s of rest; SetLoops(-1) repeats this
        // until killed.
        seq.Append(transform.DOScale(new Vector3(0.8f, 1.2f, 1f), 0.2f));
        seq.Append(transform.DOScale(new Vector3(1.2f, 0.8f, 1f), 0.2f));
        seq.Append(transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));
        seq.AppendInterval(1f);
        seq.SetLoops(-1);
        nowPointObj = rag;
        StartCoroutine("PlayerTips");
    }

    [SerializeField] public GameObject finger;
    GameObject nowPointObj;
    /// <summary>
    /// Endless loop: slide from bun to nowPointObj, wait for the slide plus 2 s, repeat.
    /// </summary>
    IEnumerator PlayerTips()
    {
        while (true)
        {
            float tweenTime = MoveFingerToShowHowToDo(this.transform.position, nowPointObj.transform.position);
            yield return new WaitForSeconds(tweenTime);
            yield return new WaitForSeconds(2f);
        }
    }

    IEnumerator PlayerTipsSausage()
    {
        while (true)
        {
            if(nowSausage != null)
            {
                float tweenTime = MoveFingerToShowHowToDo(nowSausage.position,  this.transform.position);
                yield return new WaitForSeconds(tweenTime);
            }
            yield return new WaitForSeconds(2f);
        }
    }

    Tween tween;
    float MoveFingerToShowHowToDo(Vector3 originPos, Vector3 targetPos)
    {
        // The old tween's OnKill hides the finger, so it must be killed before the finger is shown
        // again, or the new hint would be hidden.
        tween.Kill();
        finger.GetComponent<RectTransform>().position = originPos;
        finger.SetActive(true);
        // 20 units per second: a distance of 100 gives a 5 s slide, which the caller waits out.
        float tweenTime =  Vector3.Distance(originPos, targetPos) / 20;
        tween = finger.transform.DOMove(targetPos, tweenTime);
        tween.SetAutoKill()
             .OnKill(() =>
             {
                 finger.SetActive(false);
             });
        return tweenTime;
    }
}
