/*
 * Shows a days/hours/minutes countdown to a target time in a label, refreshing about every five
 * seconds by chaining one coroutine per step.
 */
using UnityEngine;
using System.Collections;

public class Global_Timer : MonoBehaviour {
	public enum TimeFormat
	{
		DDHHMM
	}
	public TimeFormat timeFormat;
	public UILabel timeLabel;
	private IEnumerator currentCountdown;

	/// <summary>
	/// Stopping the stored step first means an earlier countdown stops writing the label. A
	/// targetTime string that Convert.ToDateTime cannot parse throws.
	/// </summary>
	public void StartTimerWithTargetTime(System.DateTime currentTime, string targetTime){
		if (currentCountdown != null) {
			StopCoroutine(currentCountdown);
		}
		currentCountdown = Countdown(5.0f, System.Convert.ToDateTime(targetTime).Subtract(currentTime));
		StartCoroutine(currentCountdown);
	}

	IEnumerator Countdown(float delay, System.TimeSpan remainTime){
		float startTime = Time.realtimeSinceStartup;
		if (remainTime < System.TimeSpan.Zero) {
			remainTime = System.TimeSpan.Zero;
		}
		if (timeFormat == TimeFormat.DDHHMM) {
			timeLabel.text = string.Format("{0:D2}D : {1:D2}H : {2:D2}M", remainTime.Days, remainTime.Hours, remainTime.Minutes);
		}
		if (remainTime == System.TimeSpan.Zero) {
			yield break;
		}
		yield return new WaitForSeconds(delay);
		// Subtracts the real elapsed seconds, rounded: 1:00:00 becomes 0:59:55 after a 5 s wait
		// and is shown as 00D :00H : 59M.
		remainTime = remainTime.Subtract(new System.TimeSpan(0,0,0,Mathf.RoundToInt(Time.realtimeSinceStartup - startTime)));
		currentCountdown = Countdown(delay, remainTime);
		StartCoroutine(currentCountdown);
	}
}
