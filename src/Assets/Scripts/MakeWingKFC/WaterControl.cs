/*
 * While isWait is false, the object pulses in a looping sequence: 0.2 s each to scale 0.8×1.2, to
 * 1.2×0.8 and back to 1, then 1 s still. Setting isWait to true kills the sequence and restores
 * scale 1. ChangeWater acts only while isWait is false: it stops the FingerStay tip, toggles
 * water, plays button_down, adds one to WashStep.count and sets isWait to true. Each press
 * therefore needs isWait cleared again.
 */
using DG.Tweening;
using UnityEngine;

public class WaterControl : MonoBehaviour
{
    [SerializeField] GameObject steps;
    [SerializeField] GameObject water;

    bool _isWait = true;
    public bool isWait
    {
        get { return _isWait; }
        set
        {
            _isWait = value;
            if (!value)
            {
                DoAnimation();
            }
            else
            {
                seq.Kill();
                GetComponent<RectTransform>().localScale = Vector3.one;
            }
        }
    }

    Sequence seq;

    // 水龍頭的開關
    public void ChangeWater()
    {
        if (!isWait)
        {
            steps.GetComponent<WashStep>().StopPlayerTip("FingerStay");
            water.SetActive(!water.activeSelf);
            AudioManager.instance.PlayShortClip("button_down");
            steps.GetComponent<WashStep>().count++;
            isWait = true;
        }
    }

    void DoAnimation()
    {
        seq = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(0.8f, 1.2f, 1), 0.2f));
        seq.Append(transform.DOScale(new Vector3(1.2f, 0.8f, 1), 0.2f));
        seq.Append(transform.DOScale(new Vector3(1, 1, 1), 0.2f));
        seq.AppendInterval(1);
        seq.SetLoops(-1);
    }
}
