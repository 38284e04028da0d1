/*
 * On each enable, raises the line by half its height at zero vertical scale, then scales and moves
 * it back over one second.
 */
using UnityEngine;
using DG.Tweening;

public class LineAnimation : MonoBehaviour
{
    void OnEnable()
    {
        transform.localPosition += new Vector3(0, GetComponent<RectTransform>().rect.height * 0.5f, 0);
        transform.localScale = new Vector3(1, 0, 1);
        transform.DOScale(Vector3.one, 1);
        transform.DOBlendableLocalMoveBy(new Vector3(0, -GetComponent<RectTransform>().rect.height * 0.5f, 0), 1);
    }
}
