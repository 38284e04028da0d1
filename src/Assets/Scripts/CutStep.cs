/*
 * Sequences the potato-cutting step, where count is the number of finished steps. Each assignment
 * either finishes the level at stepObjs.Length, or moves waiting potatoes to the basket and
 * restarts the finger hint toward board. Start sets count to 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class CutStep : MonoBehaviour
{
    [SerializeField]
    GameObject[] stepObjs;
    [SerializeField]
    GameObject board;
    [SerializeField]
    GameObject potatos;
    int _count;
    [SerializeField]
    GameObject NextSceneBtn;
    [SerializeField]
    GameObject SuccessParticle;

    // Player Tips
    GameObject origin;
    GameObject target;
    [SerializeField]
    public GameObject finger;
    public Tween tween;

    public int count
    {
        get
        {
            return _count;
        }
        set
        {
            this._count = value;
            // Checked before anything else, so reaching stepObjs.Length plays the success effects
            // and starts no new hint.
            if (_count == stepObjs.Length)
            {
                AllDone();
                return;
            }
            if (count == 0)
            {
                // The first step needs at least three stepObjs, and the hint starts from the
                // second one.
                for(var i = 0; i < 3; i++)
                {
                    stepObjs[i].GetComponent<CutPotato>().state = CutPotato.inBasket;
                }
                origin = stepObjs[1];
                target = board;
                StartCoroutine("PlayerTips");
                return;
            }
            for (var i = 0; i < potatos.transform.childCount; i++)
            {
                // Only potatos children that still have a child are checked. Every waiting potato
                // found moves to inBasket, and the last one found becomes the hint origin.
                if(potatos.transform.GetChild(i).childCount != 0)
                if(potatos.transform.GetChild(i).GetChild(0).GetComponent<CutPotato>().state == CutPotato.wait)
                {
                    potatos.transform.GetChild(i).GetChild(0).GetComponent<CutPotato>().state = CutPotato.inBasket;
                    origin = potatos.transform.GetChild(i).GetChild(0).gameObject;
                }
            }
            StartCoroutine("PlayerTips");
        }
    }

    void Start()
    {
        count = 0;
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

    // Player Tips
    System.Collections.IEnumerator PlayerTips()
    {
        while (true)
        {
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(origin.transform.position, target.transform.position));
            yield return new WaitForSeconds(2);
        }
    }
    float MoveFingerToShowHowToDo(Vector3 originPos, Vector3 targetPos)
    {
        tween.Kill();
        finger.GetComponent<RectTransform>().position = originPos;
        finger.SetActive(true);
        // Travel time is the distance over 20 units per second; PlayerTips waits for it, then 2
        // more seconds.
        float time = Vector3.Distance(originPos, targetPos) / 20f;
        tween = finger.transform.DOMove(targetPos, time);
        tween.SetAutoKill();
        tween.OnKill(() => finger.SetActive(false));
        return time;
    }
    public void StopPlayerTip(string tipName)
    {
        StopCoroutine(tipName);
        // Killing the tween fires its OnKill, which hides the finger.
        tween.Kill();
    }
}
