/*
 * Holds one sausage's start position and its pan state: setting inPan true plays a sound, tilts it
 * 15°, reorders siblings via SetChildsTop, removes its collider and places it at a name-based
 * offset from the pan. DoInOilAnimation starts an endless jiggle, and StoveBtn kills it when the
 * stove is turned off.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class HotdogSausage : MonoBehaviour
{
    public Vector3 oldPos = Vector3.zero;

    public GameObject doneSprite;
    public GameObject pan;

    bool _inPan = false;
    public bool inPan
    {
        get => _inPan;
        set
        {
            _inPan = value;
            if (_inPan)
            {
                AudioManager.instance.PlayShortClip("sausage");
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, 15));
                transform.parent.GetComponent<SetChildsTop>().SetChilsPos();
                Destroy(GetComponent<PolygonCollider2D>());
                GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 1);
                // The offset comes from the number after the first underscore in the name; e.g.
                // "sausage_2" gives (3, 10, 0) from the pan's position.
                GetComponent<RectTransform>().position = pan.transform.position + new Vector3((int.Parse(transform.name.Split('_')[1]) * 2 - 1), 5 * int.Parse(transform.name.Split('_')[1]), 0);
            }
        }
    }

    void Start()
    {
        oldPos = transform.position;
    }

    public Sequence sausageOil;
    public void DoInOilAnimation()
    {
        sausageOil = DOTween.Sequence();
        sausageOil.SetDelay(UnityEngine.Random.Range(0, 0.3f));
        sausageOil.Append(transform.DOBlendableLocalMoveBy(new Vector3(0, 5, 0), 0.5f));
        sausageOil.Append(transform.DOBlendableLocalMoveBy(new Vector3(0, -5, 0), 0.5f));

        // Random start times keep the sideways jiggle out of step between sausages; a loop count
        // of -1 repeats forever.
        sausageOil.Insert(UnityEngine.Random.Range(0, 0.3f), transform.DOBlendableLocalMoveBy(new Vector3(3, 0, 0), 0.5f));
        sausageOil.Insert(UnityEngine.Random.Range(0.4f, 0.6f), transform.DOBlendableLocalMoveBy(new Vector3(-3, 0, 0), 0.5f));
        sausageOil.SetLoops(-1);
    }
}
