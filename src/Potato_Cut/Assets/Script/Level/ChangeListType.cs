/*
 * Shows one of three item groups in a scrolling list (0 buckets, 1 snacks, 2 sauces), hides the
 * other two and resizes the list content to fit the visible items. The chosen food, bucket, snack
 * and sauce sprite names are saved in PlayerPrefs under "food", "bucket", "snack" and "sauce".
 * Start saves the initial names and opens group 0. After that, button handlers call ChangType to
 * switch groups and the Chang...Sprite methods to swap a sprite and update its saved name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
public class ChangeListType : MonoBehaviour
{
    [SerializeField]
    private Image bucketSprite;
    [SerializeField]
    private Image snacksSprite;
    [SerializeField]
    private Image saucesSprite;
    [SerializeField]
    private GameObject[] buckets;
    [SerializeField]
    private GameObject[] snacks;
    [SerializeField]
    private GameObject[] sauces;
    [SerializeField]
    private GameObject content;
    [SerializeField]
    private Image food;
    private int _listType = -1; // 0 : bucket / 1 : snack / 2 : sauce
    /// <summary>
    /// The setter resets the content's local position to (0,-30,0) and turns on only the objects of
    /// the chosen group. It then sets the content height to their heights plus 30 each, so two
    /// visible items 100 high give 260. A value outside 0..2 fails when indexing objs.
    /// </summary>
    private int listType
    {
        get {return _listType;}
        set 
		{
			_listType = value;
            content.GetComponent<RectTransform>().localPosition = new Vector3(0,-30f,0);
			var objs = new GameObject[3][]{buckets,snacks,sauces};
			float height = 0f;
			foreach(var type in objs)
			{
                foreach(var obj in type)
				{
                    obj.SetActive(objs[listType] == type);
					if(obj.activeSelf)
						height += obj.GetComponent<RectTransform>().rect.height + 30;
				}
			}
            content.GetComponent<RectTransform>().sizeDelta = new Vector2(0f,height);
        }
    }
    private void Start()
    {
        PlayerPrefs.SetString("food",food.sprite.name);
        PlayerPrefs.SetString("bucket",bucketSprite.sprite.name);
        PlayerPrefs.SetString("snack",snacksSprite.sprite.name);
        PlayerPrefs.SetString("sauce",saucesSprite.sprite.name);
        // Assigned through the property rather than the field, so the visibility and content
        // height are applied on the first frame.
        listType = 0;
    }
    public void ChangType(int value)
    {
        listType = value;
        // The button that raised the click is read from the EventSystem, shrunk to 0.7 over 0.2 s
        // and returned to full size over another 0.2 s.
        var obj = EventSystem.current.currentSelectedGameObject;
        var seq = DOTween.Sequence();
        seq.Append(obj.transform.DOScale(new Vector3(0.7f,0.7f,1f),0.2f));
        seq.Append(obj.transform.DOScale(new Vector3(1f,1f,1f),0.2f));
    }
    public void ChangBucketSprite(Sprite _sprite)
    {
        bucketSprite.sprite = _sprite;
        PlayerPrefs.SetString("bucket",_sprite.name);
    }
    public void ChangSnacksSprite(Sprite _sprite)
    {
        // Only the snack image is resized to the new sprite's pixel size; the bucket and sauce
        // images keep their size.
        snacksSprite.GetComponent<RectTransform>().sizeDelta = _sprite.rect.size;
        snacksSprite.sprite = _sprite;
        PlayerPrefs.SetString("snack",_sprite.name);
    }
    public void ChangSaucesSprite(Sprite _sprite)
    {
        saucesSprite.sprite = _sprite;
        PlayerPrefs.SetString("sauce",_sprite.name);
    }
}
