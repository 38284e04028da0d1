/*
 * On each click outside the cooldown, swaps the button's Image between two sprites, showing
 * swapSprite first, then blocks clicks for cd seconds.
 */
using UnityEngine;
using UnityEngine.UI;
public class ShowBtnImageControl : MonoBehaviour
{
	private bool key = false; //Show false/True
	[SerializeField]
	private float cd; //按鈕cd
	private bool cdKey = false;
	[SerializeField]
	private Sprite oldSprite;
	[SerializeField]
	private Sprite swapSprite;
	public void OnBtnClick()
	{
		if(!cdKey)
		{
            cdKey = true;
			// Invoke finds RecoverCD by name; until it runs, every click is ignored.
			Invoke("RecoverCD",cd);
			GetComponent<Image>().sprite = key?oldSprite:swapSprite;
			key = !key;
		}
	}
    private void RecoverCD()
    {
        cdKey = false;
    }
}
