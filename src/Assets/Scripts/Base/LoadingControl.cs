/*
 * Animates a loading slider to full over three seconds while Main loads in the background, and
 * lets Main activate only once that tween is killed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

public class LoadingControl : MonoBehaviour
{
    void Start()
    {
        Input.multiTouchEnabled = false;
        Tween t = GetComponent<Slider>().DOValue(1, 3).SetEase(Ease.InOutQuart);
        AsyncOperation ao = SceneManager.LoadSceneAsync("Main");
        ao.allowSceneActivation = false;

        t.OnKill(delegate () {
            ao.allowSceneActivation = true;
        });
        
    }


}
