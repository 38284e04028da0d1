/*
 * Drives one draggable wing piece through a coating sequence. The player drags it to the egg bowl,
 * rubs it there until it is coated, drags it to the bread bowl, then drops it on the plate. Each
 * state change moves the return point and the target that a finger hint animates toward. A release
 * snaps the piece back to the return point of its current stage. Finishing places the piece at a
 * fixed offset, bumps the StepWingEggBread counter, and hands shouldDo to the next piece in the
 * chain; the last piece hides the finger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class WingEggBread : MonoBehaviour
{
    [SerializeField]
    private GameObject nextGameObject;
    [SerializeField]
    private GameObject steps;
    [SerializeField]
    private GameObject wing_egg;
    [SerializeField]
    private GameObject wing_bread;
    [SerializeField]
    private GameObject bowl_bread;
    [SerializeField]
    private GameObject bowl_egg;
    private GameObject nowPointObj;
    [SerializeField]
    private GameObject plate;
    [SerializeField]
    private Slider sliderBar;
    public  const int wait = 0;
    public  const int shouldDo = 1;
    public  const int shouldCoverEgg = 2;
    public  const int hadCoverEgg = 3;
    public  const int hadCoverBread = 4;
    public  const int done = -1;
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
                    // oldPos is a world position here, and each later stage moves it to the bowl
                    // just reached.
                    oldPos = GetComponent<RectTransform>().position;
                    nowPointObj = bowl_egg;
                    StartCoroutine("PlayerTips");
                    break;
                case shouldCoverEgg:
                    oldPos = bowl_egg.transform.position;
                    sliderBar.gameObject.SetActive(true);
                    StartCoroutine("PlayerTipsInBowl");
                    break;
                case hadCoverEgg:
                    // Killing the tween also hides the finger through its OnKill callback.
                    tween.Kill();
                    StopCoroutine("PlayerTipsInBowl");
                    nowPointObj = bowl_bread;
                    StartCoroutine("PlayerTips");
                    sliderBar.gameObject.SetActive(false);
                    break;
                case hadCoverBread:
                    oldPos = bowl_bread.transform.position;
                    AudioManager.instance.PlayShortClip("crumbs");
                    // Full alpha reveals the bread coating once the piece touches the bread bowl.
                    wing_bread.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                    nowPointObj = plate;
                    StartCoroutine("PlayerTips");
                    break;
                case done:
                    StopAllCoroutines();
                    tween.Kill();
                    AudioManager.instance.PlayShortClip("bun_place_2");
                    // Removing the collider and event trigger means a finished piece is no longer
                    // hit by triggers or pointer events.
                    Destroy(GetComponent<BoxCollider2D>());
                    Destroy(GetComponentInChildren<UnityEngine.EventSystems.EventTrigger>());
                    transform.localPosition = donePos;
                    steps.GetComponent<StepWingEggBread>().count++;
                    transform.GetChild(0).gameObject.SetActive(true);
                    if (nextGameObject != null)
                    {
                        // Starting the next piece chains the pieces, so only one piece is active
                        // at a time.
                        nextGameObject.GetComponent<WingEggBread>().state = shouldDo;
                    }
                    else
                    {
                        finger.SetActive(false);
                    }
                    break;
                case wait:
                    break;
            }
        }
    }
    Vector3 donePos = Vector3.zero;

    private void Start()
    {
        // Resting spot when done: 280 left and 10 up of the start, so a start of (300,0,0) gives
        // (20,10,0).
        donePos = GetComponent<RectTransform>().localPosition - new Vector3(280, -10, 0);
    }

    private bool followMouse = false;
    private Vector3 oldPos = Vector3.zero;

    [SerializeField]
    public GameObject finger;

    Tween tween;

    public void OnClick()
    {
        if (state == wait || state == done)
        {
            return;
        }
        followMouse = true;
        mouseOldPos = Input.mousePosition;
        transform.GetChild(0).gameObject.SetActive(false);
        // The hint tween is killed before dragging so its OnKill hides the finger mid-move.
        tween.Kill();
        StopCoroutine("PlayerTips");
        finger.SetActive(false);
        if (state == shouldCoverEgg)
        {
            tween.Kill();
            StopCoroutine("PlayerTipsInBowl");
        }
        AudioManager.instance.PlayShortClip("button_down");
    }
    public void OnButtonUp()
    {
        if (state == wait || state == done || Input.GetMouseButton(0))
        {
            return;
        }
        followMouse = false;
        // Snaps back to the current stage's return point, so a coated piece returns to its bowl
        // rather than its starting place.
        GetComponent<RectTransform>().position = oldPos;
        if (state == shouldDo)
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
        AudioManager.instance.PlayShortClip("button_up");
        if (state == shouldCoverEgg)
        {
            tween.Kill();
            AudioManager.instance.StopLongClip("spoon_mix");
        }
        else
        {
            // Restarting PlayerTips restarts the hint for the current target.
            StopCoroutine("PlayerTips");
            StartCoroutine("PlayerTips");
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "eggs_front" && state == shouldDo || state == shouldCoverEgg)
        {
            mouseOldPos = Input.mousePosition;
            if (state == shouldDo)
            {
                state = shouldCoverEgg;
            }
        }

        if(other.name == "bread" && state == hadCoverEgg)
        {
            state = hadCoverBread;
        }
        if(other.name == "plate" && state == hadCoverBread)
        {
            state = done;
        }
    }

    float allDistance = 96;
    Vector3 mouseOldPos = Vector3.zero;
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.name == "eggs_front" && state == shouldCoverEgg && Input.GetMouseButton(0) && Input.mousePosition != mouseOldPos)
        {
            // The egg coating builds from pointer travel: 4800 held pixels leave 48 of 96, so the
            // slider and the egg overlay alpha are both 0.5; at zero the piece is coated.
            allDistance -= Vector3.Distance(mouseOldPos, Input.mousePosition) / 100f;
            mouseOldPos = Input.mousePosition;
            sliderBar.value = 1f - allDistance / 96f;
            wing_egg.GetComponent<Image>().color = new Color(1, 1, 1, sliderBar.value);
            if (allDistance <= 0)
            {
                tween.Kill();
                AudioManager.instance.StopLongClip("spoon_mix");
                state = hadCoverEgg;
            }
        }
    }

    private void Update()
    {
        if (state != wait && state != done && followMouse)
        {
            GetComponent<RectTransform>().position = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 100));
            if (state == shouldCoverEgg)
            {
                // The mixing sound plays only while the dragged piece is within 30 units of the
                // egg bowl.
                if (Vector3.Distance(transform.position, bowl_egg.transform.position) < 30)
                {
                    AudioManager.instance.PlayLongClip("spoon_mix", true);
                }
                else
                {
                    AudioManager.instance.StopLongClip("spoon_mix");
                }
            }
        }
    }

    IEnumerator PlayerTips()
    {
        while (true)
        {
            // The returned duration is the move time, so each cycle is the move, an equal pause,
            // then 2 more seconds; at 200 units that is 10 + 10 + 2 seconds.
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(transform.position, nowPointObj.transform.position) * 2);
            yield return new WaitForSeconds(2f);
        }
    }
    IEnumerator PlayerTipsInBowl()
    {
        while (true)
        {
            // Four 20 unit strokes across the target, at one second each, show a rubbing motion,
            // then the loop pauses 2 seconds.
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(new Vector3(-10, 0, 0) + nowPointObj.transform.position, new Vector3(10, 0, 0) + nowPointObj.transform.position));
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(new Vector3(10, 0, 0) + nowPointObj.transform.position, new Vector3(-10, 0, 0) + nowPointObj.transform.position));
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(new Vector3(-10, 0, 0) + nowPointObj.transform.position, new Vector3(10, 0, 0) + nowPointObj.transform.position));
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(new Vector3(10, 0, 0) + nowPointObj.transform.position, new Vector3(-10, 0, 0) + nowPointObj.transform.position));
            yield return new WaitForSeconds(2f);
        }
    }
    private float MoveFingerToShowHowToDo(Vector3 originPos, Vector3 targetPos)
    {
        // Killing first matters: the old tween's OnKill hides the finger, so doing it after
        // SetActive(true) would hide the new hint.
        tween.Kill();
        finger.GetComponent<RectTransform>().position = originPos;
        finger.SetActive(true);
        // The finger moves at 20 units per second; the duration is returned so the callers can
        // wait for it.
        float duration = Vector3.Distance(originPos, targetPos) / 20;
        tween = finger.transform.DOMove(targetPos, duration)
            .SetAutoKill()
            .OnKill(() =>
            {
                finger.SetActive(false);
            });
        return duration;
    }
}
