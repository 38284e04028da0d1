using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StepStart : MonoBehaviour
{
    [SerializeField] GameObject startObj;
    // Start is called before the first frame update
    void Start()
    {
        // Puts the starting object in the BunControl.in_shelf state when the scene loads.
        startObj.GetComponent<BunControl>().state = BunControl.in_shelf;
    }
}
