/*
 * On start, if a scene object named "nullObj" exists and has children, its first child is moved
 * under this object and shown; otherwise this object's own first child is shown.
 */
using UnityEngine;

public class ShowHotdog : MonoBehaviour
{
    void Start()
    {
        GameObject nullObj = GameObject.Find("nullObj");
        if (nullObj != null && nullObj.transform.childCount != 0)
        {
            nullObj.transform.GetChild(0).SetParent(transform);
            transform.GetChild(1).localScale = Vector3.one;
            transform.GetChild(1).localPosition = Vector3.one;
            transform.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
    }
}
