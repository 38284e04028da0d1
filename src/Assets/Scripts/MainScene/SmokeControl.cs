/*
 * Loops a smoke puff forever: after startWaitTime it fades in and out while rising
 * smokeMoveDistance and growing from 0.3 to full scale, then resets and waits loopWaitTime.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SmokeControl : MonoBehaviour
{
    [SerializeField] float startWaitTime;
    [SerializeField] float smokeMoveDistance = 100;
    [SerializeField] float loopWaitTime = 3;

    Vector3 oldPos;
    // Start is called before the first frame update
    void Start()
    {
        oldPos = GetComponent<RectTransform>().localPosition;
        Sequence smokeSequence = DOTween.Sequence().SetDelay(startWaitTime);
        GetComponent<RectTransform>().localScale = new Vector3(0.3f, 0.3f, 1);
        GetComponent<Image>().color = new Color(1, 1, 1, 0);
        smokeSequence.Append(GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 2));
        smokeSequence.Append(GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 2));
        // Fires after both two-second fades, restoring start scale, alpha and position for the
        // next loop.
        smokeSequence.AppendCallback(delegate ()
        {
            GetComponent<RectTransform>().localScale = new Vector3(0.3f, 0.3f, 1);
            GetComponent<Image>().color = new Color(1, 1, 1, 0);
            GetComponent<RectTransform>().localPosition = oldPos;
        });

        smokeSequence.AppendInterval(loopWaitTime);
        // Inserted at time zero so the rise and growth run alongside the fades; with defaults one
        // loop lasts 4 + 3 = 7 seconds.
        smokeSequence.Insert(0, GetComponent<RectTransform>().DOLocalMove(oldPos + new Vector3(0, smokeMoveDistance, 0), 4));
        smokeSequence.Insert(0, GetComponent<RectTransform>().DOScale(new Vector3(1, 1, 1), 4));

        smokeSequence.SetLoops(-1);
    }
}
