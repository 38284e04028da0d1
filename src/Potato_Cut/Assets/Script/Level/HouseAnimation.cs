/*
 * After startWaitTime seconds, repeats forever: a squash to 0.7 scale, a bouncy return to full
 * size, then a pause of loopWaitTime.
 */
using UnityEngine;
using DG.Tweening;
public class HouseAnimation : MonoBehaviour
{
    [SerializeField]
    private float startWaitTime = 0;
    [SerializeField]
    private float loopWaitTime;
    void Start()
    {
        // Invoke finds the method by name, so renaming DoAnimation stops the animation without any
        // error.
        Invoke("DoAnimation",startWaitTime);
    }
    private void DoAnimation()
    {
        var seq = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(0.7f,0.7f,1),0.1f));
        seq.Append(transform.DOScale(new Vector3(1,1,1),0.3f).SetEase(Ease.OutBounce));
        seq.AppendInterval(loopWaitTime);
        seq.SetLoops(-1);
    }
}
