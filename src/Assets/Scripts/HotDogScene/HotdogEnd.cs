/*
 * Plays the ending entrance: with the "end" clip, the object scales from 0.7 to 1.2 and drops from
 * local y 20 to -110 over one second, then the rays and smoke appear.
 */
using DG.Tweening;
using UnityEngine;

public class HotdogEnd : MonoBehaviour
{
    [SerializeField] private GameObject rays;
    [SerializeField] private GameObject smoke;

    void Start()
    {
        AudioManager.instance.PlayShortClip("end");
        this.transform.localScale = new Vector3(0.7f, 0.7f, 1);
        this.transform.localPosition = new Vector3(9, 20, 0);
        this.transform.DOScale(new Vector3(1.2f, 1.2f, 1), 1);
        this.transform.DOLocalMove(new Vector3(9, -110, 1), 1);
        Invoke("StartRayAndSmoke", 1);
    }

    void StartRayAndSmoke()
    {
        rays.SetActive(true);
        smoke.SetActive(true);
    }
}
