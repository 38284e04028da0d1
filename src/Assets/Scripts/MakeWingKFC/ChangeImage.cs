/*
 * After waitTime seconds, flips the Image between two sprites every 0.1 seconds, starting with
 * swapSprite because key begins false.
 */
using UnityEngine;

public class ChangeImage : MonoBehaviour
{
    [SerializeField] Sprite swapSprite;
    [SerializeField] Sprite oldSprite;
    bool key = false;
    public float waitTime;
    void OnEnable()
    {
        InvokeRepeating("ChangeSprite", waitTime, 0.1f);
    }

    void ChangeSprite()
    {
        GetComponent<UnityEngine.UI.Image>().sprite = key ? oldSprite : swapSprite;
        key = !key;
    }
}
