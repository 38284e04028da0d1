/*
 * A draggable knife for the cutting step. While it is not waiting it plays a looping idle squash.
 * A press starts a drag, holding moves it under the pointer, and releasing snaps it home. If the
 * held knife touches a collider named "line_...", it plays a cut on the current potato piece,
 * returns home and increments that potato's line_count, which moves CutPotato's cut sequence
 * forward.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class CutKnife : MonoBehaviour
{
    public GameObject nowPotato;
    public Transform knifeParent;
    [SerializeField]
    private bool _isWait = true;
    private Vector3 oldPos = Vector3.zero; //原本的位置

    /// <summary>
    /// Setting true stops the idle loop and blocks the drag handlers. Setting false restarts the
    /// loop; CutPotato does this when the next cut is ready.
    /// </summary>
    public bool isWait
    {
        get{return _isWait;}
        set{
            _isWait = value;
            if(isWait)
                seq.Kill(false); // 停止動畫
            else
                DoAnimation();
        }
    }
    /// <summary>
    /// Counts presses since the last release; OnButtonStay drags only when this is above 0, so
    /// holding a press that began elsewhere does not move the knife.
    /// </summary>
    private int point_count = 0; // 抓刀計次
    private Sequence seq; // 待機用動畫
    private Sequence cutSeq; // 切薯條的動畫
    void Start()
    {
        oldPos = transform.position;
        knifeParent = transform.parent;
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        // Splitting on '_' matches "line_0", "line_3" and so on. The button must still be held,
        // and the line object is then hidden so it cannot trigger a second cut.
        if(other.name.Split('_')[0] == "line")
            if(Input.GetMouseButton(0))
            {
                CutAnimation();
                other.gameObject.SetActive(false);
            }
    }
    public void OnButtonDown()
    {
        if(!isWait && Input.GetMouseButton(0))
        {
            point_count ++;
            GetComponent<RectTransform>().localScale = Vector3.one;
            seq.Kill(false);
            AudioManager.instance.PlayShortClip("button_down");
        }
    }
    public void OnButtonStay()
    {
        if(!isWait && Input.GetMouseButton(0) && point_count>0)
        {
            nowPotato.GetComponent<CutPotato>().StopPlayerTip("PlayerTips");
            // The z offset of 100 makes ScreenToWorldPoint return a point in front of the camera
            // rather than at its near plane.
            GetComponent<RectTransform>().position = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0,0,100));
        }
    }
    public void OnButtonUp()
    {
        if(!isWait && !Input.GetMouseButton(0))
        {
            point_count = 0;
            DoAnimation();
            transform.position = oldPos;
            AudioManager.instance.PlayShortClip("button_up");
            // Started by name, because StopPlayerTip("PlayerTips") can only stop a coroutine that
            // was started by its name.
            nowPotato.GetComponent<CutPotato>().StartCoroutine("PlayerTips");
        }
    }
    private void DoAnimation()
    {
        // Kills the old loop before building a new one, so two loops never run on the same
        // transform.
        seq.Kill(false);
        seq = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(0.9f,1.1f,1f),0.2f));
        seq.Append(transform.DOScale(new Vector3(1.05f,0.95f,1f),0.2f).SetEase(Ease.OutBounce));
        seq.AppendInterval(2);
        seq.SetLoops(-1);
    }
    private void CutAnimation()
    {
        // The knife is parented to the piece under the current line and placed 50 units to its
        // right before the stroke.
        transform.SetParent(nowPotato.GetComponent<CutPotato>().GetNowKnifeParent());
        transform.localPosition = new Vector3(50f,0f,0f);
        // Keeps drags and the idle loop off until CutPotato clears isWait after the cut.
        isWait = true;
        cutSeq = DOTween.Sequence();
        cutSeq.Append(transform.DOBlendableMoveBy(new Vector3(0f,5f,0f),0.5f));
        cutSeq.Append(transform.DOBlendableMoveBy(new Vector3(0f,-16f,0f),0.5f));
        cutSeq.AppendCallback(()=>{
            point_count = 0;
            AudioManager.instance.PlayShortClip("cut");
            transform.position = oldPos;
            transform.rotation = Quaternion.Euler(0f, 0f, 90f);
            transform.SetParent(knifeParent);
            // This increment runs CutPotato's line_count setter, which moves the cut piece and
            // shows the next line.
            nowPotato.GetComponent<CutPotato>().line_count++;
        });
        // Inserted at 0.5 s, the tilt to 120 degrees runs alongside the downward move; both end at
        // 1 s, just before the callback.
        cutSeq.Insert(0.5f,transform.DORotate(new Vector3(0f,0f,120f),0.5f));
    }
}
