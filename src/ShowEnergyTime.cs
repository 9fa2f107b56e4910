/*
 * Counts a TimeSpan down on a UILabel in MM:SS format, once per accumulated second of frame time.
 * At zero it calls SetValue on the supplied ShowMoneyAndDiamond. SetDifferenceTime starts the
 * countdown, or with isStart false shows the localized max label.
 */
using System;
using UnityEngine;

public class ShowEnergyTime : MonoBehaviour
{
	private ShowMoneyAndDiamond mainEnergy;
	private TimeSpan difference;
	private UILabel time;
	private float countTime;
	private bool startTime;
	
	// Use this for initialization
	void Start ()
	{
		time = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (startTime)
		{
			if (countTime >= 1.0f)
			{
				time.text = string.Format("{0:D2}:{1:D2}", difference.Minutes, difference.Seconds);
				// The label shows the value from before this subtraction. countTime can exceed 1,
				// so a frame ending at 1.02 s subtracts 1.02 s at once.
				difference = difference.Subtract(TimeSpan.FromSeconds(countTime));
				countTime = 0;
				
				if (difference.TotalSeconds <= 0)
				{
					startTime = false;
					mainEnergy.SetValue();
				}
			}
			else
			{
				countTime += Time.deltaTime;
			}
		}
	}
	
	public void SetDifferenceTime(TimeSpan diff, ShowMoneyAndDiamond energy, bool isStart)
	{
		mainEnergy = energy;
		difference = diff;
		startTime = isStart;
		
		if (!isStart)
		{
            if (time == null) {
                time = GetComponent<UILabel>();
            }
            
			time.text = string.Empty+Localization.Get("label_max");
		}
	}
}
