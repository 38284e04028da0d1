/*
 * Slides this object's child buttons between a collapsed point and their original layout. Start
 * records each descendant and its local position, and every toggle tweens them all together while
 * their raycasts stay off.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using DG.Tweening;
using UnityEngine;

public class ShowBtns : MonoBehaviour
{
    /// <summary>
    /// True means collapsed: hidden buttons move to local zero.
    /// </summary>
    const bool hide = true;
    const bool show = false;
    bool _showHideBtns;

    public bool showHideBtns
    {
        set
        {
            _showHideBtns = value;
            for (int i = 0; i < btns.Count; i++)
            {
                btns[i].GetComponent<UnityEngine.UI.Image>().raycastTarget = false;
                btns[i].transform.DOLocalMove(showHideBtns == hide ? Vector3.zero : btnsPos[i], speed);
            }
            // Raycasts return once the 0.3-second move has elapsed.
            Invoke("RecoverHit",speed);
        }
        get { return _showHideBtns; }
    }

    float speed = 0.3f;
    List<Vector3> btnsPos = new List<Vector3>();
    List<GameObject> btns = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        foreach (Transform child in GetComponentsInChildren<Transform>())
        {
            btns.Add(child.gameObject);
            btnsPos.Add(child.localPosition);
        }

        // GetComponentsInChildren returns this object's own transform first, so index 0 is removed
        // from both lists.
        btnsPos.RemoveAt(0);
        btns.RemoveAt(0);
        showHideBtns = hide;
    }

    void RecoverHit()
    {
        for (int i = 0; i < btns.Count; i++)
        {
            btns[i].GetComponent<UnityEngine.UI.Image>().raycastTarget = true;
        }
    }

    public void OnBtnClick()
    {
        showHideBtns = !showHideBtns;
    }
}
