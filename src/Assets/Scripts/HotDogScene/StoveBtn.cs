/*
 * Stove toggle that HotdogStep arms twice: while lockKey is true it bounces, and a click stops the
 * finger hint, flips the sprite between off and on with matching sounds, and increments
 * HotdogStep.count. Turning off also stops the frying and stove loops and kills every sausage's
 * jiggle.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StoveBtn : MonoBehaviour
{
    [SerializeField] private GameObject steps;
    [SerializeField] private GameObject sausages;

    private bool _lockKey = false;
    public bool lockKey
    {
        get => _lockKey;
        set
        {
            _lockKey = value;
            if (value)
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
    private Sprite offImg;
    [SerializeField] private Sprite onImg;

    Sequence seq;
    void Start()
    {
        // The starting sprite is taken as the off image, so the button must show off when the
        // scene loads.
        offImg = GetComponent<Image>().sprite;
    }

    public void ChangImage()//从on/off index 转换
    {
        if (lockKey)
        {
            steps.GetComponent<HotdogStep>().StopPlayerTip("FingerStay");
            if (GetComponent<Image>().sprite == offImg)
            {
                GetComponent<Image>().sprite = onImg;
                AudioManager.instance.PlayShortClip("tong");
                AudioManager.instance.PlayLongClip("stove",true);
            }
            else
            {
                AudioManager.instance.PlayShortClip("tong");
                AudioManager.instance.StopLongClip("frying");
                AudioManager.instance.StopLongClip("stove");
                GetComponent<Image>().sprite = offImg;
                for (int i = 0; i < sausages.transform.childCount; i++)
                {
                    sausages.transform.GetChild(i).GetComponent<HotdogSausage>().sausageOil.Kill();
                }
            }
            steps.GetComponent<HotdogStep>().count++;
            // After a click lockKey becomes false, which kills the bounce, and clicks are ignored
            // until a step sets it true again.
            lockKey = !lockKey;
        }
    }

    private void DoAnimation()
    {
        seq = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(0.8f, 1.2f, 1), 0.2f));
        seq.Append(transform.DOScale(new Vector3(1.2f, 0.8f, 1), 0.2f));
        seq.Append(transform.DOScale(new Vector3(1, 1, 1), 0.2f));
        seq.AppendInterval(1);
        seq.SetLoops(-1);
    }
}
