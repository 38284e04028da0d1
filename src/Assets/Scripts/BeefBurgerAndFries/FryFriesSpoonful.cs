/*
 * Runs the spoon's side of the frying flow: it waits, bounces once the fries are in the oil, picks
 * up fried fries, and finishes when dropped on the plate. Its state setter repoints the FryFries
 * hint toward the plate once the fries are collected. On done it resets itself and sets the fries
 * to done. Dragging moves the Rigidbody2D so trigger contacts with the fries and plate can happen.
 */
using UnityEngine;
using DG.Tweening;

public class FryFriesSpoonful : MonoBehaviour {
	// 薯条放到锅中前的物体
	[SerializeField] GameObject fries;
	// 薯条放到锅中后的物体
	[SerializeField] GameObject fries_in_spoonful;

	// 锅的位置和食物盘的位置
	[SerializeField] Transform machine;
	[SerializeField] Transform plate;

	// 勺子状态
	// 大于0在回收篮 大于1是在锅中 大于2采集的薯条 -1整体过程完成
	public const int wait = 0,inBasket = 1, colleted = 2, done = -1;
	private int _state;

	public int state {
		get{
			return _state;
		}
		set{
			_state = value;
			switch (_state) {
				case inBasket: 	// 勺子放在了油炸机中
					DoAnimation();
					break;
				case colleted: 	// 勺子采集了薯条
					fries_in_spoonful.SetActive(true);

					// PlayerTips reads origin and target on each loop, so the new plate hint takes
					// effect on the next cycle.
					fries.GetComponent<FryFries>().origin = fries.transform;
					fries.GetComponent<FryFries>().target = plate.transform;
					break;
				case done:		// 最终收尾工作，回恢复初始状态
					// Stops the idle bounce before the spoon returns to its start pose at -45
					// degrees.
					seq.Kill();
					transform.position = oldPos;
					transform.localRotation = Quaternion.Euler(0,0,-45);

					fries.GetComponent<FryFries>().state = FryFries.done;
					fries_in_spoonful.SetActive(false);

					transform.GetChild(0).gameObject.SetActive(true);
					break;
				default:
					break;
			}
		}
	}
	
	private Vector3 oldPos = Vector3.zero;
	private void Start () {
		// wait matches no case, so nothing happens until FryFries assigns inBasket.
		state = wait;
		oldPos = transform.position;
	}
	
    private void OnTriggerEnter2D(Collider2D other) {
        // Touching the fries collects them only while they report fried.
        if(other.name == "fries" && other.GetComponent<FryFries>().state == FryFries.fried) {
			state = colleted;
		}
		if(other.name == "plate" && state == colleted) {
			state = done;
		}
	}

	// 手指按下
	public void OnButtonDown(){
		if(state == inBasket|| state == colleted && Input.GetMouseButton(0)){
			fries.GetComponent<FryFries>().StopPlayerTip("PlayerTips");
			transform.localRotation = Quaternion.Euler(0,0,0);
			AudioManager.instance.PlayShortClip("button_down");
			// The bounce is stopped while dragging; OnButtonUp restarts it through DoAnimation.
			seq.Kill();
			transform.GetChild(0).gameObject.SetActive(false);
		}
	}

	// 跟随鼠标滑动
	public void OnButtonStay(){
		if(state == inBasket|| state == colleted && Input.GetMouseButton(0)){
			GetComponent<Rigidbody2D>().MovePosition(Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0,0,100)));
			// Zeroing velocity after MovePosition keeps the body where the pointer puts it.
			GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		}
	}

	// 手指弹开
	public void OnButtonUp(){
		if(state == inBasket|| state == colleted && !Input.GetMouseButton(0)){
			

			DoAnimation();
			// An empty spoon goes back to its basket pose; a loaded spoon is placed above the
			// fryer at an offset of (-6, 20) instead.
			if(state == inBasket){
				transform.position = oldPos;
				transform.localRotation = Quaternion.Euler(0,0,-45);
			}else{
				transform.position = machine.position + new Vector3(-6,20,00);
			}
			fries.GetComponent<FryFries>().StartCoroutine("PlayerTips");
			transform.GetChild(0).gameObject.SetActive(true);
			AudioManager.instance.PlayShortClip("button_up");
		}
	}

	Sequence seq;
	private void DoAnimation(){
		// Killing the previous sequence first keeps only one looping bounce running.
		seq.Kill();
		seq = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(0.9f,1.1f,1),0.2f));
        seq.Append(transform.DOScale(new Vector3(1.05f,0.95f,1),0.2f).SetEase(Ease.OutBounce));
		// Each loop is 0.4 s of squash and stretch followed by 2 s of rest.
		seq.AppendInterval(2f);
        seq.SetLoops(-1);
	}
}
