/*
 * Each time the button is enabled, it asks AdManager to pause if the active scene is one of the
 * listed scenes, then starts an endless shrink-and-grow pulse.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class NextBtnControl : MonoBehaviour {
    string[] showAdsScene = new string[4] { "Wing_2", "Hotdog_2", "OnionRing_2", "OnionRing_2" };

	void OnEnable() {
        for(int i = 0; i < showAdsScene.Length; i++) {
            if (SceneManager.GetActiveScene().name.Equals(showAdsScene[i])) {
                AdManager.instance.gamePause(1, showAdsScene[i]);
                // Stopping at the first match means gamePause is called at most once per enable.
                break;
            }
        }
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(0.8f, 0.8f, 1), 0.3f));
        seq.Append(transform.DOScale(new Vector3(1f, 1f, 1), 0.3f));
        seq.SetLoops(-1);
    }
}
