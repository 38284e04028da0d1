/*
 * Starts or stops background music according to the bgmKey PlayerPrefs value; this happens
 * automatically only in the Main scene, and elsewhere Bgm must be called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayBgm : MonoBehaviour
{
    [SerializeField] public string bgmClip; 

    void Start() {
        if(SceneManager.GetActiveScene().name == "Main") {
            Bgm();
        }
    }

    public void Bgm() {
        if(PlayerPrefs.GetInt("bgmKey") == 1)
            AudioManager.instance.PlayBGM(bgmClip);
        else 
            AudioManager.instance.StopBGM();
        
    }

}
