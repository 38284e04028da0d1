/*
 * Makes a piece bob in the oil by looping blendable relative moves, up and down plus a sideways
 * shift at random offsets within each loop. FixedUpdate clamps the local position to a box from
 * -80 to 120 on x and -25 to 35 on y, so the drift stays inside it.
 */
using UnityEngine;
using DG.Tweening;

public class InOilAnimation : MonoBehaviour {

    public Sequence inOilSeq;
	private void OnEnable() {
        inOilSeq = DOTween.Sequence();
        inOilSeq.SetDelay(Random.Range(0,0.3f));
        inOilSeq.Append(gameObject.transform.DOBlendableLocalMoveBy(new Vector3(0,5,0),0.5f));
        inOilSeq.Append(gameObject.transform.DOBlendableLocalMoveBy(new Vector3(0,-5,0),0.5f));

        inOilSeq.Insert(Random.Range(0,0.3f),gameObject.transform.DOBlendableLocalMoveBy(new Vector3(3,0,0),0.5f));
        inOilSeq.Insert(Random.Range(0.4f,0.6f),gameObject.transform.DOBlendableLocalMoveBy(new Vector3(-3,0,0),0.5f));
        inOilSeq.SetLoops(-1);
	}

    void FixedUpdate() {
        transform.localPosition = new Vector3(Mathf.Clamp(transform.localPosition.x,-80,120),Mathf.Clamp(transform.localPosition.y,-25,35),0);
    }
}
