/*
 * Draws a guild emblem from four layered sprites: a background that is only tinted, and symbol,
 * frame and ornament parts. Each part gets its atlas and sprite name from Atlas_Guild_Controller
 * by part id. SetEmblem with a GuildEmblem converts the emblem's integer colours to Colors.
 * SetDefaultEmblem instead uses id 1 for every part with fixed colours.
 */
using UnityEngine;
using com.pelroFen.chaosSphere.common.networkObject;

public class GuildIconDetailSetting : MonoBehaviour {

	public UISprite emblemBackground;
	public UISprite emblemSymbol;
	public UISprite emblemFrame;
	public UISprite emblemOrnament;
	private Atlas_Guild_Controller atlas_controller;
	private GuildEmblem currentEmblem;
	private bool isGetComponent;

	/// <summary>
	/// Caches the Atlas_Guild_Controller found on "Game_System_Manager" on first use.
	/// </summary>
	private void GetAllComponent(){
		if(!isGetComponent){
			atlas_controller = GameObject.Find("Game_System_Manager").GetComponent<Atlas_Guild_Controller>();
			isGetComponent = true;
		}
	}
	
	/// <summary>
	/// An id of 0 clears the part's atlas and sprite name but leaves its colour and active state
	/// unchanged. Otherwise the sprite is activated and its atlas is requested in a coroutine. The
	/// sprite name and colour are set at once, so the atlas may arrive after them.
	/// </summary>
	private void SetEmblemPart(UISprite emblemSprite, int emblemValue, Color colorValue, string part){
		if(emblemValue == 0){
			emblemSprite.atlas = null;
			emblemSprite.spriteName = string.Empty;
		}else{
			if(!emblemSprite.gameObject.activeSelf){
				emblemSprite.transform.gameObject.SetActive(true);
			}
			StartCoroutine(atlas_controller.SelectGuildIconComponentAtlas(part,(x)=>{
				emblemSprite.atlas = x;
			}));
			emblemSprite.spriteName = atlas_controller.SelectGuildIconComponentSpriteName(emblemValue,part);
			emblemSprite.color = colorValue;
		}
	}
	
	/// <summary>
	/// Activates this object first so that the coroutines SetEmblemPart starts can run;
	/// currentEmblem must already be set.
	/// </summary>
	private void SetAllEmblemComponent(){
		GetAllComponent();
		if(!gameObject.activeSelf){
			gameObject.SetActive(true);
		}
		emblemBackground.color = atlas_controller.ConvertColorFromIntToColor(currentEmblem.getBackgroundColor());
		SetEmblemPart(emblemSymbol,currentEmblem.getSymbolId(),atlas_controller.ConvertColorFromIntToColor(currentEmblem.getSymbolColor()),"symbol");
		SetEmblemPart(emblemFrame,currentEmblem.getFrameId(),atlas_controller.ConvertColorFromIntToColor(currentEmblem.getFrameColor()),"frame");
		SetEmblemPart(emblemOrnament,currentEmblem.getOrnamentId(),atlas_controller.ConvertColorFromIntToColor(currentEmblem.getOrnamentColor()),"ornament");
	}
	
	public void SetEmblem(){
		SetDefaultEmblem();
	}
	
	public void SetEmblem(GuildEmblem newEmblem){
		currentEmblem = newEmblem;
		SetAllEmblemComponent();
	}
	
	/// <summary>
	/// Does not touch currentEmblem or this object's active state; it only applies part id 1 with
	/// fixed colours.
	/// </summary>
	public void SetDefaultEmblem(){
		GetAllComponent();
		emblemBackground.color = new Color(0.785f,0.705f,0.51f);
		SetEmblemPart(emblemSymbol,1,new Color(0.235f,0.196f,0.158f),"symbol");
		SetEmblemPart(emblemFrame,1,new Color(0.588f,0.55f,0.352f),"frame");
		SetEmblemPart(emblemOrnament,1,new Color(1f,0.98f,0.785f),"ornament");
	}
}
