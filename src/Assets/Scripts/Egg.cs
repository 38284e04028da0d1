/*
 * Lets the player drag an egg to the bowl. In shouldDo it loops a wobble until pressed, then
 * follows the pointer and snaps back on release. Setting done places it just above eggInBowl and
 * plays a four-frame beating animation. It then shows eggInBowl and destroys the egg. Pressing the
 * egg stops the hint of the bowl's StepControl.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class Egg : MonoBehaviour
{
    // 雞蛋的狀態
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
                    DoAnimation();
                    break;
                case done:
                    seq.Kill();
                    // Placed 10 units above eggInBowl, and child 1's rotation is cleared before
                    // the frames play.
                    this.GetComponent<RectTransform>().position = eggInBowl.GetComponent<RectTransform>().position + new Vector3(0, 10, 0);
                    this.transform.GetChild(1).GetComponent<RectTransform>().localRotation = Quaternion.Euler(Vector3.zero);
                    StartCoroutine("EggAnimation");
                    break;
            }
        }
    }

    Vector3 oldPos = Vector3.zero;
    void Start()
    {
        oldPos = this.GetComponent<RectTransform>().localPosition;
    }
    bool followMouse;
    [SerializeField]
    GameObject bowl;
    Sequence seq;
    public void OnClick()
    {
        if (state != shouldDo)
            return;
        followMouse = true;
        seq.timeScale = 0;
        this.transform.GetChild(0).gameObject.SetActive(false);
        bowl.GetComponent<StepControl>().StopCoroutine("PlayerTips");
        bowl.GetComponent<StepControl>().finger.SetActive(false);
        AudioManager.instance.PlayShortClip("button_down");
    }
    public void OnButtonUp()
    {
        // Releases are ignored while the left mouse button still reads as held.
        if (state != shouldDo || Input.GetMouseButton(0))
            return;
        followMouse = false;
        seq.timeScale = 1;
        this.GetComponent<RectTransform>().localPosition = oldPos;
        this.transform.GetChild(0).gameObject.SetActive(true);
        AudioManager.instance.PlayShortClip("button_up");
    }
    void DoAnimation()
    {
        seq = DOTween.Sequence();
        seq.Append(
        transform.DOScale(new Vector3(.9f, 1.1f, 1f), .2f));
        seq.Append(
        transform.DOScale(new Vector3(1.05f, .95f, 1f), .2f).SetEase(Ease.OutBounce));
        // Each loop is 0.4 seconds of wobble, then 2 seconds still, repeated until done kills it.
        seq.AppendInterval(2f);
        seq.SetLoops(-1);
    }

    void FixedUpdate()
    {
        if (state != shouldDo || !followMouse)
            return;
        // The z of 100 is the distance from the camera that ScreenToWorldPoint uses.
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 100));
        GetComponent<RectTransform>().position = pos;
    }

    // 雞蛋打成蛋液的動畫
    [SerializeField]
    GameObject eggInBowl;
    System.Collections.IEnumerator EggAnimation()
    {
        transform.localScale = Vector3.one;
        AudioManager.instance.PlayShortClip("eggbeater");
        // i runs from 4 to 1, loading sprites egg_1 through egg_4 and resizing child 1 to each
        // sprite's size; at 0.3 seconds per frame the beating lasts 1.2 seconds.
        for (int i = 4; i != 0; i--)
        {
            transform.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/egg_" + (5-i));
            transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = transform.GetChild(1).GetComponent<Image>().sprite.rect.size;
            yield return new WaitForSeconds(0.3f);
        }
        eggInBowl.SetActive(true);
        // The egg removes itself once the bowl's own egg image is shown.
        Destroy(transform.gameObject);
    }
}
