/*
 * Plays one bubble pop: after a random delay under a second, it steps through four sprites loaded
 * from Resources at 0.2 s each, then destroys its GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DOTween = DG.Tweening.DOTween;

public class OilPopControl : MonoBehaviour {
	int count;

	void OnEnable() {
        StartCoroutine("ChangeImage");
	}

    IEnumerator ChangeImage () {
        yield return new WaitForSeconds(Random.Range(0,1f));
        while(count < 4 ) {
            GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/oil_pop_" + count % 4);
            count++;
            yield return new WaitForSeconds(0.2f);
        };
        Destroy(gameObject);
    }

}
