/*
 * Takes one potato from the basket, through cutting, to a plate. The player drags it onto the
 * board, makes four cuts along the first set of lines and two along the second, and the finished
 * pieces then move to the first empty plate slot. state gates the drag handlers and triggers the
 * board setup and the finish. line_count is incremented by CutKnife after each cut; each step
 * moves the cut piece aside, swaps in its finished version and reveals the next line. PlayerTips
 * loops a finger hint from the knife to the current target line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class CutPotato : MonoBehaviour
{
    [SerializeField]
    private GameObject steps;
    [SerializeField]
    private GameObject inBasketPos;
    [SerializeField]
    private GameObject potatos;
    [SerializeField]
    private GameObject first_cut_potatos; //第一條線切的馬鈴薯
    [SerializeField]
    private GameObject first_cut_lines;
    [SerializeField]
    private GameObject first_done_potatos; //第一次切好的馬鈴薯
    [SerializeField]
    private GameObject second_cut_potatos;
    [SerializeField]
    private GameObject second_cut_lines;
    [SerializeField]
    private GameObject second_done_potatos;
    [SerializeField]
    private GameObject knife;
    [SerializeField]
    private Transform borad; //刀板
    [SerializeField]
    private Transform inPlatePos;
    private int _line_count; //已經切了幾條
    private Vector3 oldPos = Vector3.zero; //原本的位置
    public const int wait = 0;
    public const int inBasket = 1;
    public const int inBoard = 2;
    public const int done = -1;
    private int _state; //0等待1已存在籃中2進入刀板
    /// <summary>
    /// The line the finger hint points at; each branch sets it before starting PlayerTips.
    /// </summary>
    private Transform target;

    public int line_count
    {
        get{return _line_count;}
        set{
            _line_count = value;
            var seq = DOTween.Sequence();
            if(_line_count == 0)
            {
                // At 0 nothing has been cut yet, so only the first line appears and the hint
                // starts.
                first_cut_lines.transform.GetChild(_line_count).gameObject.SetActive(true);
                target = first_cut_lines.transform.GetChild(_line_count);
                StartCoroutine("PlayerTips");
            }
            else if(_line_count < 4)
            {
                seq.Append(first_cut_potatos.transform.GetChild(_line_count-1).DOBlendableLocalMoveBy(new Vector3(150f,120f,0f),0.3f));
                seq.AppendCallback(()=>
                {
                    first_cut_potatos.transform.GetChild(_line_count-1).gameObject.SetActive(false);
                    first_done_potatos.transform.GetChild(_line_count-1).gameObject.SetActive(true);
                    knife.GetComponent<CutKnife>().isWait = false;
                });
                seq.InsertCallback(0.5f,()=>
                {
                    first_cut_lines.transform.GetChild(_line_count).gameObject.SetActive(true);
                    target = first_cut_lines.transform.GetChild(_line_count);
                    StartCoroutine("PlayerTips");
                });
            }
            else if(_line_count == 4)
            {
                // For 4, the knife is re-enabled at once and first pieces 3 and 4 move aside in
                // turn. The first set is then hidden and the second-set potato moves to the board.
                knife.GetComponent<CutKnife>().isWait = false;
                seq.Append(first_cut_potatos.transform.GetChild(_line_count-1).DOBlendableLocalMoveBy(new Vector3(150f,120f,0f),0.4f));
                seq.AppendCallback(()=>
                {
                    first_cut_potatos.transform.GetChild(_line_count-1).gameObject.SetActive(false);
                    first_done_potatos.transform.GetChild(_line_count-1).gameObject.SetActive(true);
                });
                // Append returns the Sequence, so this SetDelay applies to the sequence as a whole
                // rather than to this single move.
                seq.Append(first_cut_potatos.transform.GetChild(_line_count).DOBlendableLocalMoveBy(new Vector3(100f,60f,0f),0.4f)).SetDelay(0.2f);
                seq.AppendCallback(()=>
                {
                    first_cut_potatos.transform.GetChild(_line_count).gameObject.SetActive(false);
                    first_done_potatos.transform.GetChild(_line_count).gameObject.SetActive(true);
                    first_done_potatos.SetActive(false);
                    second_cut_potatos.SetActive(true);
                    second_cut_potatos.transform.DOMove(borad.position,0.3f).OnKill(()=>{
                        second_cut_lines.transform.GetChild(_line_count-4).gameObject.SetActive(true);
                        target = second_cut_lines.transform.GetChild(_line_count-4);
                        StartCoroutine("PlayerTips");
                    });
                });
            }
            else if(line_count == 5)
            {
                knife.GetComponent<CutKnife>().isWait = false;
                seq.Append(second_cut_potatos.transform.GetChild(_line_count-5).DOBlendableLocalMoveBy(new Vector3(50f,30f,0f),0.4f));
                seq.AppendCallback(()=>
                {
                    second_cut_potatos.transform.GetChild(_line_count-5).gameObject.SetActive(false);
                    second_done_potatos.transform.GetChild(_line_count-5).gameObject.SetActive(true);
                });
                seq.InsertCallback(0.5f,()=>
                {
                    second_cut_lines.transform.GetChild(_line_count-4).gameObject.SetActive(true);
                    target = second_cut_lines.transform.GetChild(_line_count-4);
                    StartCoroutine("PlayerTips");
                });
            }
            else if(line_count == 6)
            {
                // For 6, second pieces 1 and 2 slide aside in turn. No line follows, and the knife
                // is not re-enabled.
                seq.Append(second_cut_potatos.transform.GetChild(_line_count-5).DOBlendableLocalMoveBy(new Vector3(50f,30f,0f),0.4f));
                seq.AppendCallback(()=>
                {
                    second_cut_potatos.transform.GetChild(_line_count-5).gameObject.SetActive(false);
                    second_done_potatos.transform.GetChild(_line_count-5).gameObject.SetActive(true);
                });
                seq.Append(second_cut_potatos.transform.GetChild(_line_count-4).DOBlendableLocalMoveBy(new Vector3(50f,30f,0f),0.4f));
                seq.AppendCallback(()=>
                {
                    second_cut_potatos.transform.GetChild(_line_count-4).gameObject.SetActive(false);
                    second_done_potatos.transform.GetChild(_line_count-4).gameObject.SetActive(true);
                }).SetDelay(0.5f);
                // Takes the first plate slot with no children, moves the finished pieces there and
                // shrinks them to half size from 1.3 s. The potato is then parented to that slot,
                // which fills it for the next potato, and state becomes done. If no slot is empty,
                // state stays unchanged.
                for(int i = 0; i < inPlatePos.childCount; i ++)
                {
                    if(inPlatePos.GetChild(i).childCount == 0)
                    {
                        seq.Append(second_done_potatos.transform.DOMove(inPlatePos.GetChild(i).position,0.5f));
                        seq.Insert(1.3f,second_done_potatos.transform.DOScale(new Vector3(0.5f,0.5f,1f),0.5f));
                        seq.AppendCallback(()=>{
                            // The lambda captures the loop variable i; the break right after keeps
                            // i at the chosen slot when the callback runs.
                            transform.SetParent(inPlatePos.GetChild(i));
                            state = done;
                        });
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// wait and inBasket only store the value. inBoard sets up cutting, and done hands control
    /// back.
    /// </summary>
    public int state
    {
        get{return _state;}
        set{
            _state = value;
            switch(_state)
            {
                case wait:
                case inBasket:
                    break;
                case inBoard:
                    // Resets every other basket potato from inBasket to wait so it can no longer
                    // be dragged. This potato was already set to inBoard above, so the loop skips
                    // it.
                    for(int i = 0; i < potatos.transform.childCount; i++)
                    {
                        if(potatos.transform.GetChild(i).childCount != 0)
                        {
                            if(potatos.transform.GetChild(i).GetChild(0).GetComponent<CutPotato>().state == inBasket)
                            {
                                potatos.transform.GetChild(i).GetChild(0).GetComponent<CutPotato>().state = wait;
                            }
                        }
                    }
                    // The knife now cuts this potato and is released from waiting.
                    knife.GetComponent<CutKnife>().nowPotato = gameObject;
                    knife.GetComponent<CutKnife>().isWait = false;
                    transform.GetChild(1).gameObject.SetActive(false);
                    first_cut_potatos.SetActive(true);
                    first_cut_potatos.transform.localScale = Vector3.zero;
                    // first_cut_potatos scales up from 0 over 0.3 s; when that tween ends,
                    // line_count = 0 reveals the first line.
                    first_cut_potatos.transform.DOScale(Vector3.one,0.3f).OnKill(() =>
                    {
                        line_count = 0;
                    });
                    break;
                case done:
                    knife.GetComponent<CutKnife>().isWait = true;
                    // Increments the CutStep counter once per finished potato.
                    steps.GetComponent<CutStep>().count++;
                    break;
            }
        }
    }
    private void SetNextState()
    {
        steps.GetComponent<CutStep>().count++;
        AudioManager.instance.PlayShortClip("crumbs");
    }
    /// <summary>
    /// Returns the piece under the current line: first-set piece line_count for 0 to 3, otherwise
    /// second-set piece line_count-4, so 5 gives second piece 1. CutKnife parents itself here for
    /// the stroke.
    /// </summary>
    public Transform GetNowKnifeParent()
    {
        if(line_count < 4)
            return first_cut_potatos.transform.GetChild(line_count);
        else
            return second_cut_potatos.transform.GetChild(line_count-4);
    }
    void Start()
    {
        oldPos = transform.position;
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        // Only a potato being dragged from the basket reacts; it snaps to the board and enters
        // inBoard.
        if(other.name == "in_board_pos" && state == inBasket)
        {
            transform.position = borad.position;
            state = inBoard;
        }
    }
    public void OnButtonDown()
    {
        if(state == inBasket && Input.GetMouseButton(0))
        {
            AudioManager.instance.PlayShortClip("button_down");
            // While dragged, the potato is parented to steps, its child 0 is hidden and the
            // CutStep hint stops.
            transform.SetParent(steps.transform);
            transform.GetChild(0).gameObject.SetActive(false);
            steps.GetComponent<CutStep>().StopPlayerTip("PlayerTips");
        }
    }
    public void OnButtonStay()
    {
        if(state == inBasket && Input.GetMouseButton(0))
        {
            GetComponent<RectTransform>().position = Camera.main.ScreenToWorldPoint(Input.mousePosition+ new Vector3(0,0,100));
        }
    }
    public void OnButtonUp()
    {
        if(state == inBasket && !Input.GetMouseButton(0))
        {
            // A release that did not reach the board returns the potato to the basket at the
            // position saved in Start and restarts the CutStep hint.
            transform.SetParent(inBasketPos.transform);
            transform.position = oldPos;
            transform.GetChild(0).gameObject.SetActive(true);
            AudioManager.instance.PlayShortClip("button_up");
            steps.GetComponent<CutStep>().StartCoroutine("PlayerTips");
        }
    }
    [SerializeField]
    public GameObject finger;
    public Tween tween;
    /// <summary>
    /// Waits for each finger trip, then pauses 2 s, and repeats until stopped by name; target must
    /// be set before this starts.
    /// </summary>
    IEnumerator PlayerTips()
    {
        while(true)
        {
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(knife.transform.position,target.position));
            yield return new WaitForSeconds(2);
        }
    }
    float MoveFingerToShowHowToDo(Vector3 originPos,Vector3 targetPos)
    {
        tween.Kill(false);
        finger.GetComponent<RectTransform>().position = originPos;
        finger.SetActive(true);
        // Travel time is distance divided by 20, so a distance of 200 takes 10 s.
        float time = Vector3.Distance(originPos,targetPos)/20f;
        tween = finger.transform.DOMove(targetPos,time);
        tween.SetAutoKill();
        // OnKill hides the finger both when the move completes and auto-kills and when it is
        // killed early.
        tween.OnKill(()=>{
            finger.SetActive(false);
        });
        return time;
    }
    public void StopPlayerTip(string tipName)
    {
        finger.SetActive(false);
        tween.Kill(false);
        // StopCoroutine with a string stops only coroutines started with that same string, which
        // is how CutKnife and this class start PlayerTips.
        StopCoroutine(tipName);
    }
}
