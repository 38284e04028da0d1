/*
 * Handles the oil-bottle step: HotdogStep sets lockKey true to start the bounce loop, and the
 * player then drags the bottle. Pressing pauses the loop and the finger hint, and releasing
 * restores the bottle and restarts the hint. Touching "pan" unlocks the bottle and plays the pour
 * sequence, which ends by incrementing HotdogStep.count.
 */
using UnityEngine;
using DG.Tweening;

public class OilBottle : MonoBehaviour
{
    [SerializeField] private GameObject steps;  //第二步
    [SerializeField] private GameObject oil_in_pan;  //锅里的油

    bool _lockKey = false;
    public bool lockKey
    {
        get => _lockKey;
        set
        {
            _lockKey = value;
            // Setting true builds a fresh loop each time; setting false kills the current one.
            if (value)
            {
                DoAnimation();
            }
            else
            {
                seq.Kill();
            }
        }
    }

    Vector3 oldPos = Vector3.zero;
    Sequence seq;

    [SerializeField] private GameObject oilParticle;

    void Start()
    {
        oldPos = transform.position;
    }

    public void OnButtonDown()
    {
        if (!lockKey)
            return;
        // Clears the scale and tilt the loop may have left half-done, then freezes the loop with
        // timeScale 0.
        GetComponent<RectTransform>().localScale = Vector3.one;
        GetComponent<RectTransform>().rotation = Quaternion.Euler(Vector3.zero);
        seq.timeScale = 0;
        transform.GetChild(0).gameObject.SetActive(false);
        AudioManager.instance.PlayShortClip("button_down");
        // Stops the slide hint so the finger does not move while the player drags.
        steps.GetComponent<HotdogStep>().StopCoroutine("PlayerTips");
        steps.GetComponent<HotdogStep>().tween.Kill();
    }
    public void OnButtonStay()
    {
        if (lockKey)
        {
            GetComponent<RectTransform>().position = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 100));
        }
    }

    public void OnButtonUp()
    {
        if (!lockKey)
            return;
        seq.timeScale = 1;
        // Restart replays the bounce from its beginning instead of resuming mid-cycle.
        seq.Restart();
        transform.position = oldPos;
        transform.GetChild(0).gameObject.SetActive(true);
        AudioManager.instance.PlayShortClip("button_up");
        steps.GetComponent<HotdogStep>().StartCoroutine("PlayerTips");
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "pan")
        {
            // Clearing lockKey kills the bounce and makes the drag handlers return early during
            // the pour.
            lockKey = false;
            steps.GetComponent<HotdogStep>().StopCoroutine("PlayerTips");
            steps.GetComponent<HotdogStep>().tween.Kill();
            PourOilAnimation();
        }
    }

    private void DoAnimation()
    {
        seq = DOTween.Sequence();
        // Child 1 hops 50 units up and back over 0.4 s; the appended squash follows for 0.6 s,
        // then a 1 s rest, giving a 2 s loop.
        seq.Insert(0, transform.GetChild(1).DOBlendableLocalMoveBy(new Vector3(0, 50, 0), 0.2f).SetEase(Ease.OutQuad));
        seq.Insert(0.2f, transform.GetChild(1).DOBlendableLocalMoveBy(new Vector3(0, -50, 0), 0.2f).SetEase(Ease.InQuad));//下
        seq.Append(transform.DOScale(new Vector3(0.8f, 1.2f, 1), 0.2f));
        seq.Append(transform.DOScale(new Vector3(1.2f, 0.8f, 1), 0.2f));
        seq.Append(transform.DOScale(new Vector3(1, 1, 1), 0.2f));
        seq.AppendInterval(1);
        seq.SetLoops(-1);
    }

    void PourOilAnimation()
    {
        // Resets the hop child so a bounce cut off midway does not leave it displaced.
        transform.GetChild(1).localPosition = Vector3.zero;
        transform.GetChild(0).gameObject.SetActive(false);
        GetComponent<RectTransform>().localScale = Vector3.one;
        Sequence oilSeq = DOTween.Sequence();
        // Timeline: from 0 to 0.5 s it moves above the pan, from 0.5 to 1 s it tilts to 125°, then
        // pouring starts and the pan oil grows from zero over 3 s.
        oilSeq.Append(GetComponent<RectTransform>().DOMove(oil_in_pan.GetComponent<RectTransform>().position + new Vector3(14, 37, 0), 0.5f));
        oilSeq.Append(GetComponent<RectTransform>().DORotateQuaternion(Quaternion.Euler(new Vector3(0, 0, 125)), 0.5f));
        oilSeq.AppendCallback(() =>
        {
            AudioManager.instance.PlayLongClip("oil_pouring", true);
            oilParticle.SetActive(true);
            oil_in_pan.GetComponent<RectTransform>().localScale = Vector3.zero;
            oil_in_pan.transform.DOScale(Vector3.one, 3);
        });

        // At 4 s it stops the sound and rights the bottle, which moves back to oldPos from 4.5 to
        // 5 s.
        oilSeq.InsertCallback(4, () =>
        {
            AudioManager.instance.StopLongClip("oil_pouring");
            GetComponent<RectTransform>().DORotateQuaternion(Quaternion.Euler(new Vector3(0, 0, 0)), 0.5f);
            GetComponent<RectTransform>().DOMove(oldPos, 0.5f).SetDelay(0.5f);
        });

        // At 5 s, after the return, it restores child 0 and advances the step.
        oilSeq.InsertCallback(5, () =>
        {
            transform.GetChild(0).gameObject.SetActive(true);

            steps.GetComponent<HotdogStep>().count++;
        });
    }

}
