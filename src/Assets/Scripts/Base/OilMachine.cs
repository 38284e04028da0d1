/*
 * Coroutine that keeps the fryer bubbling: it spawns bursts of 15 bubble prefabs on a five-column
 * grid every 0.8 to 1 second until its caller stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OilMachine : MonoBehaviour {
	// 油炸机气泡预制体
	[SerializeField] GameObject popPrefab;

	// 升起气泡
    public IEnumerator StartPops () {
        while(true){
			// Example for i = 7: the column is 7 % 5 = 2, so x is -110 + 80 = -30 plus jitter, and
			// the row uses integer math 25 * 7 / 5 = 35, so y is 55 plus or minus 10.
			for(int i = 0; i < 15; i++) 
				Instantiate(popPrefab, transform).GetComponent<RectTransform>().localPosition 
					= new Vector3(Random.Range(-50, 50) - 110 + i%5 * 40f,20 + 25 * i / 5 + Random.Range(-10f,10f),0);
			yield return new WaitForSeconds(Random.Range(0.8f,1));
		}
	}
}
