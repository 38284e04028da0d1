/*
 * Drives a draggable spoon that stirs the eggs in a bowl, using integer states. While the state is
 * shouldDo, a looping bounce invites a drag. Entering the bowl's trigger switches the state to
 * inbowl, which clears the bowl and shows a progress slider. Once in the bowl, the pointer's
 * travel while held is summed into progress. Progress picks which eggs-in-bowl sprite is loaded.
 * At the last stage the spoon tells StepControl it is done and destroys itself.
 */
using System.Globalization;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SpoonControl : MonoBehaviour
{
    public const int wait = 0;
    public const int shouldDo = 1;
    public const int inbowl = 2;
    public const int outbowl = 3;
    public const int isdone = -1;
    [SerializeField]
    private Slider sliderBar;

    private int _state = wait;
    public int state
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;
            switch (_state)
            {
                case shouldDo:
                    DoAnimation();
                    break;
                case inbowl:
                    // GetComponentsInChildren returns the bowl itself and only active descendants
                    // by default, so this hides every other active object in the bowl except the
                    // bowl and the egg.
                    foreach (RectTransform r in bowl.GetComponentsInChildren<RectTransform>())
                    {
                        if (r.gameObject != eggInBowl && r.gameObject != bowl)
                        {
                            r.gameObject.SetActive(false);
                        }
                    }
                    eggInBowl.SetActive(true);
                    seq.Kill();
                    sliderBar.gameObject.SetActive(true);
                    // From now on a release puts the spoon at (0,-30,0) local.
                    oldPos = new Vector3(0, -30, 0);
                    oldSprite = outBowlSpoon;
                    break;
                case isdone:
                    sliderBar.gameObject.SetActive(false);
                    break;
                case wait:
                    break;
                case outbowl:
                    break;
            }
        }
    }

    private Vector3 oldPos = Vector3.zero;
    
    Sprite oldSprite;
    private void Awake()
    {
        oldPos = GetComponent<RectTransform>().localPosition;
        oldSprite = transform.GetChild(1).GetComponent<Image>().sprite;
    }

    private bool followMouse = false;
    [SerializeField]
    private GameObject bowl;
    public void OnClick()
    {
        // Any state except wait starts a drag; mouseOldPos is reset so stirring counts only
        // movement after the press.
        if (state != wait)
        {
            followMouse = true;
            mouseOldPos = Input.mousePosition;
            seq.timeScale = 0;
            transform.GetChild(0).gameObject.SetActive(false);
            if (state == shouldDo)
            {
                bowl.GetComponent<StepControl>().StopCoroutine("PlayerTips");
                transform.GetChild(1).GetComponent<Image>().sprite = outBowlSpoon;
                // sizeDelta is set to the sprite's pixel size after each swap, so the image keeps
                // its native size.
                transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = transform.GetChild(1).GetComponent<Image>().sprite.rect.size;
            }
            if (state == inbowl)
            {
                AudioManager.instance.PlayLongClip("spoon_mix",true);
                bowl.GetComponent<StepControl>().StopCoroutine("PlayerTipsInBowl");
            }
            bowl.GetComponent<StepControl>().finger.SetActive(false);
            AudioManager.instance.PlayShortClip("button_down");
        }
    }
    [SerializeField]
    Sprite inBowlSpoon;
    [SerializeField]
    Sprite outBowlSpoon;
    public void OnButtonUp()
    {
        // Acts only on a real release; while the button is still held nothing changes.
        if (state != wait && !Input.GetMouseButton(0))
        {
            followMouse = false;
            seq.timeScale = 1;
            transform.localPosition = oldPos;
            if (state == shouldDo)
            {
                transform.GetChild(0).gameObject.SetActive(true);
                AudioManager.instance.PlayShortClip("button_up");
                transform.GetChild(1).GetComponent<Image>().sprite = oldSprite;
                transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = transform.GetChild(1).GetComponent<Image>().sprite.rect.size;
            }
            if (state == inbowl)
            {
                AudioManager.instance.StopLongClip("spoon_mix");
                transform.GetChild(1).GetComponent<Image>().sprite = inBowlSpoon;
                transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = transform.GetChild(1).GetComponent<Image>().sprite.rect.size;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "bowl")
        {
            // Resetting here keeps pointer travel from before entering the bowl out of the
            // stirring total.
            mouseOldPos = Input.mousePosition;
            if (state == shouldDo)
            {
                // The state setter runs its inbowl case before the check below, so a first entry
                // with the button held starts the mixing sound at once.
                state = inbowl;
                bowl.GetComponent<StepControl>().StopCoroutine("PlayerTipsInBowl");
            }
            if (state == inbowl && Input.GetMouseButton(0))
            {
                AudioManager.instance.PlayLongClip("spoon_mix", true);
            }
            transform.GetChild(1).GetComponent<Image>().sprite = inBowlSpoon;
            transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = transform.GetChild(1).GetComponent<Image>().sprite.rect.size;
        }
    }
    
    float allDistance = 96;
    Vector3 mouseOldPos = Vector3.zero;
    [SerializeField]
    private GameObject eggInBowl;
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.name == "bowl" && Input.GetMouseButton(0) && Input.mousePosition != mouseOldPos)
        {
            // Every 100 pixels of held pointer travel removes one unit from the 96 remaining; 4800
            // pixels leave 48, so the slider reads 0.5.
            allDistance -= Vector3.Distance(mouseOldPos, Input.mousePosition) / 100f;
            mouseOldPos = Input.mousePosition;
            sliderBar.value = 1f - allDistance / 96f;
            // The integer part of (100 - remaining) / 16 picks the sprite: 96 remaining gives
            // 0.25, so 0; 48 gives 3.25, so 3; at 4 or fewer remaining it reaches 6.
            int index = int.Parse(((100f - allDistance) / 16f).ToString(CultureInfo.InvariantCulture).Split('.')[0]);
            eggInBowl.GetComponent<Image>().sprite =  Resources.Load<Sprite>("Sprite/eggsInBowl_" + index);
            eggInBowl.GetComponent<RectTransform>().sizeDelta = eggInBowl.GetComponent<Image>().sprite.rect.size;
            // Stage 6 finishes stirring: the sound stops, StepControl is told, and the spoon is
            // destroyed.
            if (index == 6)
            {
                state = isdone;
                AudioManager.instance.StopLongClip("spoon_mix");
                bowl.GetComponent<StepControl>().AllDone();
                Destroy(transform.gameObject);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.name == "bowl")
        {
            // Leaving the bowl stops the sound and swaps to the out-of-bowl sprite, but the state
            // stays inbowl, so stirring resumes on re-entry.
            AudioManager.instance.StopLongClip("spoon_mix");
            transform.GetChild(1).GetComponent<Image>().sprite = outBowlSpoon;
            transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = transform.GetChild(1).GetComponent<Image>().sprite.rect.size;
        }
    }

    Sequence seq;
    private void DoAnimation()
    {
        seq = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(.9f, 1.1f, 1), .2f));
        seq.Append(transform.DOScale(new Vector3(1.05f, .95f, 1), .2f).SetEase(Ease.OutBounce));
        // Each loop is a 0.4 second bounce followed by a 2 second pause.
        seq.AppendInterval(2f);
        seq.SetLoops(-1);
    }
    private void Update()
    {
        if (state != wait && state != isdone && followMouse)
        {
            // The added z of 100 gives ScreenToWorldPoint a depth in front of the camera.
            GetComponent<RectTransform>().position = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 100));
        }
    }
}
