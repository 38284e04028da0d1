/*
 * Controls one chicken wing in the frying step. After a click the wing follows the pointer; when
 * it touches the fryer it shrinks, takes a slot given by the number in its name and adds one to
 * WingOilStep.count. Assigning fried_in_oil starts a bobbing animation and a colour fade, and
 * assigning done returns the wing to its start with the fried sprite. Clicks and releases are
 * ignored once the wing is in the oil, and the WingOilStep hint coroutine is paused during a drag
 * and restarted on release.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WingOil : MonoBehaviour {
	// 步骤控物
	[SerializeField] GameObject steps;
	// 鸡翅物体整体
	[SerializeField] GameObject wings;
	// 对应生肉的背肉图片
	[SerializeField] public Sprite wing_out_oil;
	// 对应生肉的正面肉图片
	[SerializeField] public Sprite wing_in_oil;
	// 对应炸完肉的背肉图片
	[SerializeField] public Sprite wing_out_fried;
	// 对应炸完肉的正面肉图片
	[SerializeField] public Sprite wing_in_fried;

	// 炸物状态
	// 1是生肉状态 2是放入锅中状态 3是油炸状态 -1是出锅后状态
	public const int out_oil = 1, in_oil = 2, fried_in_oil = 3, done = -1;
	private int _state;
	/// <summary>
	/// Each assignment runs the matching case; out_oil, set in Start, has no case and changes
	/// nothing.
	/// </summary>
	public int state {
		get{
			return _state;
		}
		set{
			_state = value;
			switch(_state){
				case in_oil: 	// 放在平底锅上时改变肉状态
					gameObject.transform.GetChild(1).GetComponent<Image>().sprite = wing_in_oil;
					break;
				case fried_in_oil:	// 煎肉状态，变黄
					DoInOilAnimation();
					// The child overlay fades to opaque white over 10 seconds.
					gameObject.transform.GetChild(1).GetChild(0).GetComponent<Image>().DOColor(new Color(1,1,1,1), 10);
					break;
				case done: 		// 出锅后
					gameObject.transform.GetChild(0).gameObject.SetActive(true);
					// SetChilsPos restacks the siblings by the number in their names, which undoes
					// the bring-to-front from OnClick.
					wings.GetComponent<SetChildsTop>().SetChilsPos();

					gameObject.transform.localScale = Vector3.one;
					gameObject.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = wing_out_fried;
					// Removing the collider means the fryer can no longer trigger this wing.
					Destroy(GetComponent<BoxCollider2D>());
					gameObject.transform.position = oldPos;
					gameObject.transform.rotation = Quaternion.Euler (Vector3.zero);
					break;
				default:
					break;
			}
		}
	}

	private Vector3 oldPos = Vector3.zero;
	public Vector3 inOilPos = Vector3.zero;
	private void Start () {
		oldPos = gameObject.transform.position;
		state = out_oil;
	}

	bool followMouse;
	public void OnClick(){
		// Only a wing still in out_oil can be picked up.
		if(state == done || state == in_oil || state == fried_in_oil) return;
		followMouse = true;
		gameObject.transform.GetChild(0).gameObject.SetActive(false); // 隐藏小手

		steps.GetComponent<WingOilStep>().StopCoroutine("PlayerTips");
        steps.GetComponent<WingOilStep>().finger.SetActive(false);

		transform.SetSiblingIndex(transform.parent.childCount - 1);  // 将元素提到最前面显示
		AudioManager.instance.PlayShortClip("button_down");
	}

	public void OnButtonUp(){
		// Ignored while the button is still held, so only a real release snaps the wing back to
		// oldPos.
		if(state == done || state == in_oil || state == fried_in_oil || Input.GetMouseButton(0)) return;
		followMouse = false;
		GetComponent<RectTransform>().position = oldPos;
		if(state == done || state == out_oil){
        	gameObject.transform.GetChild(0).gameObject.SetActive(true); // 显示小手
		}
		AudioManager.instance.PlayShortClip("button_up");
		wings.GetComponent<SetChildsTop>().SetChilsPos();

		steps.GetComponent<WingOilStep>().StartCoroutine("PlayerTips");
	}

	// 放在了平底锅上，肉的状态从生肉切到熟肉片
	private void OnTriggerEnter2D(Collider2D other) {
		if(other.name == "machine" && state == out_oil) {
			AudioManager.instance.PlayShortClip("sausage");
			GetComponent<RectTransform>().localScale = new Vector3(0.75f,0.75f,1);
			state = in_oil;
			// The slot moves left 17 units per index in the name, which must have a number after
			// its first underscore: a name ending in _2 lands at the fryer position plus (10 - 34,
			// 10) = (-24, 10).
			gameObject.transform.position = other.transform.position + new Vector3(10,10,0) - int.Parse(gameObject.transform.name.Split('_')[1]) * new Vector3(17,0,0);
			inOilPos = gameObject.transform.position;
			steps.GetComponent<WingOilStep>().count++;
		}
	}

	// 鼠标一直按着，跟随着鼠标移动
	private void Update(){
		// Following stops as soon as the fryer trigger moves the wing to in_oil, even though
		// followMouse is still true.
		if(state != fried_in_oil && state != done &&state != in_oil && followMouse){
			GetComponent<RectTransform>().position = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0,0,100));
		}
	}

	public Sequence wingOil;
	private void DoInOilAnimation(){
		// The sequence is built each time fried_in_oil is assigned and kept in wingOil; the
		// bobbing pattern matches InOilAnimation.
		wingOil = DOTween.Sequence();
        wingOil.SetDelay(Random.Range(0,0.3f));
        wingOil.Append(gameObject.transform.DOBlendableLocalMoveBy(new Vector3(0,5,0),0.5f));
        wingOil.Append(gameObject.transform.DOBlendableLocalMoveBy(new Vector3(0,-5,0),0.5f));

        wingOil.Insert(Random.Range(0,0.3f),gameObject.transform.DOBlendableLocalMoveBy(new Vector3(3,0,0),0.5f));
        wingOil.Insert(Random.Range(0.4f,0.6f),gameObject.transform.DOBlendableLocalMoveBy(new Vector3(-3,0,0),0.5f));
        wingOil.SetLoops(-1);
	}
}
