/*
 * Springs the object from 60% to full scale over 0.4 seconds, with a slight overshoot, each time
 * it is enabled.
 */
using UnityEngine;

using DG.Tweening;

public class FingerControl : MonoBehaviour
{
    void OnEnable()
    {
        transform.localScale = new Vector3(0.6f, 0.6f, 1);
        transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
    }
}
