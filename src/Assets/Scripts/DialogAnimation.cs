/*
 * Pops the object in from zero to full scale, with an overshoot, every time it is enabled.
 */
using UnityEngine;
using DG.Tweening;

public class DialogAnimation : MonoBehaviour
{
    void OnEnable()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
    }
}
