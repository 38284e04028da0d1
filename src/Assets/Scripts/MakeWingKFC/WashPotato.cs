/*
 * Drives one potato through drag, scrub and place-on-plate phases alongside a WashStep on the
 * steps object. Each assignment to state runs that state's side effects, while pointer handlers
 * and trigger contacts decide when to advance. Finishing raises WashStep.count so it can open the
 * remaining potatoes, and the finger hints chosen by state are tracked in tween so one call can
 * stop them.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class WashPotato : MonoBehaviour
{
    [SerializeField] GameObject steps;
    [SerializeField] GameObject outWaterPos;
    [SerializeField] GameObject inWaterPos;
    [SerializeField] GameObject donePos;
    [SerializeField] GameObject inWaterSpite;
    [SerializeField] GameObject dirtSpite;
    [SerializeField] GameObject slider;
    [SerializeField] GameObject potatos;

    public const int wait = 0;
    public const int outWater = 1;
    public const int inWater = 2;
    public const int clean = 3;
    public const int done = -1;
    Vector3 oldPos = Vector3.zero;
    int _state = wait;
    GameObject target;
    [SerializeField] public GameObject finger;
    public Tween tween;
    public int state
    {
        get { return _state; }
        set
        {
            _state = value;
            switch (_state)
            {
                case wait:
                    break;
                case outWater:
                    break;
                case inWater:
                    // Entering water makes other potatoes that were draggable wait again, so only
                    // this one is handled; slots with no child are skipped.
                    for (int i = 0; i < potatos.transform.childCount; i++)
                    {
                        if (potatos.transform.GetChild(i).childCount == 0) continue;
                        if (potatos.transform.GetChild(i).GetChild(0).GetComponent<WashPotato>().state == outWater)
                        {
                            potatos.transform.GetChild(i).GetChild(0).GetComponent<WashPotato>().state = wait;
                        }
                    }
                    transform.position = inWaterPos.transform.position;
                    transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -30));
                    inWaterSpite.SetActive(true);
                    slider.SetActive(true);
                    StartCoroutine("FingerUpDown");
                    break;
                case clean:
                    StopCoroutine("FingerUpDown");
                    target = donePos;
                    StartCoroutine("PlayerTips");
                    break;
                case done:
                    // Stops the drag hint, moves the potato under donePos and destroys the slot it
                    // came from.
                    StopPlayerTip("PlayerTips");
                    transform.SetParent(donePos.transform);
                    Destroy(outWaterPos);
                    transform.localPosition = Vector3.zero;
                    transform.localRotation = Quaternion.Euler(Vector3.zero);
                    transform.localScale = new Vector3(0.7f, 0.7f, 1);
                    // Unity destroys objects after the current frame, so delaying the step advance
                    // by one frame's time lets outWaterPos disappear before WashStep reacts to the
                    // new count.
                    Invoke("SetNextState", Time.deltaTime);
                    break;
            }
        }
    }

    void SetNextState()
    {
        steps.GetComponent<WashStep>().count++;
        AudioManager.instance.PlayShortClip("crumbs");
    }

    void Start()
    {
        // World position of the resting slot, used to snap back when a drag is dropped outside the
        // water.
        oldPos = transform.position;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "water" && state == outWater)
        {
            AudioManager.instance.PlayLongClip("wash", true);
            // Resetting the reference point keeps the jump from the drag into the scrub from
            // counting as scrubbing.
            mouseOldPos = Input.mousePosition;
            state = inWater;
        }

        if (other.name == "plate" && state == clean)
        {
            state = done;
        }
    }

    public void OnButtonDown()
    {
        mouseOldPos = Input.mousePosition;
        if (state == outWater && Input.GetMouseButton(0))
        {
            // Parents the potato to steps while it is dragged and stops WashStep's hint.
            transform.SetParent(steps.transform);
            transform.GetChild(0).gameObject.SetActive(false);
            steps.GetComponent<WashStep>().StopPlayerTip("PlayerTips");
            AudioManager.instance.PlayShortClip("button_down");
        }

        if (state == inWater && Input.GetMouseButton(0))
        {
            AudioManager.instance.PlayLongClip("wash", true);
        }

        if (state == clean && Input.GetMouseButton(0))
        {
            transform.GetChild(0).gameObject.SetActive(false);
            inWaterSpite.SetActive(false);
            AudioManager.instance.PlayShortClip("button_down");
        }
    }

    /// <summary>
    /// Remaining scrub budget in screen pixels divided by 100; 96 units means 9600 pixels of
    /// pointer travel clean the potato.
    /// </summary>
    float allDistance = 96;
    Vector3 mouseOldPos = Vector3.zero;
    public void OnButtonStay()
    {
        // && binds tighter than ||, so an outWater potato follows the pointer without the button
        // check while a clean one needs the button held; z 100 sets the camera distance for
        // ScreenToWorldPoint.
        if (state == outWater || state == clean && Input.GetMouseButton(0))
        {
            GetComponent<RectTransform>().position = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 100));

        }
        // Scrubbing counts only while the pointer moves and stays within 10 world units of the
        // potato.
        if (state == inWater && Input.GetMouseButton(0) && Input.mousePosition != mouseOldPos && Vector3.Distance(transform.position, Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 100))) < 10)
        {
            // Example: a 300-pixel stroke removes 3, leaving 93, so the slider shows about 0.03
            // and the dirt alpha about 0.97.
            allDistance -= Vector3.Distance(mouseOldPos, Input.mousePosition) / 100;
            mouseOldPos = Input.mousePosition;
            slider.GetComponent<UnityEngine.UI.Slider>().value = 1 - allDistance / 96;
            dirtSpite.GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, allDistance / 96);
            if (allDistance <= 0)
            {
                inWaterSpite.SetActive(false);
                slider.SetActive(false);
                state = clean;
                AudioManager.instance.StopLongClip("wash");
            }
        }
    }

    public void OnButtonUp()
    {
        // Releasing before reaching the water returns the potato to its slot and restarts
        // WashStep's drag hint.
        if (state == outWater && !Input.GetMouseButton(0))
        {
            transform.SetParent(outWaterPos.transform);
            transform.position = oldPos;
            transform.GetChild(0).gameObject.SetActive(true);
            AudioManager.instance.PlayShortClip("button_up");
            steps.GetComponent<WashStep>().StartCoroutine("PlayerTips");
        }
        if (state == inWater && !Input.GetMouseButton(0))
        {
            AudioManager.instance.StopLongClip("wash");
        }
        if (state == clean && !Input.GetMouseButton(0))
        {
            transform.position = inWaterPos.transform.position;
            transform.GetChild(0).gameObject.SetActive(true);
            inWaterSpite.SetActive(true);
            AudioManager.instance.PlayShortClip("button_up");
        }
    }

    IEnumerator PlayerTips()
    {
        while (true)
        {
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(transform.position, target.transform.position));
            yield return new WaitForSeconds(2);
        }
    }

    IEnumerator FingerUpDown()
    {
        while (true)
        {
            // Up-down strokes of 10 units take 0.5 seconds each at 20 units per second.
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(transform.position + new Vector3(0, 5, 0), transform.position + new Vector3(0, -5, 0)));
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(transform.position + new Vector3(0, -5, 0), transform.position + new Vector3(0, 5, 0)));
            yield return new WaitForSeconds(2);
        }
    }

    /// <summary>
    /// Kills any running finger tween first, then slides the finger at 20 world units per second;
    /// SetAutoKill makes completion fire OnKill too, so the finger hides whether the move ends or
    /// is interrupted.
    /// </summary>
    float MoveFingerToShowHowToDo(Vector3 originPos, Vector3 targetPos)
    {
        tween.Kill();
        finger.GetComponent<RectTransform>().position = originPos;
        finger.SetActive(true);
        float wait = Vector3.Distance(originPos, targetPos) / 20;
        tween = finger.transform.DOMove(targetPos, wait).SetAutoKill().OnKill(delegate ()
        {
            finger.SetActive(false);
        });
        return wait;
    }

    public void StopPlayerTip(string tipName)
    {
        StopCoroutine(tipName);
        tween.Kill();
    }
}
