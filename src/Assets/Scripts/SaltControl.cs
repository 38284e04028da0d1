/*
 * Drives a draggable salt shaker through three integer states: waiting, inviting a drag, and
 * pouring. Setting the state to shouldDo starts a looping hop-and-squash loop. A press pauses that
 * loop and makes the shaker follow the pointer. A release returns it to its saved spot and
 * restarts the loop. Setting the state to done kills the loop and plays a one-off pour over the
 * bowl egg before putting the shaker back.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SaltControl : MonoBehaviour
{
    public const int wait = 0;
    public const int shouldDo = 1;
    public const int done = -1;
    private int _state = wait;
    public int state
    {
        get
        {
            return _state;
        }
        set
        {
            // Assigning a value runs that state's case, so assigning shouldDo again builds a fresh
            // loop.
            _state = value;
            switch (_state)
            {
                case shouldDo:
                    DoAnimation();
                    break;
                case done:
                    seq.Kill();
                    SaltAnimation();
                    break;
                case wait:
                    break;
            }
        }
    }

    private Vector3 oldPos = Vector3.zero;
    private void Start()
    {
        // Saved once so OnButtonUp and the end of the pour can return the shaker to its resting
        // place.
        oldPos = GetComponent<RectTransform>().localPosition;
    }

    private bool followMouse = false;
    [SerializeField]
    private GameObject bowl;

    public void OnClick()
    {
        if (state != shouldDo)
        {
            return;
        }
        GetComponent<RectTransform>().localScale = Vector3.one;
        followMouse = true;
        // Pausing through timeScale keeps the loop alive so OnButtonUp can restart it.
        seq.timeScale = 0;
        transform.GetChild(0).gameObject.SetActive(false);
        bowl.GetComponent<StepControl>().StopCoroutine("PlayerTips");
        bowl.GetComponent<StepControl>().finger.SetActive(false);
        AudioManager.instance.PlayShortClip("button_down");
    }
    public void OnButtonUp()
    {
        // A release is ignored while the left button is still held.
        if (state != shouldDo || Input.GetMouseButton(0))
        {
            return;
        }
        followMouse = false;
        seq.timeScale = 1;
        seq.Restart();
        transform.localPosition = oldPos;
        transform.GetChild(0).gameObject.SetActive(true);
        AudioManager.instance.PlayShortClip("button_up");
    }

    Sequence seq;
    private void DoAnimation()
    {
        seq = DOTween.Sequence();
        seq.Insert(0, transform.GetChild(1).DOBlendableLocalMoveBy(new Vector3(0, 50, 0), .2f).SetEase(Ease.OutCubic));
        seq.Insert(0.2f, transform.GetChild(1).DOBlendableLocalMoveBy(new Vector3(0, -50, 0), .2f).SetEase(Ease.InCubic));
        // Append starts after both inserts, so the squash runs from 0.4 to 1.0 seconds; with the 1
        // second pause, each loop lasts 2 seconds and repeats forever.
        seq.Append(transform.DOScale(new Vector3(.8f, 1.2f, 1), .2f));
        seq.Append(transform.DOScale(new Vector3(1.2f, .8f, 1), .2f));
        seq.Append(transform.DOScale(new Vector3(1f, 1f, 1), .2f));
        seq.AppendInterval(1f);
        seq.SetLoops(-1);
    }

    [SerializeField]
    private GameObject eggInBowl;
    [SerializeField]
    private GameObject saltParticle;
    private void Update()
    {
        if (state == shouldDo && followMouse)
        {
            // The added z of 100 gives ScreenToWorldPoint a depth in front of the camera.
            GetComponent<RectTransform>().position = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 100));
        }
    }
    private void SaltAnimation()
    {
        transform.GetChild(1).localPosition = Vector3.zero;
        transform.GetChild(0).gameObject.SetActive(false);
        GetComponent<RectTransform>().localScale = Vector3.one;
        Sequence seq = DOTween.Sequence();
        // Moves 25 left and 25 up of the bowl egg, tips 125 degrees clockwise, then shakes twice;
        // a salt sound plays after each downward shake.
        seq.Append(GetComponent<RectTransform>().DOMove(eggInBowl.GetComponent<RectTransform>().position + new Vector3(-25, 25, 0), .5f));
        seq.Append(GetComponent<RectTransform>().DORotateQuaternion(Quaternion.Euler(new Vector3(0, 0, -125)), .5f));
        seq.Append(GetComponent<RectTransform>().DOBlendableLocalMoveBy(new Vector3(10, -10, 0), .25f).SetEase(Ease.OutCubic)); 
        // On the first shake the particles and the bowl egg appear, and the egg grows from zero to
        // full scale over one second.
        seq.AppendCallback(() =>
        {
            AudioManager.instance.PlayShortClip("salt");
            saltParticle.SetActive(true);
            eggInBowl.SetActive(true);
            eggInBowl.GetComponent<RectTransform>().localScale = Vector3.zero;
            eggInBowl.GetComponent<RectTransform>().DOScale(Vector3.one, 1f);
        });
        seq.Append(GetComponent<RectTransform>().DOBlendableLocalMoveBy(new Vector3(-10, 10, 0), .25f).SetEase(Ease.InCubic));
        seq.Append(GetComponent<RectTransform>().DOBlendableLocalMoveBy(new Vector3(10, -10, 0), .25f).SetEase(Ease.OutCubic));
        seq.AppendCallback(() =>
        {
            AudioManager.instance.PlayShortClip("salt");
        });
        seq.Append(GetComponent<RectTransform>().DOBlendableLocalMoveBy(new Vector3(-10, 10, 0), .25f).SetEase(Ease.InCubic));
        seq.AppendCallback(() => {
            transform.GetChild(0).gameObject.SetActive(true);
            transform.localPosition = oldPos;
            transform.localRotation = Quaternion.Euler(Vector3.zero);
        });
    }
}
