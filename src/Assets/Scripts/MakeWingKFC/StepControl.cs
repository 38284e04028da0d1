/*
 * Guides a player through adding three eggs, then salt, then a spoon stir, using this object's
 * trigger as the drop zone. stepObjs is read by position: indices 0 to 2 hold Egg components, 3 a
 * SaltControl and 4 a SpoonControl, and count points at the current one. Each finished item
 * schedules the next step three seconds later, and a finger sprite replays a hint for the active
 * step.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StepControl : MonoBehaviour
{
    [SerializeField] GameObject[] stepObjs;
    [SerializeField] public GameObject finger;
    int count = 0;

    [SerializeField] GameObject NextSceneBtn;
    [SerializeField] GameObject SuccessParticle;

    void Start()
    {
        stepObjs[count].GetComponent<Egg>().state = Egg.shouldDo;
        StartCoroutine("PlayerTips");
    }

    /// <summary>
    /// Items are told apart by exact GameObject name; the count checks route eggs, so hits at count
    /// 0 and 1 open the next egg and the hit at count 2 opens the salt.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "egg")
        {
            other.GetComponent<Egg>().state = Egg.done;
            if (count < 2)
            {
                count++;
                Invoke("StartNextEgg", 3);
            }
            else if (count < 3)
            {
                count++;
                Invoke("StartSalt", 3);
            }
        }
        else if (other.name == "salt")
        {
            other.GetComponent<SaltControl>().state = SaltControl.done;
            count++;
            Invoke("StartNextSpoon", 3);
        }
        else if (other.name == "spoon" && other.GetComponent<SpoonControl>().state == SpoonControl.shouldDo)
        {
            // The spoon switches to the bowl-stirring hint only once it has been made the active
            // step.
            StartCoroutine("PlayerTipsInBowl");
        }
    }

    void StartNextEgg()
    {
        stepObjs[count].GetComponent<Egg>().state = Egg.shouldDo;
        StartCoroutine("PlayerTips");
    }
    void StartSalt()
    {
        stepObjs[count].GetComponent<SaltControl>().state = SaltControl.shouldDo;
        StartCoroutine("PlayerTips");
    }
    void StartNextSpoon()
    {
        stepObjs[count].GetComponent<SpoonControl>().state = SpoonControl.shouldDo;
        StartCoroutine("PlayerTips");
    }

    IEnumerator PlayerTips()
    {
        while (true)
        {
            // Reads stepObjs[count] on each pass, so the hint follows whichever step is current.
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(stepObjs[count].GetComponent<RectTransform>().localPosition, GetComponent<RectTransform>().localPosition));
            yield return new WaitForSeconds(2);
        }
    }
    IEnumerator PlayerTipsInBowl()
    {
        while (true)
        {
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(new Vector3(-100, -130, 0), new Vector3(100, -130, 0)));
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(new Vector3(100, -130, 0), new Vector3(-100, -130, 0)));
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(new Vector3(-100, -130, 0), new Vector3(100, -130, 0)));
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(new Vector3(100, -130, 0), new Vector3(-100, -130, 0)));
            yield return new WaitForSeconds(2);
        }

    }

    /// <summary>
    /// Shows the finger at originPos and slides it to targetPos at 200 units per second, hiding it
    /// at the end; the returned duration lets callers wait it out, e.g. each 200-unit bowl stroke
    /// takes 1 second.
    /// </summary>
    float MoveFingerToShowHowToDo(Vector3 originPos, Vector3 targetPos)
    {
        Sequence mySequence = DOTween.Sequence();
        finger.GetComponent<RectTransform>().localPosition = originPos;
        finger.SetActive(true);
        float wait = Vector3.Distance(originPos, targetPos) / 200;
        mySequence.Append(finger.transform.DOLocalMove(targetPos, wait)).AppendCallback(delegate ()
        {
            finger.SetActive(false);
        });
        return wait;
    }

    public void AllDone()
    {
        AudioManager.instance.PlayShortClip("success");
        SuccessParticle.SetActive(true);
        Invoke("ShowNextSceneBtn", 2);
    }

    void ShowNextSceneBtn()
    {
        NextSceneBtn.SetActive(true);
    }
}
