/*
 * Starts the first WingEggBread step and ends the sequence once count reaches the number of steps.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StepWingEggBread : MonoBehaviour
{
    [SerializeField] GameObject[] stepObjs;
    int _count = 0;
    public int count
    {
        get { return _count; }
        // Completion is detected here, so callers only need to increment count; reaching
        // stepObjs.Length plays the success sound, shows particles and reveals the next-scene
        // button two seconds later.
        set
        {
            _count = value;
            if (_count == stepObjs.Length)
            {
                AllDone();
            }
        }
    }

    [SerializeField] GameObject NextSceneBtn;
    [SerializeField] GameObject SuccessParticle;

    // Start is called before the first frame update
    void Start()
    {
        stepObjs[count].GetComponent<WingEggBread>().state = WingEggBread.shouldDo;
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
