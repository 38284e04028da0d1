/*
 * Runs the frying stage: the first three stepObjs are WingOil pieces dragged to the oil machine,
 * and once count hits 3 they fry together for ten seconds before stepObjs[3], a ClampControl,
 * becomes active. count is advanced from outside; the setter restarts hints, starts frying and
 * finishes when all steps are done, stopping the stove and frying loops.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class WingOilStep : MonoBehaviour
{
    [SerializeField] GameObject[] stepObjs;
    [SerializeField] GameObject oilMachine;
    [SerializeField] GameObject slider;
    GameObject nowPointObj;
    int _count = 0;
    public int count
    {
        get { return _count; }
        set
        {
            _count = value;
            // Each count below 3 starts PlayerTips again, which points from the next wing still
            // out of the oil.
            if (count < 3)
            {
                StartCoroutine("PlayerTips");
            }
            if (count == 3)
            {
                for (int i = 0; i < 3; i++)
                {
                    stepObjs[i].GetComponent<WingOil>().state = WingOil.fried_in_oil;
                }
                AudioManager.instance.PlayLongClip("frying", true);
                oilMachine.GetComponent<OilMachine>().StartCoroutine("StartPops");
                slider.SetActive(true);
                Sequence sequence = DOTween.Sequence();
                sequence.Append(slider.GetComponent<UnityEngine.UI.Slider>().DOValue(1, 10));
                sequence.AppendCallback(delegate ()
                {
                    slider.SetActive(false);
                    // count is read when this callback runs ten seconds later, not when it was
                    // scheduled.
                    stepObjs[count].GetComponent<ClampControl>().state = ClampControl.shouldDo;
                });
            }
            // Not an else branch: the end check runs after the earlier tests on the same value.
            if (_count == stepObjs.Length)
            {
                AudioManager.instance.StopLongClip("frying");
                AudioManager.instance.StopLongClip("stove");
                AllDone();
            }
        }
    }
    [SerializeField] public GameObject finger;
    Tween tween;

    [SerializeField] GameObject NextSceneBtn;
    [SerializeField] GameObject SuccessParticle;

    // Start is called before the first frame update
    void Start()
    {
        AudioManager.instance.PlayLongClip("stove", true);
        nowPointObj = oilMachine;
        StartCoroutine("PlayerTips");
    }

    /// <summary>
    /// Every cycle waits 2 seconds, then picks the first wing still out of the oil and slides the
    /// finger from it to nowPointObj, which stays the oil machine.
    /// </summary>
    IEnumerator PlayerTips()
    {
        while (true)
        {
            yield return new WaitForSeconds(2);
            GameObject chooseWing = null;
            for (int i = 0; i < 3; i++)
            {
                if (stepObjs[i].GetComponent<WingOil>().state == WingOil.out_oil)
                {
                    chooseWing = stepObjs[i];
                    break;
                }
            }
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(chooseWing.transform.position, nowPointObj.transform.position));
        }
    }

    float MoveFingerToShowHowToDo(Vector3 originPos, Vector3 targetPos)
    {
        tween.Kill();
        finger.GetComponent<RectTransform>().position = originPos;
        finger.SetActive(true);
        // At 20 units per second, a wing 100 units from the machine gives a 5-second hint.
        float wait = Vector3.Distance(originPos, targetPos) / 20;
        tween = finger.transform.DOMove(targetPos, wait).SetAutoKill().OnKill(delegate ()
        {
            finger.SetActive(false);
        });
        return wait;
    }

    public void AllDone()
    {
        AudioManager.instance.PlayShortClip("success");
        SuccessParticle.SetActive(true);
        Invoke("ShowNextSceneBtn", 2);
    }

    void ShowNextSceneBtn()
    {
        NextSceneBtn.SetActive(true);
    }
}
