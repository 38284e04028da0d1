/*
 * Restacks children by the number after the underscore in each name: with three children, x_0 gets
 * sibling index 3 - 1 - 0 = 2 and is drawn on top.
 */
using UnityEngine;

public class SetChildsTop : MonoBehaviour {
	// 对父物体的child重新赋值，重置渲染顺序防止干扰动画
	public void SetChilsPos () {
		// Children are copied into an array first because SetSiblingIndex changes the GetChild
		// order while the loop runs.
		Transform[] childs = new Transform[transform.childCount];
		for(int i = 0; i < transform.childCount; i ++){
			childs[i] = transform.GetChild(i);
		}

		foreach(Transform child in childs) {
			child.SetSiblingIndex(transform.childCount - 1 - int.Parse(child.name.Split('_')[1]));
		}
	}
}
