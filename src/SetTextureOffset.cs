/*
 * Scrolls a weapon material's main texture every frame once SetWeaponEffect has picked a glow
 * texture and tint from an upgrade level.
 */
using UnityEngine;

public class SetTextureOffset : MonoBehaviour {
	public Texture[] Glow;
	public Color[] effectColor;
	public Material effectMaterial;
	
	public float speed;
	public int materialnum;
	public bool isXscroll;
	public bool isYscroll;
	public bool isEffect;
	public bool isMonster;
	public bool isSetting;
	private float offsetX;
	private float offsetY;

	// Use this for initialization
	void Start () {
	

	}

	// Update is called once per frame
	void Update () {	
		if(isEffect){
			if(isXscroll)
				offsetX = Time.time * speed;
			if(isYscroll)
					offsetY = Time.time * speed;
			if(effectMaterial!=null)
						effectMaterial.SetTextureOffset ("_MainTex", new Vector2 (-offsetX,-offsetY/2));
		}
	}

	public void SetWeaponEffect(int upgradeID){	
		// Reading materials gives this renderer its own material instances, so the change does not
		// reach other objects that share the asset.
		effectMaterial = GetComponent<Renderer>().materials[materialnum];
		// The tiers work as follows: below 3 clears the tint and stops scrolling, 3–7 uses entry
		// 0, 8–12 uses entry 1, and 13 and up uses entry 2 while keeping the current speed. Glow
		// and effectColor need at least three entries.
		if(upgradeID<3){
			effectMaterial.SetColor("_TintColor", new Color(0,0,0,0));
			isEffect = false;
			}else if(upgradeID < 8){
				speed = -0.30f;
			   effectMaterial.mainTexture = Glow[0];
			effectMaterial.SetColor("_TintColor", effectColor[0]);
			isEffect = true;
			}else if(upgradeID < 13){
				speed = -0.4f;
				effectMaterial.mainTexture = Glow[1];
				effectMaterial.SetColor("_TintColor", effectColor[1]);
			isEffect = true;
			}else {
				effectMaterial.mainTexture = Glow[2];
				effectMaterial.SetColor("_TintColor", effectColor[2]);
			isEffect = true;
			
			}
		isSetting = true;
	}
}
