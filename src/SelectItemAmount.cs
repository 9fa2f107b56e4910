/*
 * Maps a 0–1 slider onto a whole item count from 1 to a set maximum and shows both numbers in
 * labels.
 */
using UnityEngine;

public class SelectItemAmount : MonoBehaviour {
	public UILabel itemAmountText;
	public UILabel itemMaxAmountText;
	public UISlider currentSlider;	public int itemAmount;
	private int maxItemAmount;
	public void UpdateItemAmount(float value)
	{
		// For example, with a maximum of 11, a slider value of 0.5 gives round(5)+1 = 6, and a
		// value of 0 always gives 1.
		itemAmount = Mathf.RoundToInt( value*(maxItemAmount-1))  + 1;
		itemAmountText.text = itemAmount.ToString();

	}	public void SetMaxItemAmount(int newAmount)
	{
	    
	    maxItemAmount = newAmount;
	    itemMaxAmountText.text = maxItemAmount.ToString();
		currentSlider.value = 0;
		UpdateItemAmount(currentSlider.value);
	}}
