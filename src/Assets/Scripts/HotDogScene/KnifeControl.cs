/*
 * Controls a draggable knife for cutting a bun: setting state to shouldDo starts an idle squash
 * loop, and the pointer handlers let the player drag it. Each trigger with a "one_line" object
 * that has an Image decrements line_count and destroys that object. When line_count reaches zero,
 * the knife returns to its start, stops animating and marks nowBun done. Crossing "black_line"
 * changes its canvas sorting order and plays a looping cutting sound until it leaves.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class KnifeControl : MonoBehaviour
{
    [HideInInspector]
    public GameObject nowBun;

    Vector3 oldPos = Vector3.zero;

    /// <summary>
    /// State codes: wait and done (-1) make the press and release handlers return early, and only
    /// shouldDo allows dragging.
    /// </summary>
    public const int wait = 0;
    public const int shouldDo = 1;
    public const int done = -1;

    int _state;
    public int state
    {
        set
        {
            _state = value;
            switch (_state)
            {
                case wait:
                    break;
                case shouldDo:
                    DoAnimation();
                    break;
            }
        }
        get
        {
            return _state;
        }
    }

    /// <summary>
    /// Remaining cut marks before the bun counts as cut; begins at 15.
    /// </summary>
    int _line_count = 15;

    Transform shadow;
    Vector3 oldScale;
    Sequence seq;
    void Start()
    {
        oldPos = transform.position;
        shadow = transform.GetChild(0);
    }
    public int line_count
    {
        get
        {
            return _line_count;
        }
        set
        {
            _line_count = value;
            // Only exactly zero finishes the cut, and nowBun must be assigned before this happens.
            if (_line_count == 0)
            {
                state = wait;
                GetComponent<RectTransform>().position = oldPos;
                seq.Kill();
                GetComponent<RectTransform>().localScale = Vector3.one;
                shadow.gameObject.SetActive(true);
                nowBun.GetComponent<BunControl>().state = BunControl.done;
            }
        }
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "one_line" && other.GetComponent<Image>() != null)
        {
            line_count--;
            // Destroying the mark ensures that each one is counted only once.
            Destroy(other.gameObject);
        }
        if (other.name == "black_line")
        {
            this.GetComponent<Canvas>().sortingOrder = 1;
            AudioManager.instance.PlayLongClip("bun_cutting", true);
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.name == "black_line")
        {
            this.GetComponent<Canvas>().sortingOrder = 4;
            AudioManager.instance.StopLongClip("bun_cutting");
        }
    }
    public void OnButtonDown()
    {
        if (state == done || state == wait)
            return;
        if (state == shouldDo && Input.GetMouseButton(0))
        {
            // Saves the bobbing scale for the release and freezes the loop by zeroing its time
            // scale instead of killing it.
            oldScale = GetComponent<RectTransform>().localScale;
            GetComponent<RectTransform>().localScale = Vector3.one;
            seq.timeScale = 0;
            shadow.gameObject.SetActive(false);
            AudioManager.instance.PlayShortClip("button_down");
        }
    }
    public void OnButtonStay()
    {
        // Follows the pointer; the z offset of 100 sets the depth that ScreenToWorldPoint uses.
        if (state == shouldDo && Input.GetMouseButton(0))
            GetComponent<RectTransform>().position = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 100));
    }
    public void OnButtonUp()
    {
        if (state == done || state == wait)
            return;
        if (state == shouldDo && !Input.GetMouseButton(0))
        {
            // Snaps back to the start and resumes the frozen loop.
            GetComponent<RectTransform>().position = oldPos;
            seq.timeScale = 1;
            GetComponent<RectTransform>().localScale = oldScale;
            shadow.gameObject.SetActive(true);
            AudioManager.instance.PlayShortClip("button_up");
        }
    }
    private void DoAnimation()
    {
        // A stretch, then an elastic squash and a two-second rest, looping until line_count
        // reaches zero.
        seq = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(0.9f, 1.1f, 1), 0.2f));
        seq.Append(transform.DOScale(new Vector3(1.05f, 0.95f, 1), 0.2f).SetEase(Ease.OutElastic));
        seq.AppendInterval(2);
        seq.SetLoops(-1);
    }
}
