/*
 * Drives the cooking scene's ordered steps: each assignment to count arms one interactive object
 * (stove button, oil bottle, clamp, stove button again) and starts its hint, and reaching the
 * length of stepObjs ends the scene with success effects. The armed objects increment count
 * themselves when their step finishes. Two hint coroutines share one finger: FingerStay pulses it
 * on a spot, and PlayerTips slides it from origin to target. StopPlayerTip and the OilBottle
 * handlers stop them by name.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class HotdogStep : MonoBehaviour
{

    [SerializeField] private GameObject[] stepObjs;
    [SerializeField] private GameObject oil;
    private int _count;

    public int count
    {
        get => _count;
        set
        {
            _count = value;
            switch (count)
            {
                case 0:
                    StartCoroutine("FingerStay", stepObjs[0].transform.position);
                    stepObjs[0].GetComponent<StoveBtn>().lockKey = true;
                    break;
                // Stores the drag-hint endpoints that PlayerTips reads; the coroutine is started
                // by OilBottle when the bottle is released.
                case 1:
                    origin = stepObjs[1];
                    target = oil;
                    stepObjs[1].GetComponent<OilBottle>().lockKey = true;
                    break;
                case 2:
                    stepObjs[2].GetComponent<HotdogClamp>().state = HotdogClamp.shouldDo;
                    break;
                case 3:
                    StartCoroutine("FingerStay", stepObjs[0].transform.position);
                    stepObjs[3].GetComponent<StoveBtn>().lockKey = true;
                    break;
            }
            // Checked after the switch; e.g. with four step objects, count 4 matches no case and
            // calls AllDone.
            if (_count == stepObjs.Length)
            {
                AllDone();
            }
        }
    }

    [SerializeField] private GameObject NextSceneBtn;
    [SerializeField] private GameObject SuccessParticle;
    private GameObject origin;
    private GameObject target;
    [SerializeField] public GameObject finger;

    public Tween tween;
    void Start()
    {
        count = 0;
    }

    public void AllDone()
    {
        AudioManager.instance.PlayShortClip("success");
        SuccessParticle.SetActive(true);
        Invoke("ShowNextSceneBtn", 2);
    }
    private void ShowNextSceneBtn()
    {
        NextSceneBtn.SetActive(true);
    }

    IEnumerator PlayerTips()
    {
        while (true)
        {
            // Waits for the slide's own duration, then pauses two seconds before repeating.
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(origin.transform.position, target.transform.position));
            yield return new WaitForSeconds(2);
        }
    }

    IEnumerator FingerStay(Vector3 pos)
    {
        while (true)
        {
            finger.GetComponent<RectTransform>().position = pos;
            finger.SetActive(true);
            finger.transform.DOScale(new Vector3(0.6f, 0.6f, 1), 0.4f);
            yield return new WaitForSeconds(.4f);
            finger.SetActive(false);
            yield return new WaitForSeconds(.2f);
            finger.SetActive(true);
            finger.transform.DOScale(new Vector3(0.6f, 0.6f, 1), 0.4f);
            yield return new WaitForSeconds(.4f);
            finger.SetActive(false);
            yield return new WaitForSeconds(2);
        }
    }

    float MoveFingerToShowHowToDo(Vector3 originPos, Vector3 targetPos)
    {
        // Kills any earlier slide so that two tweens never move the finger at once.
        tween.Kill();
        finger.GetComponent<RectTransform>().position = originPos;
        finger.SetActive(true);
        // The duration is the distance divided by 20 units per second; e.g. points 100 units apart
        // give 5 seconds.
        var time = Vector3.Distance(originPos, targetPos) / 20;
        tween = finger.transform.DOMove(targetPos, time);
        // The finger hides whenever the tween is killed, including the auto-kill when it
        // completes.
        tween.SetAutoKill().OnKill(() =>
        {
            finger.SetActive(false);
        });
        return time;
    }

    /// <summary>
    /// tipName must be the coroutine's method name, because the coroutines are started by string.
    /// </summary>
    public void StopPlayerTip(string tipName)
    {
        finger.SetActive(false);
        tween.Kill();
        StopCoroutine(tipName);
    }
}
