/*
 * Drives the fries through a drag-to-fry flow: the player drags them from the basket onto the
 * fryer, waits for a 15-second slider, scoops them with the spoonful and drops them on the plate.
 * The state property is a small state machine whose setter does the work of each transition. This
 * class and FryFriesSpoonful set each other's state: inOil moves the spoon to its inBasket state,
 * and the spoon's done case moves the fries to done. A looping pointing-finger hint (PlayerTips)
 * runs between whatever origin and target the current state sets, and it is stopped and restarted
 * around each drag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class FryFries : MonoBehaviour {
	// 弹出勺子
	[SerializeField] GameObject spoonful;
	// 弹出薯条
	[SerializeField] GameObject inSpoonful;
	// 锅物体
	[SerializeField] GameObject machine;
	// 进度条
	[SerializeField] GameObject slider;
	// 薯条物体
	[SerializeField] GameObject fries;

	// 炸薯条状态
	// 大于1是在篮子中  大于2是在锅中 大于3是炸完了 -1是吃掉了
	public const int inBasket = 1, inOil = 2, fried = 3, done = -1;
	private int _state;

	// 进入下一个场景的按钮
    [SerializeField] GameObject NextSceneBtn;
    // 所有操作完成后的粒子特效
    [SerializeField] GameObject SuccessParticle;

	/// <summary>
	/// Each assignment runs its case even if the value is unchanged, so assigning the same state
	/// again restarts coroutines and tweens.
	/// </summary>
	public int state {
		get{
			return _state;
		}
		set{

			_state = value;
			switch(_state){
				case inBasket:	// 在篮子中
					// The hint finger runs from the fries to the fryer.
					origin = transform;
					target = machine.transform;
					StartCoroutine("PlayerTips");
					break;
				case inOil: 	// 放到平底锅中
					AudioManager.instance.PlayLongClip("frying",true);

					// The basket hint is stopped before origin and target are repointed, so only
					// one PlayerTips loop runs.
					StopPlayerTip("PlayerTips");
					origin = spoonful.transform;    // 提示用户拿起勺子
					target = transform;
					StartCoroutine("PlayerTips");

					// StartPops runs on the OilMachine's own MonoBehaviour, so the done case has
					// to stop it there by the same name.
					machine.GetComponent<OilMachine>().StartCoroutine("StartPops");
					transform.GetChild(1).gameObject.SetActive(false); // 隐藏薯条左球半
					fries.SetActive(true);
					for(int i =0; i < fries.transform.childCount; i++){
						// Each fry's overlay fades toward white over the same 15 seconds that the
						// slider takes.
						fries.transform.GetChild(i).GetChild(0).GetComponent<Image>().DOColor(Color.white, 15);
					}
					slider.SetActive(true);
					// 进度条走完自动炸完了
					slider.GetComponent<Slider>().DOValue(1, 15).OnKill(()=>{
						slider.SetActive(false);				
						state = fried;
					});
					// Puts the spoonful into its inBasket state, which starts its bounce
					// animation.
					spoonful.GetComponent<FryFriesSpoonful>().state = FryFriesSpoonful.inBasket;
					break;
				case fried: 	// 炸完
					break;
				case done:
					// Reached when FryFriesSpoonful finishes on the plate; it undoes the frying
					// setup, puts the fries back under the fryer at their start position and plays
					// the success sequence.
					machine.GetComponent<OilMachine>().StopCoroutine("StartPops"); 	// 停止锅上冒气泡协程
					transform.SetParent(machine.transform);				// 恢复父物体
					transform.position = oldPos; 						// 恢复初始位置
					transform.localRotation = Quaternion.Euler (0, 0, 0); // 恢复初始角度

					transform.GetChild(1).gameObject.SetActive(true); // 显示薯条左球半
					transform.GetChild(1).GetChild(0).gameObject.SetActive(true); // 显示薯条右球半
					AllDone();														// 完成当前场景
					AudioManager.instance.StopLongClip("frying");
					AudioManager.instance.StopLongClip("stove");
					break;
				default:
					break;
			}
		}
	}

	private Vector3 oldPos = Vector3.zero;
	private void Start () {
		AudioManager.instance.PlayShortClip("tong");
		AudioManager.instance.PlayLongClip("stove",true);

		state = inBasket;
		// oldPos is the basket position that OnButtonUp and the done case snap back to.
		oldPos = transform.position;
	}

	// 放到锅中和属于薯条放到食物盘中 状态切换
    private void OnTriggerEnter2D(Collider2D other) {
        // The fryer drop is accepted only from inBasket, so a second trigger contact does not
        // rerun the inOil setup.
        if(other.name == "machine" && state == inBasket){
			transform.position = other.transform.position - new Vector3(10,-7,0);
			state = inOil;
		}
		// Once fried, touching the spoon hides the loose fries and parents this object to
		// inSpoonful so it moves with the spoon; the spoon's own trigger handles its state change.
		if(other.name == "spoonful" && state== fried){
			fries.SetActive(false);
			transform.SetParent(inSpoonful.transform);
			transform.localPosition = Vector3.zero;
		}
	}


	// 拿起物体
	public void OnButtonDown(){
		// All three button handlers act only in inBasket; in later states the fries move with the
		// spoonful instead.
		if(state == inBasket && Input.GetMouseButton(0)){
			AudioManager.instance.PlayShortClip("button_down");
			transform.GetChild(0).gameObject.SetActive(false);
			StopPlayerTip("PlayerTips");
		};
	}
	// 跟随鼠标移动物体
	public void OnButtonStay(){
		if(state == inBasket && Input.GetMouseButton(0)){
			// The z of 100 gives ScreenToWorldPoint its distance from the camera for the converted
			// pointer position.
			GetComponent<RectTransform>().position = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0,0,100));
		}
	}
	// 放下物体
	public void OnButtonUp(){
		if(state == inBasket && !Input.GetMouseButton(0)) {
			// A release that did not hit the fryer leaves state at inBasket, so the fries snap
			// back to oldPos and the hint restarts.
			transform.position = oldPos;
			transform.GetChild(0).gameObject.SetActive(true);
			AudioManager.instance.PlayShortClip("button_up");
			StartCoroutine("PlayerTips");
		}
	}

	// 完成
	public void AllDone() {
        AudioManager.instance.PlayShortClip("success");
        SuccessParticle.SetActive(true);
        // The next-scene button appears two seconds after the success effects.
        Invoke("ShowNextSceneBtn", 2);
    }

    // 显示过渡到下一个场景的按钮
    private void ShowNextSceneBtn() {
		NextSceneBtn.SetActive(true);
    }

	// 协程 让小手动起来指引用户操作
	[SerializeField] public GameObject finger;
    public Transform origin;
    public Transform target;
    IEnumerator PlayerTips() {
        while(true) {
            // Waits for the finger's travel time and then two more seconds, so each hint cycle
            // lasts distance / 20 + 2 seconds.
            yield return new WaitForSeconds(MoveFingerToShowHowToDo(origin.position, target.position));
            yield return new WaitForSeconds(2);
        }
	}

    public Tween tween;
	private float MoveFingerToShowHowToDo(Vector3 originPos, Vector3 targetPos) {
        // Killing the old tween fires its OnKill and hides the finger before it is shown again at
        // the new origin.
        tween?.Kill();

        finger.GetComponent<RectTransform>().position = originPos;
        finger.SetActive(true);
        // The finger moves at 20 units per second, so a 100-unit gap takes 5 seconds.
        float time = Vector3.Distance(originPos, targetPos) / 20;
        tween = finger.transform.DOMove(targetPos, time);
        tween.SetAutoKill();
        tween.OnKill(() => {
            finger.SetActive(false);
        });
        return time;
    }

	public void StopPlayerTip(string tipName){
        // Stopping by name only affects coroutines started by name on this component; killing the
        // tween hides the finger through its OnKill.
        StopCoroutine(tipName);
        tween?.Kill();
    }

}
