/*
 * Sequences the washing stage through count: counts 0 and 4 blink the finger on a WaterControl and
 * enable it, counts 1 to 3 release potatoes and point from one to the water, and reaching
 * stepObjs.Length finishes. Each WashPotato raises count when it lands on the plate.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class WashStep : MonoBehaviour
{
    [SerializeField] GameObject[] stepObjs;
    [SerializeField] GameObject water;
    [SerializeField] GameObject potatos;

    int _count = 0;
    public int count
    {
        get { return _count; }
        set
        {
            _count = value;
            // Counts 0 and 4 point at WaterControl objects: the finger blinks there and the
            // control stops waiting.
            if (count == 0 || count == 4)
            {
                StartCoroutine("FingerStay", stepObjs[count].transform.position);
                stepObjs[count].GetComponent<WaterControl>().isWait = false;
            }
            else if (_count == stepObjs.Length)
            {
                finger.SetActive(false);
                AllDone();
            }
            else if (count == 1)
            {
                // Count 1 makes the three potatoes at stepObjs 1 to 3 draggable and aims the hint
                // from the first one to the water.
                for (int i = 1; i < 4; i++)
                {
                    stepObjs[i].GetComponent<WashPotato>().state = WashPotato.outWater;
                }
                origin = stepObjs[1];
                target = water;
                StartCoroutine("PlayerTips");
            }
            else
            {
                // Later counts re-enable every potato still waiting, since entering the water set
                // the others back to wait; origin ends on the last one found and target stays the
                // water.
                for (int i = 0; i < potatos.transform.childCount; i++)
                {
                    if (potatos.transform.GetChild(i).GetChild(0).GetComponent<WashPotato>().state == WashPotato.wait)
                    {
                        potatos.transform.GetChild(i).GetChild(0).GetComponent<WashPotato>().state = WashPotato.outWater;
                        origin = potatos.transform.GetChild(i).GetChild(0).gameObject;
                    }
                }
                StartCoroutine("PlayerTips");
            }
        }
    }
    [SerializeField] GameObject NextSceneBtn;
    [SerializeField] GameObject SuccessParticle;

    GameObject origin;
    GameObject target;
    [SerializeField] public GameObject finger;
    public Tween tween;

    // Start is called before the first frame update
    void Start()
    {
        // Assigning through the property runs the setter for step 0; the field's initial 0 alone
        // does nothing.
        count = 0;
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

    IEnumerator PlayerTips()
    {
        while (true)
        {
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(origin.transform.position, target.transform.position));
            yield return new WaitForSeconds(2);
        }
    }

    /// <summary>
    /// Blinks the finger at a fixed point: on 0.4 s, off 0.2 s, on 0.4 s, then off 2 s, a 3-second
    /// cycle.
    /// </summary>
    IEnumerator FingerStay(Vector3 pos)
    {
        while (true)
        {
            finger.GetComponent<RectTransform>().position = pos;
            finger.SetActive(true);
            yield return new WaitForSeconds(0.4f);
            finger.SetActive(false);
            yield return new WaitForSeconds(0.2f);
            finger.SetActive(true);
            yield return new WaitForSeconds(0.4f);
            finger.SetActive(false);
            yield return new WaitForSeconds(2);
        }
    }

    /// <summary>
    /// Duration is distance divided by 20, e.g. 60 world units take 3 seconds; OnKill hides the
    /// finger at completion or interruption.
    /// </summary>
    float MoveFingerToShowHowToDo(Vector3 originPos, Vector3 targetPos)
    {
        tween.Kill();
        finger.GetComponent<RectTransform>().position = originPos;
        finger.SetActive(true);
        float wait = Vector3.Distance(originPos, targetPos) / 20;
        tween = finger.transform.DOMove(targetPos, wait).SetAutoKill().OnKill(delegate ()
        {
            finger.SetActive(false);
        });
        return wait;
    }

    public void StopPlayerTip(string tipName)
    {
        finger.SetActive(false);
        tween.Kill();
        StopCoroutine(tipName);
    }
}
