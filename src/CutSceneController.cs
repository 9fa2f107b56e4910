/*
 * Builds a cutscene environment in Start. Both IDs are set to 1 first. The stage number picks a
 * set prefab, day or night by the local clock hour, then swaps the skybox, fog and ambient colour
 * and loads that set's lightmap textures into the scene lightmaps. Event 2 also spawns a character
 * and a camera rig and keeps a rig child in CamGuide.
 */
using UnityEngine;

public class CutSceneController : MonoBehaviour {

	int Stage_ID;
	int Event_ID;
	
	GameObject Character1;
	GameObject Character2;
	
	GameObject CamGuide;
	// Use this for initialization
	void Start () {
		Stage_ID = 1;
		Event_ID = 1;

		// Stage 1 uses two lightmap slots and stage 2 uses four. Each LightmapData must exist
		// before its texture is assigned.
		if(Stage_ID == 1)
		{
		LightmapData[] lightMapData = new LightmapData[2];
		for(int i =0;i<2;i++)
		{
			lightMapData[i] = new LightmapData();
		}
			
		// Hours 6 to 17 count as day, so 17:59 loads the day set and 18:00 loads the night set.
		if(System.DateTime.Now.Hour >= 6 && System.DateTime.Now.Hour < 18)
		{
			Instantiate(Resources.Load("Prefabs/ArtResource/Pinewood/Pwood_day",typeof(GameObject)));
			RenderSettings.skybox = (Material)Resources.Load("Prefabs/Stage/Skyboxes/Sunny 01",typeof(Material));
			RenderSettings.fogColor = new Color(0.16f, 0.160f, 0.162f);
			RenderSettings.ambientLight = new Color(0.352f, 0.352f, 0.352f);

			for(int i=0;i<2;i++)
			{
				// Slot i loads LightmapFar-i. The as cast leaves null if that texture is missing.
				lightMapData[i].lightmapColor = Resources.Load("Prefabs/ArtResource/Pinewood/Lightmapday/LightmapFar-"+ i,typeof(Texture2D))as Texture2D;
			}
			// Assigning the array replaces every lightmap the scene had.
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
		else if(Stage_ID == 2)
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
				RenderSettings.fogColor = new Color(0.301f, 0.655f, 1f);
				// Only the stage 2 branches set fog density. Stage 1 keeps the current density.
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

		if(Event_ID == 2)
		{
		Character1 = (GameObject)Instantiate(Resources.Load("Prefabs/CutScene/Character/Lucius_Cutscene",typeof(GameObject)));
		Character1.transform.position = new Vector3(4,0,-13);
		Character1.name = "Lucius";

		GameObject Camera1 = (GameObject)Instantiate(Resources.Load("Prefabs/CutScene/Camera/Lucius_Cam_1",typeof(GameObject)));
		Camera1.transform.position = new Vector3(4,0,-13);
		// The rename is needed because the path lookup below finds the rig's child by this name.
		Camera1.name = "Lucius_Cam";

		CamGuide = GameObject.Find("Lucius_Cam/Fbx_Lucius_Cutscene_Cam");
		}
	}
	
	// Update is called once per frame
	void Update () {




	}
}
