/*
 * Runs the tong step of frying. When state becomes shouldDo the tongs bounce and a finger points
 * from them to the next sausage not yet in the pan. Dragging the tongs over a sausage picks it up
 * and switches the hint to the pan; touching the pan drops it there and raises count. Releasing
 * elsewhere returns the tongs, and any held sausage, to their start. The third sausage placed ends
 * the step: dragging is disabled, a 10-second slider, smoke, sound and color fades run, and the
 * step counter advances when the slider fills.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HotdogClamp : MonoBehaviour
{
    [SerializeField] GameObject steps;
    [SerializeField] GameObject sausages;
    [SerializeField] RectTransform sausagePos;
    [SerializeField] RectTransform pan;
    [SerializeField] GameObject oil;
    [SerializeField] GameObject slider;
    [SerializeField] GameObject smoke;

    Vector3 oldPos = Vector3.zero;

    public const int wait = 0;
    public const int shouldDo = 1;
    public const int done = -1;

    int _state = wait;
    GameObject nowSausage;
    bool _isUsing;
    int _count = 0;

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
                // Resetting count also runs its setter, which picks the first hint target before
                // PlayerTips starts.
                case shouldDo:
                    count = 0;
                    DoAnimation();
                    break;
                case done:
                    seq.Kill();
                    break;
            }
        }
    }

    /// <summary>
    /// True starts the pan hint; false stops both hint loops and hides the finger.
    /// </summary>
    private bool isUsing
    {
        get
        {
            return _isUsing;
        }
        set
        {
            _isUsing = value;
            if(isUsing)
            {
                StartCoroutine("PlayerTipsPan");
            }
            else
            {
                StopCoroutine("PlayerTips");
                finger.SetActive(false);
                StopCoroutine("PlayerTipsPan");
            }
        }
    }

    private int count
    {
        get{
            return _count;
        }
        set
        {
            _count = value;

            // Only exactly 3 starts frying; the hint-target search below runs on every change.
            if(count == 3)
            {
                seq.Kill();
                transform.position = oldPos;
                transform.GetChild(0).gameObject.SetActive(true);

                AudioManager.instance.PlayShortClip("button_up");

                // The last child is the drag handle; disabling its raycast and removing its
                // EventTrigger ends all further dragging.
                transform.GetChild(transform.childCount - 1).GetComponent<Image>().raycastTarget = false;

                Destroy(transform.GetChild(transform.childCount -1).GetComponent<EventTrigger>());

                slider.SetActive(true);
                // A local tween, separate from the finger tween field; it fills the slider over 10
                // s, and its kill on completion stops the sound, hides the slider and advances the
                // step.
                Tween tween = slider.GetComponent<Slider>().DOValue(1, 10);
                smoke.SetActive(true);
                for (int i = 0; i < sausages.transform.childCount; i++)
                {
                    // Each sausage's first child fades to opaque white over the same 10 s while
                    // the oil below fades to transparent.
                    sausages.transform.GetChild(i).GetChild(0).GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 10);
                    sausages.transform.GetChild(i).GetComponent<HotdogSausage>().DoInOilAnimation();
                }
                AudioManager.instance.PlayLongClip("frying", true);

                
                oil.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 10);
                tween.SetAutoKill()
                     .OnKill(() =>
                     {
                         AudioManager.instance.StopLongClip("frying");
                         slider.SetActive(false);
                         steps.GetComponent<HotdogStep>().count++;
                     });

            }

            // The hint target becomes the first sausage not yet in the pan; if all are in, it
            // keeps its previous target.
            for (int i = 0; i < sausages.transform.childCount; i++)
            {
                if (!sausages.transform.GetChild(i).GetComponent<HotdogSausage>().inPan)
                {
                    nowPointObj = sausages.transform.GetChild(i).gameObject;
                    break;
                }
            }
        }
    }

    private void Start()
    {
        oldPos = transform.position;
    }


    public void OnButtonDown()
    {
        if (state != shouldDo)
        {
            return;
        }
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
        if (state != shouldDo)
        {
            return;
        }
        GetComponent<RectTransform>().position = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 100));
    }

    public void OnButtonUp()
    {
        if (state != shouldDo || Input.GetMouseButton(0))
        {
            return;
        }
        seq.timeScale = 1;
        seq.Restart();
        transform.position = oldPos;
        transform.GetChild(0).gameObject.SetActive(true);

        AudioManager.instance.PlayShortClip("button_up");

        // A sausage held at release goes back under the sausages parent at its own saved position,
        // the layout helper reruns and it is tilted back to 25 degrees.
        if(isUsing)
        {
            isUsing = false;
            nowSausage.transform.SetParent(sausages.transform);
            nowSausage.transform.position = nowSausage.GetComponent<HotdogSausage>().oldPos;
            sausages.GetComponent<SetChildsTop>().SetChilsPos();
            nowSausage.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 25));
        }
        StartCoroutine("PlayerTips");
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Matches names whose part before the first underscore is "sausage", such as "sausage_2",
        // and only while the tongs are empty, so one sausage is held at a time.
        if( other.name.Split('_')[0] == "sausage" && !isUsing)
        {
            AudioManager.instance.PlayShortClip("tong");

            isUsing = true;
            other.transform.position = sausagePos.position;

            // Parenting to sausagePos makes the sausage follow the tongs as they are dragged.
            other.transform.SetParent(sausagePos);

            nowSausage = other.gameObject;
            nowSausage.GetComponent<RectTransform>().rotation = Quaternion.Euler(Vector3.zero);
        }
        if (other.name == "pan")
        {
            if(isUsing)
            {
                nowSausage.transform.SetParent(sausages.transform);
                // inPan is set before count++ because the count setter skips sausages already in
                // the pan when choosing the next hint target.
                nowSausage.GetComponent<HotdogSausage>().inPan = true;
                count++;
                // Cleared after count++, so this also stops the pan hint after the third sausage.
                isUsing = false;
            }
        }
    }

    Sequence seq;
    void DoAnimation()
    {
        seq = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(0.8f, 1.2f, 1f), 0.2f));
        seq.Append(transform.DOScale(new Vector3(1.2f, 0.8f, 1f), 0.2f));
        seq.Append(transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));
        seq.AppendInterval(1f);
        seq.SetLoops(-1);

        StartCoroutine("PlayerTips");
    }

    [SerializeField] public GameObject finger;
    GameObject nowPointObj;
    IEnumerator PlayerTips()
    {
        while (true)
        {
            float tweenTime = MoveFingerToShowHowToDo(this.transform.position, nowPointObj.transform.position);
            yield return new WaitForSeconds(tweenTime);
            yield return new WaitForSeconds(2f);
        }
    }

    IEnumerator PlayerTipsPan()
    {
        while (true)
        {
            // Same loop as PlayerTips but always aimed at the pan while a sausage is held.
            float tweenTime = MoveFingerToShowHowToDo(this.transform.position, pan.transform.position);
            yield return new WaitForSeconds(tweenTime);
            yield return new WaitForSeconds(2f);
        }
    }

    Tween tween;
    float MoveFingerToShowHowToDo(Vector3 originPos, Vector3 targetPos)
    {
        tween.Kill();
        finger.GetComponent<RectTransform>().position = originPos;
        finger.SetActive(true);
        // 20 units per second, as in the bun's hint; killing first keeps the old tween's OnKill
        // from hiding the new hint.
        float tweenTime = Vector3.Distance(originPos, targetPos) / 20;
        tween = finger.transform.DOMove(targetPos, tweenTime);
        tween.SetAutoKill()
             .OnKill(() =>
             {
                 finger.SetActive(false);
             });
        return tweenTime;
    }
}
