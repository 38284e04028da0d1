/*
 * Each time the object is enabled, it hides all its children and then reveals them one by one, 0.1
 * s apart, each shrinking to 0.7 and popping back to full size over 0.4 s.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class ShowFoodTypes : MonoBehaviour
{
    void OnEnable()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        StartCoroutine("ShowChildrens");
    }

    IEnumerator ShowChildrens()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            child.gameObject.SetActive(true);
            var seq = DOTween.Sequence();
            seq.Append(child.transform.DOScale(new Vector3(0.7f, 0.7f, 1), .2f));
            seq.Append(child.transform.DOScale(new Vector3(1f, 1f, 1), .2f));
            yield return new WaitForSeconds(0.1f);
        }
    }
}
