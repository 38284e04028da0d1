/*
 * Moves tongs that pick fried wings out of the oil and drop them on a plate. In shouldDo the tongs
 * loop a hop-and-squash sequence until pressed, then follow the pointer. Touching a wing grabs it
 * and pauses the wing's own sequence, and touching "plate" marks the held wing done and counts it.
 * Releasing elsewhere returns the held wing to the oil. At three plated wings the tongs stop
 * taking input and the step object's count advances. PlayerTips points from the tongs to a wing in
 * oil, and PlayerTipsPlate points from the held wing to the plate.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class ClampControl : MonoBehaviour
{
    [SerializeField]
    GameObject steps;
    [SerializeField]
    GameObject wings;
    [SerializeField]
    RectTransform wingPos;
    [SerializeField]
    RectTransform plate;

    // 夾子的三種狀態
    public const int wait = 0;
    public const int shouldDo = 1;
    public const int done = -1;

    int _state;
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
                case shouldDo:
                    // DoAnimation runs before count is reset; the count setter then picks
                    // nowPointObj, which PlayerTips reads only after its first 2 second wait.
                    DoAnimation();
                    count = 0;
                    break;
                case done:
                    seq.Kill();
                    break;
            }
        }
    }

    /// <summary>
    /// True while a wing is held; the setter switches the hint between the wing and the plate.
    /// </summary>
    private bool _isUsing;
    bool isUsing
    {
        get
        {
            return _isUsing;
        }
        set
        {
            _isUsing = value;

            if (isUsing == true)
            {
                StartCoroutine("PlayerTipsPlate");
            }
            else
            {
                // Also clears keyPlayerTips so the sequence's loop callback may start PlayerTips
                // again.
                StopCoroutine("PlayerTips");
                keyPlayerTips = false;
                finger.SetActive(false);
                StopCoroutine("PlayerTipsPlate");
            }
        }
    }

    Vector3 oldPos = Vector3.zero;
    void Start()
    {
        oldPos = this.GetComponent<RectTransform>().localPosition;
    }
    bool followMouse;
    GameObject nowWing;
    Sequence seq;
    public void OnClick()
    {
        if (state != shouldDo)
            return;
        this.GetComponent<RectTransform>().localScale = Vector3.one;
        this.GetComponent<RectTransform>().rotation = Quaternion.Euler(Vector3.zero);
        followMouse = true;
        // A timeScale of 0 freezes the idle sequence without losing it; OnButtonUp sets it back to
        // 1 and restarts it.
        seq.timeScale = 0;
        this.transform.GetChild(0).gameObject.SetActive(false);
        tween.Kill();
        finger.SetActive(false);
        StopCoroutine("PlayerTips");
        keyPlayerTips = false;
        AudioManager.instance.PlayShortClip("button_down");
    }
    public void OnButtonUp()
    {
        // A release is ignored while the left mouse button still reads as held.
        if (state != shouldDo || Input.GetMouseButton(0))
            return;
        this.GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0, 0, 25));
        this.GetComponent<RectTransform>().localScale = new Vector3(.7f, .7f, 1);
        followMouse = false;
        seq.timeScale = 1;
        // Restarts the idle loop from the beginning, so the hop plays again and its start callback
        // can re-arm the hint.
        seq.Restart(true, -1);
        this.transform.localPosition = oldPos;
        this.transform.GetChild(0).gameObject.SetActive(true);
        AudioManager.instance.PlayShortClip("button_up");
        // A wing dropped anywhere but the plate goes back to its recorded oil position, its oil
        // sequence resumes, and it shows the in-oil sprite.
        if (isUsing)
        {
            isUsing = false;
            nowWing.transform.SetParent(wings.transform);
            nowWing.transform.position = nowWing.GetComponent<WingOil>().inOilPos;
            nowWing.transform.rotation = Quaternion.Euler(Vector3.zero);
            nowWing.transform.localScale = new Vector3(.7f, .7f, 1);
            nowWing.GetComponent<WingOil>().wingOil.timeScale = 1;
            nowWing.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = nowWing.GetComponent<WingOil>().wing_in_fried;
        }
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        // The part of the name before the first underscore must be "Wing", e.g. "Wing_2"; while
        // one wing is held, others are ignored.
        if(other.name.Split('_')[0] == "Wing" && !isUsing)
        {
            AudioManager.instance.PlayShortClip("tong");
            isUsing = true;
            other.transform.position = wingPos.position;
            other.transform.SetParent(wingPos);
            nowWing = other.gameObject;
            // Pausing the wing's own sequence stops its frying from advancing while it is held.
            nowWing.GetComponent<WingOil>().wingOil.timeScale = 0;
            nowWing.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = nowWing.GetComponent<WingOil>().wing_out_fried;
        }
        if(other.name == "plate" && isUsing)
        {
            nowWing.transform.SetParent(wings.transform);
            nowWing.GetComponent<WingOil>().state = WingOil.done;
            // count is raised before isUsing is cleared, so the count setter picks the next wing
            // in oil before the plate hint stops.
            count++;
            isUsing = false;
        }
    }
    void DoAnimation()
    {
        seq = DOTween.Sequence();
        // The up and down moves are inserted at 0 and 0.2 seconds. The Appends then start at 0.4,
        // giving 0.6 seconds of squash and a 1 second pause, so each loop lasts 2 seconds.
        seq.Insert(0, transform.DOBlendableLocalMoveBy(new Vector3(0, 50, 0), .2f).SetEase(Ease.OutCubic));
        seq.Insert(.2f, transform.DOBlendableLocalMoveBy(new Vector3(0, -50, 0), .2f).SetEase(Ease.InCubic));
        seq.Append(
        transform.DOScale(new Vector3(.56f, .84f, 1), .2f));
        seq.Append(
        transform.DOScale(new Vector3(.84f, .56f, 1), .2f));
        seq.Append(
        transform.DOScale(new Vector3(.7f, .7f, 1), .2f));
        seq.AppendInterval(1f);
        // Runs at the start of every loop; keyPlayerTips stops it from starting a second
        // PlayerTips while one is running.
        seq.InsertCallback(
        0, () =>
        {
            if (!keyPlayerTips)
                StartCoroutine("PlayerTips");
        });

        // -1 loops forever, until the sequence is killed in the done state or at three wings.
        seq.SetLoops(-1);
    }

    void Update()
    {
        if (state == wait || state == done)
            return;
        if (followMouse)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 100));
            GetComponent<RectTransform>().position = pos;
        }
    }

    // 計算炸完幾根雞翅了
    int _count;
    int count
    {
        get
        {
            return _count;
        }
        set
        {
            _count = value;
            // Three plated wings end the step. The tongs return to their rest pose, and their last
            // child stops taking raycasts and loses its EventTrigger, so no more input reaches it;
            // then WingOilStep.count is raised.
            if (count == 3)
            {
                followMouse = false;
                seq.Kill();
                this.GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0, 0, 25));
                this.GetComponent<RectTransform>().localScale = new Vector3(.7f, .7f, 1);
                this.transform.localPosition = oldPos;
                this.transform.GetChild(0).gameObject.SetActive(true);
                AudioManager.instance.PlayShortClip("button_up");
                this.transform.GetChild(this.transform.childCount - 1).GetComponent<Image>().raycastTarget = false;
                Destroy(this.transform.GetChild(this.transform.childCount - 1).GetComponent<EventTrigger>());
                steps.GetComponent<WingOilStep>().count++;
            }
            // Points the hint at the first wing child still in fried_in_oil; if none is found,
            // nowPointObj keeps its previous value.
            for (int i = 0; i < wings.transform.childCount; i++)
            {
                if (wings.transform.GetChild(i).GetComponent<WingOil>().state == WingOil.fried_in_oil)
                {
                    nowPointObj = wings.transform.GetChild(i).gameObject;
                    break;
                }
            }
        }
    }

    // Player Tips
    GameObject nowPointObj;
    [SerializeField]
    public GameObject finger;
    public bool keyPlayerTips;
    Tween tween;
    System.Collections.IEnumerator PlayerTips()
    {
        keyPlayerTips = true;
        while (true)
        {
            yield return new WaitForSeconds(2);
            float time = MoveFingerToShowHowToDo(transform.position, nowPointObj.transform.position);
            // Waits twice the travel time between hints, e.g. 6 seconds after a 3 second move.
            yield return new WaitForSeconds(2 * time);
        }
    }
    System.Collections.IEnumerator PlayerTipsPlate()
    {
        while (true)
        {
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(nowPointObj.transform.position, plate.transform.position));
            yield return new WaitForSeconds(2);
        }
    }
    float MoveFingerToShowHowToDo(Vector3 originPos, Vector3 targetPos)
    {
        tween.Kill();
        finger.GetComponent<RectTransform>().position = originPos;
        finger.SetActive(true);
        // Travel time is the distance over 20 units per second, e.g. 200 units take 10 seconds.
        float time = Vector3.Distance(originPos, targetPos) / 20f;
        tween = finger.transform.DOMove(targetPos, time);
        tween.SetAutoKill();
        tween.OnKill(() => finger.SetActive(false));
        return time;
    }
}
