/*
 * Counts down a time set by SetTime and writes it each frame to this object's label as 00:MM:SS.
 * Update stops calling CountDown once both minutes and seconds reach zero.
 */
using UnityEngine;

public class CountDownTime : MonoBehaviour {

	UILabel timeText;

	public bool startCountDown;
	int time_min;
	float time_sec;

	// Use this for initialization
	void Start () {
		timeText = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
		if(startCountDown)
		{
			CountDown();
		}
	}

	public void SetTime(int min, int sec)
	{
		startCountDown = true;

		time_min = min;
		time_sec = sec;
	}

	void CountDown()
	{
		if(time_min == 0 && time_sec == 0)
		{
			startCountDown=false;
		}
		else
		{
			time_sec -= Time.deltaTime;
			// On underflow, a minute is borrowed and seconds restart at 60. With no minute left,
			// both are clamped to zero, so the next frame stops the count.
			if(time_sec<0)
			{
				time_min--;
				if(time_min<0)
				{
					time_min =0;
					time_sec = 0;
				}
				else
					time_sec = 60;
			}
		}
		string temp_min; 
		if(time_min<10)
		{
			temp_min = "0"+time_min.ToString();
		}
		else
		{
			temp_min = time_min.ToString();
		}

		string temp_sec;
		if(time_sec<10)
		{
			temp_sec = "0"+Mathf.FloorToInt(time_sec).ToString();
		}
		else
		{
			temp_sec = Mathf.FloorToInt(time_sec).ToString();
		}

		timeText.text = "00:"+temp_min+":"+temp_sec;
	}
}
