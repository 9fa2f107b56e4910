/*
 * Awake moves the model for the saved class to a start point. A zero-distance iTween move then
 * serves as a 14-second timer that calls MoveInTransition. That slides in the fade panel and runs
 * a 1.5-second zero rotation as a second timer before ToBattle loads Battle. A stage number of 1
 * or 2 would also set up day or night scenery, skybox, fog and lightmaps.
 */
using UnityEngine;

public class StartCutscene : MonoBehaviour {

	int Stage_main;

	GameObject Warrior;
	GameObject Mage;
	GameObject Ranger;
	string Class;
	// Use this for initialization
	void Awake () 
	{
		Warrior = GameObject.Find("Warrior");
		Mage = GameObject.Find("Mage");
		Ranger = GameObject.Find("Ranger");
		// ToLower makes the class match case-insensitive. An empty or unknown class moves no
		// model.
		Class = PlayerPrefs.GetString("Stat_Class");
		Stage_main = PlayerPrefs.GetInt("Dungeon_number");
		if(Class.ToLower() == "warrior")
		{
			Warrior.transform.position = new Vector3(-10,0,-9.67f);
		}
		else if(Class.ToLower() == "ranger")
		{
			Ranger.transform.position = new Vector3(-10,0,-9.67f);
		}
		else if(Class.ToLower() == "mage")
		{
			Mage.transform.position = new Vector3(-10,0,-9.67f);
		}
		// An x of 0 moves nothing, so the tween only delays the oncomplete call by 14 seconds.
		iTween.MoveBy(gameObject, iTween.Hash("x", 0, "time", 14, "oncomplete", "MoveInTransition"));


		// With Stage_main set to 0 here, neither branch below runs. A value of 1 or 2 would pick
		// that stage's day or night set.
		Stage_main = 0;
		if(Stage_main == 1)
		{
			// Stage 1 fills two lightmap slots and stage 2 fills four. Each LightmapData is
			// created before its texture is set.
			LightmapData[] lightMapData = new LightmapData[2];
			for(int i =0;i<2;i++)
			{
				lightMapData[i] = new LightmapData();
			}
			
			// Hours 6 to 17 of the device's local clock load the day set, and every other hour
			// loads the night set.
			if(System.DateTime.Now.Hour >= 6 && System.DateTime.Now.Hour < 18)
			{
				Instantiate(Resources.Load("Prefabs/ArtResource/Pinewood/Pwood_day",typeof(GameObject)));
				RenderSettings.skybox = (Material)Resources.Load("Prefabs/Stage/Skyboxes/Sunny 01",typeof(Material));
				RenderSettings.fogColor = new Color(0.16f, 0.160f, 0.162f);
				RenderSettings.ambientLight = new Color(0.352f, 0.352f, 0.352f);
				
				for(int i=0;i<2;i++)
				{
					// Slot i loads LightmapFar-i from the chosen folder. The as cast gives null
					// for a missing asset.
					lightMapData[i].lightmapColor = Resources.Load("Prefabs/ArtResource/Pinewood/Lightmapday/LightmapFar-"+ i,typeof(Texture2D))as Texture2D;
				}
				LightmapSettings.lightmaps =lightMapData;
			}
			else
			{
				Instantiate(Resources.Load("Prefabs/ArtResource/Pinewood/Pwood_night",typeof(GameObject)));
				RenderSettings.skybox = (Material)Resources.Load("Prefabs/Stage/Skyboxes/Full Moon_01",typeof(Material));
				RenderSettings.fogColor = new Color(0.0117f, 0.639f, 0.898f);
				RenderSettings.ambientLight = new Color(0.082f, 0.0070f, 0.976f);
				
				for(int i=0;i<2;i++)
				{
					lightMapData[i].lightmapColor = Resources.Load("Prefabs/ArtResource/Pinewood/Lightmapnight/LightmapFar-"+ i,typeof(Texture2D))as Texture2D;
				}
				LightmapSettings.lightmaps =lightMapData;
			}
		}
		else if(Stage_main == 2)
		{
			LightmapData[] lightMapData = new LightmapData[4];
			for(int i =0;i<4;i++)
			{
				lightMapData[i] = new LightmapData();
			}
			
			if(System.DateTime.Now.Hour >= 6 && System.DateTime.Now.Hour < 18)
			{
				Instantiate(Resources.Load("Prefabs/ArtResource/SleepingForest/Sforest_day",typeof(GameObject)));
				RenderSettings.skybox = (Material)Resources.Load("Prefabs/Stage/Skyboxes/Skybox_SleepigForest_02",typeof(Material));
				// Fog density is set only for stage 2, so stage 1 keeps the current value.
				RenderSettings.fogColor = new Color(0.301f, 0.655f, 1f);
				RenderSettings.fogDensity = 0.020f;
				RenderSettings.ambientLight = new Color(0.474f, 0.588f, 0.529f);
				for(int i=0;i<4;i++)
				{
					lightMapData[i].lightmapColor = Resources.Load("Prefabs/ArtResource/SleepingForest/Lightmapday/LightmapFar-"+ i,typeof(Texture2D))as Texture2D;
				}
				LightmapSettings.lightmaps =lightMapData;
			}
			else
			{
				Instantiate(Resources.Load("Prefabs/ArtResource/SleepingForest/Sforest_night",typeof(GameObject)));
				RenderSettings.skybox = (Material)Resources.Load("Prefabs/Stage/Skyboxes/Skybox_SleepigForest_night",typeof(Material));
				RenderSettings.fogColor = new Color(0.803f, 0.145f, 0.992f);
				RenderSettings.fogDensity = 0.020f;
				RenderSettings.ambientLight = new Color(0.007f, 0.110f, 0.227f);
				for(int i=0;i<4;i++)
				{
					lightMapData[i].lightmapColor = Resources.Load("Prefabs/ArtResource/SleepingForest/Lightmapnight/LightmapFar-"+ i,typeof(Texture2D))as Texture2D;
				}
				LightmapSettings.lightmaps =lightMapData;
			}
		}
	}

	void MoveInTransition()
	{
		// Slides the fade panel to its local origin over 0.6 seconds. Meanwhile, the zero rotation
		// below waits 1.5 seconds before calling ToBattle.
		TweenPosition.Begin(GameObject.Find("Transition_fade_Panel"),0.6f,new Vector3(0,0,0));
		iTween.RotateBy(this.gameObject, iTween.Hash("x", 0, "time", 1.5f, "oncomplete", "ToBattle"));

	}
	void ToBattle()
	{
		GameSceneUtility.LoadScene("Battle");
	}
}
