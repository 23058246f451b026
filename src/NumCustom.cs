/*
 * Shows a non-negative integer as digit sprites on nine children laid out at positions 0 to 8. The
 * digits are centered around child 4 and placed two positions apart. Any unused children are
 * deactivated. When UIOrGameObject is true the sprites go to UI Image components; otherwise they
 * go to SpriteRenderers using a separate sprite sheet.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NumCustom : MonoBehaviour {
	private int num = 0;
	public bool UIOrGameObject = true;
	void Start () {
	
	}
	
	void Update () {
	
	}

	/// <summary>
	/// The ones digit sits at the lowest child index used. For example, 42 puts 2 on child 3 and 4
	/// on child 5. Values of 100000 or more keep only their lowest five digits.
	/// </summary>
	public void set(int num){
		if (num < 10){
			setSingle(4, num);
			setEmptys(new int[]{0,1,2,3,5,6,7,8});
		}
		else if (num < 100){
			setSingle(3, num%10);
			setSingle(5, num/10);
			setEmptys(new int[]{0,1,2,4,6,7,8});
		}
		else if (num < 1000){
			setSingle(2, num%10);
			setSingle(4, (num%100)/10);
			setSingle(6, num/100);
			setEmptys(new int[]{0,1,3,5,7,8});
		}
		else if (num < 10000){
			setSingle(1, num%10);
			setSingle(3, (num%100)/10);
			setSingle(5, (num%1000)/100);
			setSingle(7, num/1000);
			setEmptys(new int[]{0,2,4,6,8});
		}
		else{
			setSingle(0, num%10);
			setSingle(2, (num%100)/10);
			setSingle(4, (num%1000)/100);
			setSingle(6, (num%10000)/1000);
			setSingle(8, (num%100000)/10000);
			setEmptys(new int[]{1,3,5,7});
		}
	}

	private void setSingle(int pos, int value){
		GameObject digit = transform.GetChild (pos).gameObject;
		if (!digit.activeInHierarchy){
			digit.SetActive(true);
		}
		if (UIOrGameObject){
			// The sheet is indexed by the digit, so its sprites must be ordered 0 through 9.
			digit.GetComponent<Image>().sprite = Resources.LoadAll<Sprite>("drawable/nums")[value];
		}
		else{
			digit.GetComponent<SpriteRenderer>().sprite = Resources.LoadAll<Sprite>("drawable/nums_black")[value];
		}
	}

	private void setEmptys(int[] poss){
		for (int i = 0; i < poss.Length; i++){
			GameObject digit = transform.GetChild (poss[i]).gameObject;
			if (digit.activeInHierarchy){
				digit.SetActive(false);
			}
		}
	}
}
