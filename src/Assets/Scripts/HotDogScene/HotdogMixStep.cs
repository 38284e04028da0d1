/*
 * Tracks progress through an ordered list of step objects: each assignment to count sets the
 * outTable state on the bun at that index, and reaching the list length plays the success clip,
 * shows the particles and reveals the next-scene button two seconds later.
 */
using UnityEngine;

public class HotdogMixStep : MonoBehaviour
{
    [SerializeField] private GameObject[] stepObjs;

    private int _count;

    public int count
    {
        get => _count;
        set
        {
            _count = value;
            // Checked before indexing, so a count equal to the length never reads past the array.
            if (_count == stepObjs.Length)
            {
                AllDone();
            }
            else
            {
                stepObjs[count].GetComponent<HotdogBun>().state = HotdogBun.outTable;
            }
        }
    }

    [SerializeField] private GameObject NextSceneBtn;
    [SerializeField] private GameObject SuccessParticle;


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
    private void ShowNextSceneBtn()
    {
        NextSceneBtn.SetActive(true);
    }

}
