/*
 * Thin wrappers that expose AudioManager.instance's clip controls as public methods taking one
 * string, so UI events can call them; the two long-clip play methods differ only in the loop flag.
 */
using UnityEngine;

public class PlayClip : MonoBehaviour {
    public void PlayShortClip(string clipName) {
        AudioManager.instance.PlayShortClip(clipName);
    }
    public void PlayLongClipLoop(string clipName) {
        AudioManager.instance.PlayLongClip(clipName, true);
    }
    public void PlayLongClipDontLoop(string clipName) {
        AudioManager.instance.PlayLongClip(clipName, false);
    }
    public void StopLongClip(string name) {
        AudioManager.instance.StopLongClip(name);
    }
    public void PauseLongClip(string name) {
        AudioManager.instance.PauseLongClip(name);
    }
    public void PauseAllLongClip() {
        AudioManager.instance.PauseAllLongClip();
    }
    public void StopAllLongClip() {
        AudioManager.instance.StopAllLongClip();
    }
}
