/*
 * Shows the finished meal: the bucket, snack and sauce images load sprites named by saved
 * PlayerPrefs strings from Resources/Sprite, then the group drops and grows for one second before
 * rays and smoke appear.
 */
using DG.Tweening;
using UnityEngine;

public class WingEnd : MonoBehaviour
{
    [SerializeField] UnityEngine.UI.Image bucketSprite;
    [SerializeField] UnityEngine.UI.Image snacksSprite;
    [SerializeField] UnityEngine.UI.Image saucesSprite;
    [SerializeField] GameObject rays;
    [SerializeField] GameObject smoke;
    // Start is called before the first frame update
    void Start()
    {
        bucketSprite.sprite = Resources.Load<Sprite>("Sprite/" + PlayerPrefs.GetString("bucket"));
        snacksSprite.sprite = Resources.Load<Sprite>("Sprite/" + PlayerPrefs.GetString("snack"));
        saucesSprite.sprite = Resources.Load<Sprite>("Sprite/" + PlayerPrefs.GetString("sauce"));

        // Sizes each image to its sprite's pixel rectangle so loaded art keeps its native size.
        bucketSprite.GetComponent<RectTransform>().sizeDelta = bucketSprite.sprite.rect.size;
        snacksSprite.GetComponent<RectTransform>().sizeDelta = snacksSprite.sprite.rect.size;
        saucesSprite.GetComponent<RectTransform>().sizeDelta = saucesSprite.sprite.rect.size;

        AudioManager.instance.PlayShortClip("end");
        transform.localScale = new Vector3(0.7f, 0.7f, 1);
        transform.localPosition = new Vector3(9, 20, 0);
        // From scale 0.7 at (9, 20) the group grows to 1.2 and moves to (9, -110) over the same
        // second that StartRayAndSmoke waits.
        transform.DOScale(new Vector3(1.2f, 1.2f, 1), 1);
        transform.DOLocalMove(new Vector3(9, -110, 1), 1);
        Invoke("StartRayAndSmoke", 1);
    }

    void StartRayAndSmoke()
    {
        rays.SetActive(true);
        smoke.SetActive(true);
    }

}
