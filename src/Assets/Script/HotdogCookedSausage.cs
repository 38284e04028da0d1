/*
 * A cooked sausage that stays idle until a bun clears isWait; it then bounces in a loop and
 * follows the pointer while dragged, snapping back to its start on release. Contact with the bun
 * is handled on the bun's side.
 */
using UnityEngine;

using DG.Tweening;
using UnityEngine.EventSystems;

public class HotdogCookedSausage : MonoBehaviour
{
    bool _isWait = true;
    Vector3 oldPos = Vector3.zero;

    public bool isWait
    {
        get
        {
            return _isWait;
        }
        set
        {
            _isWait = value;

            // Only clearing the flag starts the bounce; setting it back to true does not stop it.
            if(!value)
            {
                DoAnimation();
            }
        }
    }

    private void Start()
    {
        oldPos = transform.position;
    }

    public void OnButtonDown()
    {
        if (isWait)
        {
            return;
        }
        GetComponent<RectTransform>().localScale = Vector3.one;
        seq.timeScale = 0;
        transform.GetChild(0).gameObject.SetActive(false);
        StopCoroutine("PlayerTips");
        AudioManager.instance.PlayShortClip("button_down");
    }

    public void OnButtonStay()
    {
        if (isWait)
        {
            return;
        }
        GetComponent<RectTransform>().position = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 100));
    }

    public void OnButtonUp()
    {
        // Waits for the left button to be fully released, then restarts the bounce and returns the
        // sausage to its start.
        if (isWait || Input.GetMouseButton(0))
        {
            return;
        }
        seq.timeScale = 1;
        seq.Restart();
        transform.position = oldPos;
        transform.GetChild(0).gameObject.SetActive(true);
        
        AudioManager.instance.PlayShortClip("button_up");
    }

    Sequence seq;
    void DoAnimation()
    {
        seq = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(0.8f, 1.2f, 1f), 0.2f));
        seq.Append(transform.DOScale(new Vector3(1.2f, 0.8f, 1f), 0.2f));
        seq.Append(transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));
        seq.AppendInterval(1f);
        seq.SetLoops(-1);
    }
}
