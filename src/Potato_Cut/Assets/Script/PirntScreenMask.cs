/*
 * Shows or hides its own GameObject by setting its active state.
 */
using UnityEngine;

public class PirntScreenMask : MonoBehaviour
{
    public void ShowMask()
    {
        gameObject.SetActive(true);
    }
    public void HideMask()
    {
        gameObject.SetActive(false);
    }
}
