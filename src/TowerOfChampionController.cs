/*
 * Scores one timed wave. SettingWave reads the stage number from PlayerPrefs, loads that wave's
 * countdown and maximum score, and starts the timer. Update counts the timer down. CalculateScore
 * scales the wave score by the fraction of time left and adds it to the displayed total. Start
 * must run first so that the labels and tables exist.
 */
using UnityEngine;

public class TowerOfChampionController : MonoBehaviour {

	int TowerNum,WaveNum;
	private int[] WaveMaxScore;
	private float[] TimePerWave;
	public float currentScore;
	public float waveScore;
	private float Timeuse;
	public bool isWaveStart;

	private UILabel WaveLabel;
	private UILabel ScoreLabel;

	public bool isEndWave;
	// Use this for initialization
	void Start () {
		if(PlayerPrefs.GetString("GAME_MODE") == "SERVER")
		{

		}

		ScoreLabel = (UILabel) GameObject.Find ("Continue_Wave_Panel/TotalScore").GetComponent<UILabel>();
		WaveLabel = (UILabel) GameObject.Find ("Continue_Wave_Panel/Wavenum").GetComponent<UILabel>();
		WaveNum = PlayerPrefs.GetInt ("Stage_number");
		// Both tables have 22 entries indexed by stage number minus one, so valid stage numbers
		// are 1 to 22.
		WaveMaxScore = new int[22];
		
		WaveMaxScore [0] = 1000;
		WaveMaxScore [1] = 1500;
		WaveMaxScore [2] = 2000;
		WaveMaxScore [3] = 2500;
		WaveMaxScore [4] = 3000;
		WaveMaxScore [5] = 4000;
		WaveMaxScore [6] = 5000;
		WaveMaxScore [7] = 6000;
		WaveMaxScore [8] = 7500;
		WaveMaxScore [9] = 8500;
		WaveMaxScore [10]= 9500;
		WaveMaxScore [11]= 10500;
		WaveMaxScore [12] = 11500;
		WaveMaxScore [13] = 12500;
		WaveMaxScore [14] = 15000;
		WaveMaxScore [15] = 17000;
		WaveMaxScore [16] = 19000;
		WaveMaxScore [17] = 21000;
		WaveMaxScore [18] = 23000;
		WaveMaxScore [19] = 30000;
		WaveMaxScore [20] = 35000;
		WaveMaxScore [21] = 40000;

		TimePerWave = new float[22];

		TimePerWave [0] = 90;
		TimePerWave [1] = 90;
		TimePerWave [2] = 90;
		TimePerWave [3] = 90;
		TimePerWave [4] = 90;
		TimePerWave [5] = 90;
		TimePerWave [6] = 90;
		TimePerWave [7] = 90;
		TimePerWave [8] = 90;
		TimePerWave [9] = 90;
		TimePerWave [10] = 90;
		TimePerWave [11] = 90;
		TimePerWave [12] = 90;
		TimePerWave [13] = 90;
		TimePerWave [14] = 90;
		TimePerWave [15] = 90;
		TimePerWave [16] = 90;
		TimePerWave [17] = 90;
		TimePerWave [18] = 90;
		TimePerWave [19] = 90;
		TimePerWave [20] = 90;
		TimePerWave [21] = 90;


	}
	
	// Update is called once per frame
	void Update () {
		// The timer stops once it reaches zero or slightly below; isWaveStart itself is not
		// cleared here.
		if (isWaveStart == true && Timeuse > 0) {
			Timeuse -= Time.deltaTime;		
		}
	}

	/// <summary>
	/// waveScore is scaled in place. For example, a stage-3 max of 2000 with 45 of 90 s left gives
	/// 1000, while 5 s left (ratio about 0.06) or a timeout gives the 10% floor of 200.
	/// </summary>
	public void CalculateScore() {
		if (Timeuse <= 0.0f) {
			waveScore = waveScore * 0.1f;	
		}
		else if( Timeuse / TimePerWave[WaveNum-1] <= 0.1f)
		{
			waveScore = waveScore * 0.1f;
		}
		else {
			waveScore = waveScore * (Timeuse/TimePerWave[WaveNum-1]);
		}
		
		currentScore +=waveScore;
		// The total is truncated to an int for display only.
		ScoreLabel.text = "" + (int)currentScore;

	}


	public void SettingWave() {
		PlayerPrefs.SetString ("Period", "D");
		WaveNum = PlayerPrefs.GetInt ("Stage_number");
		WaveLabel.text = "" + WaveNum;
		// Each wave restarts the countdown from its full table time.
		Timeuse = TimePerWave [WaveNum - 1];
		waveScore = WaveMaxScore [WaveNum - 1];
		isWaveStart = true;
	}


}
