/*
 * Builds the finished hotdog from topping buttons. nowFoodType shows one of three button groups
 * (salad, cheese, sauce); each Add method reads the clicked button, adds a new image layer from a
 * sprite resource to the front, mid or back container and records it for undo. DeleteOnStep
 * removes the latest layer of the shown type, and Register keeps the object, inactive, under a
 * holder that survives scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class HotdogDone : MonoBehaviour
{
    [SerializeField] private GameObject saladBtns;
    [SerializeField] private GameObject cheeseBtns;
    [SerializeField] private GameObject sauceBtns;

    [SerializeField] private GameObject front;
    [SerializeField] private GameObject mid;
    [SerializeField] private GameObject back;

    void Start()
    {
        // The backing field starts at -1, so this first assignment passes the equality check and
        // shows only the salad buttons.
        nowFoodType = 0;
    }

    private int _nowFoodType = -1;

    List<GameObject[]> salads = new List<GameObject[]>();
    List<GameObject> cheeses = new List<GameObject>();
    List<GameObject> sauces = new List<GameObject>();

    public int nowFoodType
    {
        get
        {
            return _nowFoodType;
        }
        set
        {
            if(_nowFoodType == value)
            {
                return;
            }
            _nowFoodType = value;

            GameObject[] btns = { saladBtns, cheeseBtns, sauceBtns };
            for (int i = 0; i < btns.Length; i++)
            {
                // Only the group at the new index stays active; a value outside 0 to 2 throws an
                // index exception.
                btns[i].gameObject.SetActive(btns[nowFoodType] == btns[i]);
            }
        }
    }

    public void AddSalad()
    {
        // A salad is two layers, one in front and one behind, undone together.
        GameObject[] salad = new GameObject[2];
        GameObject obj = EventSystem.current.currentSelectedGameObject;

        GameObject objF = new GameObject();
        objF.transform.SetParent(front.transform);
        objF.transform.localPosition = Vector3.zero;
        objF.transform.localScale = Vector3.one;
        // The sprite path uses the button name after its first underscore: a button named
        // "salad_3" loads "Sprite/front_03" here and "Sprite/back_03" below.
        objF.AddComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/front_0" + obj.name.Split('_')[1]);
        // Sizes the image to the sprite's pixel size; raycastTarget off keeps layers from blocking
        // the buttons.
        objF.GetComponent<RectTransform>().sizeDelta = objF.GetComponent<Image>().sprite.rect.size;
        objF.GetComponent<Image>().raycastTarget = false;
        salad[0] = objF;
        GameObject objB = new GameObject();
        objB.transform.SetParent(back.transform);
        objB.transform.localPosition = Vector3.zero;
        objB.transform.localScale = Vector3.one;
        objB.AddComponent<RectTransform>();
        objB.AddComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/back_0" + obj.name.Split('_')[1]);
        objB.GetComponent<RectTransform>().sizeDelta = objB.GetComponent<Image>().sprite.rect.size;
        objB.GetComponent<Image>().raycastTarget = false;
        salad[1] = objB;

        salads.Add(salad);

        Sequence seq;
        seq = DOTween.Sequence();
        // Presses the clicked button to 70% and back over 0.4 s.
        seq.Append(obj.transform.DOScale(new Vector3(0.7f, 0.7f, 1f), 0.2f));
        seq.Append(obj.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));
    }

    public void AddCheese()
    {
        GameObject obj = EventSystem.current.currentSelectedGameObject;

        GameObject objC = new GameObject();
        objC.transform.SetParent(mid.transform);
        objC.transform.localPosition = Vector3.zero;
        objC.transform.localScale = Vector3.one;
        // Cheese and sauce both stack in mid; a button suffix of 2 loads "Sprite/mid_12" here.
        objC.AddComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/mid_1" + obj.name.Split('_')[1]);
        objC.GetComponent<RectTransform>().sizeDelta = objC.GetComponent<Image>().sprite.rect.size;
        objC.GetComponent<Image>().raycastTarget = false;
        cheeses.Add(objC);

        Sequence seq;
        seq = DOTween.Sequence();
        seq.Append(obj.transform.DOScale(new Vector3(0.7f, 0.7f, 1f), 0.2f));
        seq.Append(obj.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));
    }

    public void AddSauce()
    {
        GameObject obj = EventSystem.current.currentSelectedGameObject;

        GameObject objS = new GameObject();
        objS.transform.SetParent(mid.transform);
        objS.transform.localPosition = Vector3.zero;
        objS.transform.localScale = Vector3.one;
        objS.AddComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/mid_2" + obj.name.Split('_')[1]);
        objS.GetComponent<RectTransform>().sizeDelta = objS.GetComponent<Image>().sprite.rect.size;
        objS.GetComponent<Image>().raycastTarget = false;
        sauces.Add(objS);

        Sequence seq;
        seq = DOTween.Sequence();
        seq.Append(obj.transform.DOScale(new Vector3(0.7f, 0.7f, 1f), 0.2f));
        seq.Append(obj.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));
    }

    /// <summary>
    /// Removes only the latest layer of the shown type and does nothing on an empty list; any type
    /// other than 0 or 1 is treated as sauce.
    /// </summary>
    public void DeleteOnStep()
    {
        if(nowFoodType == 0)
        {
            if(salads.Count >= 1)
            {
                Destroy(salads[salads.Count - 1][0]);
                Destroy(salads[salads.Count - 1][1]);
                salads.RemoveAt(salads.Count - 1);
            }
        }else if (nowFoodType == 1)
        {
            if (cheeses.Count >= 1)
            {
                Destroy(cheeses[cheeses.Count - 1]);
                cheeses.RemoveAt(cheeses.Count - 1);
            }
        }
        else
        {
            if (sauces.Count >= 1)
            {
                Destroy(sauces[sauces.Count - 1]);
                sauces.RemoveAt(sauces.Count - 1);
            }
        }
    }

    public void ChangeFoodType(int value)
    {
        GameObject obj = EventSystem.current.currentSelectedGameObject;

        Sequence seq;
        seq = DOTween.Sequence();
        seq.Append(obj.transform.DOScale(new Vector3(0.7f, 0.7f, 1f), 0.2f));
        seq.Append(obj.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));

        nowFoodType = value;
    }

    public void Register()
    {
        // An existing holder is reused, so repeated calls share one object; DontDestroyOnLoad
        // keeps it, with this hotdog, across scene loads.
        GameObject parent = GameObject.Find("nullObj");
        if(parent == null)
        {
            parent = new GameObject();
            parent.name = "nullObj";
            DontDestroyOnLoad(parent);
        }
        this.transform.SetParent(parent.transform);
        // Hidden once moved; it stays under the holder while inactive.
        this.transform.gameObject.SetActive(false);
    }
}
