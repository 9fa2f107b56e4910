/*
 * Drives an emblem editor in which one ornament, symbol and frame are picked from scrolling grids
 * and each part, plus the background, is tinted with three RGB sliders. SettingCreateEmblem fills
 * the three grids once, from atlases that Atlas_Guild_Controller loads in coroutines, and wires
 * each slot's click to the matching Select method. SelectTab chooses which part the sliders edit,
 * and the UpdateRed/Green/BlueValue handlers tint that part. The chosen sprite names and colours
 * live on the SP_* preview sprites, which Get_CreateGuildEmblem reads to build a GuildEmblem.
 * SettingCreateEmblem must run before Get_CreateGuildEmblem, because it is the only path that sets
 * atlas_controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

public class Emblem_Setting_Controller : MonoBehaviour {
	/// <summary>
	/// Prefab cloned for every grid slot; it needs a child named "Sprite" with a UISprite and a
	/// UIEventTrigger on its root, or AddEmblemPartItemToListAndGrid throws.
	/// </summary>
	public GameObject EMBLEMPARTSLOT;
	public UILabel RedValueText;
	public UILabel GreenValueText;
	public UILabel BlueValueText;
	/// <summary>
	/// Slider channels as integers from 0 to 255; SelectTab reloads them from the stored colour of
	/// the part being edited.
	/// </summary>
	public int RedValue;
	public int GreenValue;
	public int BlueValue;
	/// <summary>
	/// Holds "ornament", "symbol", "frame" or "background"; the Update*Value handlers tint only the
	/// part named here, and with any other value they change nothing but the label.
	/// </summary>
	public string current_selection="ornament";
	public UISprite SP_Ornament;
	public UISprite SP_Symbol;
	public UISprite SP_Frame;
	public UISprite SP_BG;
	public UISlider REDslider;
	public UISlider GREENslider;
	public UISlider BLUEslider;
	/// <summary>
	/// Last tint applied to each part; SelectTab copies it back onto the preview sprite and uses it
	/// to position the sliders.
	/// </summary>
	public Color OrnamentColor;
	public Color SymbolColor;
	public Color FrameColor;
	public Color BGColor;
	public UIPanel Ornament_Panel;
	public UIPanel Symbol_Panel;
	public UIPanel Frame_Panel;
	public UIPanel BG_Panel;
	public UIGrid Ornament_Grid;
	public UIGrid Symbol_Grid;
	public UIGrid Frame_Grid; 
	public GameObject Selected_Ornament;
	public GameObject Selected_Symbol;
	public GameObject Selected_Frame;

	/// <summary>
	/// Found lazily by GetAllComponent; it stays null until SettingCreateEmblem has run.
	/// </summary>
	private Atlas_Guild_Controller atlas_controller;
	private bool isGetComponent;
	/// <summary>
	/// Set once the grids have been filled, so a second SettingCreateEmblem call does not add
	/// duplicate slots.
	/// </summary>
	private bool isSetting;

	/// <summary>
	/// Finds the object named "Camera" once and caches its Atlas_Guild_Controller, so repeated
	/// calls skip the scene search.
	/// </summary>
	private void GetAllComponent(){
		if(!isGetComponent){
			atlas_controller = GameObject.Find("Camera").GetComponent<Atlas_Guild_Controller>();
			isGetComponent = true;
			}
	}

	/// <summary>
	/// The three coroutines run side by side, and each one fills its own grid once its atlas
	/// arrives; isSetting is set at once, so a call made while loading is still going on also
	/// returns early.
	/// </summary>
	public void SettingCreateEmblem(){
		if(!isSetting){
			GetAllComponent();
			StartCoroutine(SetEmblemPartInTab("symbol"));
			StartCoroutine(SetEmblemPartInTab("frame"));
			StartCoroutine(SetEmblemPartInTab("ornament"));
			isSetting = true;
		}
	}

	/// <summary>
	/// Waits for the part's atlas and then adds one slot per sprite in it. If the atlas comes back
	/// null, the loop adds nothing, but the grid is still enabled and the panel is still reset. An
	/// unknown part name does nothing.
	/// </summary>
	private IEnumerator SetEmblemPartInTab(string emblemPart){
		if(emblemPart == "symbol"){
			UIAtlas symbolAtlas = null;
			// Waiting on the nested coroutine ensures the callback has stored the atlas before the
			// loop reads it.
			yield return StartCoroutine(atlas_controller.SelectGuildIconComponentAtlas(emblemPart,(x)=>{
				symbolAtlas = x;
			}));
			for(int i=0;symbolAtlas!=null && i< symbolAtlas.spriteList.Count;i++){
				// Declared inside the loop so that each callback captures its own variable; it is
				// assigned just below, before any click can invoke the callback, so the callback
				// gets the slot it belongs to.
				GameObject emblemPartSlot = null;
				EventDelegate.Callback newCallback = ()=>{
					SelectSymbolObject(emblemPartSlot);
				};
				emblemPartSlot = AddEmblemPartItemToListAndGrid(Symbol_Grid.gameObject,symbolAtlas,symbolAtlas.spriteList[i].name,newCallback);
			}
			// Enabled only after every slot is added, so the grid lays out the full set.
			Symbol_Grid.enabled = true;
			
			// The panel position and the clipOffset are reset together, returning the scroll view
			// to its top. Changing only one of them would shift the content against the clip area.
			Symbol_Panel.transform.localPosition= new Vector3(Symbol_Panel.transform.localPosition.x,0,Symbol_Panel.transform.localPosition.z);
			Symbol_Panel.clipOffset = new Vector2(Symbol_Panel.clipOffset.x,0);
		}else if(emblemPart == "frame"){
			UIAtlas frameAtlas = null;
			yield return StartCoroutine(atlas_controller.SelectGuildIconComponentAtlas(emblemPart,(x)=>{
				frameAtlas = x;
			}));
			for(int i=0;frameAtlas!=null && i< frameAtlas.spriteList.Count;i++){
				GameObject emblemPartSlot = null;
				EventDelegate.Callback newCallback = ()=>{
					SelectFrameObject(emblemPartSlot);
				};
				emblemPartSlot = AddEmblemPartItemToListAndGrid(Frame_Grid.gameObject,frameAtlas,frameAtlas.spriteList[i].name,newCallback);
			}
			Frame_Grid.enabled = true;
			
			Frame_Panel.transform.localPosition= new Vector3(Frame_Panel.transform.localPosition.x,0,Frame_Panel.transform.localPosition.z);
			Frame_Panel.clipOffset = new Vector2(Frame_Panel.clipOffset.x,0);
		}else if(emblemPart == "ornament"){
			UIAtlas ornamentAtlas = null;
			yield return StartCoroutine(atlas_controller.SelectGuildIconComponentAtlas(emblemPart,(x)=>{
				ornamentAtlas = x;
			}));
			for(int i=0;ornamentAtlas!=null && i< ornamentAtlas.spriteList.Count;i++){
				GameObject emblemPartSlot = null;
				EventDelegate.Callback newCallback = ()=>{
					SelectOrnamentObject(emblemPartSlot);
				};
				emblemPartSlot = AddEmblemPartItemToListAndGrid(Ornament_Grid.gameObject,ornamentAtlas,ornamentAtlas.spriteList[i].name,newCallback);
			}
			Ornament_Grid.enabled = true;
			
			Ornament_Panel.transform.localPosition= new Vector3(Ornament_Panel.transform.localPosition.x,0,Ornament_Panel.transform.localPosition.z);
			Ornament_Panel.clipOffset = new Vector2(Ornament_Panel.clipOffset.x,0);
		}
	}

	/// <summary>
	/// Clones the slot prefab under the grid, names the clone after the sprite and shows that
	/// sprite in it. It then adds the click callback to the slot's UIEventTrigger. The clone's name
	/// matters later: Select*WithName finds slots by it, and Get_PartId reads the part id from it
	/// once the name is copied to a preview sprite.
	/// </summary>
	private GameObject AddEmblemPartItemToListAndGrid(GameObject grid,UIAtlas emblemAtlas,string emblemName,EventDelegate.Callback newEvent){
		GameObject obj = NGUITools.AddChild(grid, EMBLEMPARTSLOT);
		// Forces unit scale on the clone so the grid spacing applies evenly.
		obj.transform.localScale = new Vector3(1f,1f,1f);
		obj.name = emblemName;
		UISprite symbolSprite=obj.transform.Find("Sprite").GetComponent<UISprite>();
		symbolSprite.atlas = emblemAtlas;
		symbolSprite.spriteName = emblemName;
		
		UIEventTrigger triggerComponent=obj.GetComponent<UIEventTrigger>();
		EventDelegate.Add(triggerComponent.onClick,newEvent);

		return obj;
	}

	/// <summary>
	/// Converts the 0..1 slider value to 0..255 and replaces only the red channel of the selected
	/// part. Example: 0.5 gives 127.5, RoundToInt makes it 128, and the colour uses 128/255, about
	/// 0.502. The stored colour is built after the sprite is updated, so it matches the sprite; new
	/// Color(r,g,b) resets alpha to 1.
	/// </summary>
	public void UpdateRedValue(float value){
		RedValue = Mathf.RoundToInt(value * 255);
		RedValueText.text = RedValue.ToString();
		if (current_selection == "ornament") {
			SP_Ornament.color = new Color (RedValue / 255f, SP_Ornament.color.g, SP_Ornament.color.b);
			OrnamentColor = new Color (RedValue / 255f, SP_Ornament.color.g, SP_Ornament.color.b);
		} else if (current_selection == "symbol") {
			SP_Symbol.color = new Color (RedValue / 255f, SP_Symbol.color.g, SP_Symbol.color.b);
			SymbolColor = new Color (RedValue / 255f, SP_Symbol.color.g, SP_Symbol.color.b);
		} else if (current_selection == "frame") {
			SP_Frame.color = new Color (RedValue / 255f, SP_Frame.color.g, SP_Frame.color.b);
			FrameColor = new Color (RedValue / 255f, SP_Frame.color.g, SP_Frame.color.b);
		} else if (current_selection == "background") {
			SP_BG.color = new Color (RedValue / 255f, SP_BG.color.g, SP_BG.color.b);
			BGColor = new Color (RedValue / 255f, SP_BG.color.g, SP_BG.color.b);
		}				
	}

	/// <summary>
	/// Same steps as UpdateRedValue, but only the green channel changes.
	/// </summary>
	public void UpdateGreenValue(float value){
		GreenValue = Mathf.RoundToInt(value * 255);
		GreenValueText.text = GreenValue.ToString();
		if (current_selection == "ornament") {
			SP_Ornament.color = new Color (SP_Ornament.color.r, GreenValue / 255f, SP_Ornament.color.b);
			OrnamentColor = new Color (SP_Ornament.color.r, GreenValue / 255f, SP_Ornament.color.b);
		} else if (current_selection == "symbol") {
			SP_Symbol.color = new Color (SP_Symbol.color.r, GreenValue / 255f, SP_Symbol.color.b);
			SymbolColor = new Color (SP_Symbol.color.r, GreenValue / 255f, SP_Symbol.color.b);
		} else if (current_selection == "frame") {
			SP_Frame.color = new Color (SP_Frame.color.r, GreenValue / 255f, SP_Frame.color.b);
			FrameColor = new Color (SP_Frame.color.r, GreenValue / 255f, SP_Frame.color.b);
		} else if (current_selection == "background") {
			SP_BG.color = new Color (SP_BG.color.r, GreenValue / 255f, SP_BG.color.b);
			BGColor = new Color (SP_BG.color.r, GreenValue / 255f, SP_BG.color.b);
		}
	}

	/// <summary>
	/// Same steps as UpdateRedValue, but only the blue channel changes.
	/// </summary>
	public void UpdateBlueValue(float value){
		BlueValue = Mathf.RoundToInt(value * 255);
		BlueValueText.text = BlueValue.ToString();
		if (current_selection == "ornament") {
			SP_Ornament.color = new Color (SP_Ornament.color.r, SP_Ornament.color.g, BlueValue / 255f);
			OrnamentColor = new Color (SP_Ornament.color.r, SP_Ornament.color.g, BlueValue / 255f);
		} else if (current_selection == "symbol") {
			SP_Symbol.color = new Color (SP_Symbol.color.r, SP_Symbol.color.g, BlueValue / 255f);
			SymbolColor = new Color (SP_Symbol.color.r, SP_Symbol.color.g, BlueValue / 255f);
		} else if (current_selection == "frame") {
			SP_Frame.color = new Color (SP_Frame.color.r, SP_Frame.color.g, BlueValue / 255f);
			FrameColor = new Color (SP_Frame.color.r, SP_Frame.color.g, BlueValue / 255f);
		} else if (current_selection == "background") {
			SP_BG.color = new Color (SP_BG.color.r, SP_BG.color.g, BlueValue / 255f);
			BGColor = new Color (SP_BG.color.r, SP_BG.color.g, BlueValue / 255f);
		}
	}

	/// <summary>
	/// Looks up a slot by its sprite name among the grid's direct children; if no slot has that
	/// name, the selection stays as it was.
	/// </summary>
	public void SelectOrnamentObjectWithName(string obj_name){
		Transform obj_select = Ornament_Grid.transform.Find(obj_name);
		if(obj_select!=null){
			SelectOrnamentObject(obj_select.gameObject);
		}
	}

	/// <summary>
	/// Copies the slot name to the preview sprite; a slot named "NONE" leaves the sprite name as
	/// "NONE", which Get_PartId turns into id 0.
	/// </summary>
	public void SelectOrnamentObject(GameObject obj_name){
		if(obj_name.name=="NONE"){
			SP_Ornament.spriteName="NONE";
		}
		else{
			SP_Ornament.spriteName=obj_name.name;
		}
		// Moves the highlight marker onto the clicked slot in world space, so the marker does not
		// need to share the grid's parent.
		Selected_Ornament.transform.position=obj_name.transform.position;
	}

	public void SelectSymbolObjectWithName(string obj_name){
		Transform obj_select = Symbol_Grid.transform.Find(obj_name);
		if(obj_select!=null){
			SelectSymbolObject(obj_select.gameObject);
		}
	}
	
	/// <summary>
	/// Unlike the ornament and frame versions, this has no "NONE" branch; the slot name is copied
	/// as it is.
	/// </summary>
	public void SelectSymbolObject(GameObject obj_name){
		SP_Symbol.spriteName = obj_name.name;
		Selected_Symbol.transform.position=obj_name.transform.position;
	}

	public void SelectFrameObjectWithName(string obj_name){
		Transform obj_select = Frame_Grid.transform.Find(obj_name);
		if(obj_select!=null){
			SelectFrameObject(obj_select.gameObject);
		}
	}
	
	public void SelectFrameObject(GameObject obj_name){
		if(obj_name.name=="NONE"){
			SP_Frame.spriteName="NONE";
		}
		else{
			SP_Frame.spriteName=obj_name.name;
		}
		Selected_Frame.transform.position=obj_name.transform.position;
	}

	/// <summary>
	/// Switches editing to the part whose button was pressed: it restores that part's stored colour
	/// and sets the 0..255 values and labels from it. Only that part's panel is made visible,
	/// through alpha. Example: an ornament colour with r = 0.502 gives RedValue 128. The background
	/// tab has no grid, so all three part panels are hidden for it.
	/// </summary>
	public void SelectTab(string obj_name){
		if (obj_name=="Ornament_Button") {
			SP_Ornament.color=OrnamentColor;
			current_selection="ornament";
			RedValue=Mathf.RoundToInt(OrnamentColor.r*255);
			RedValueText.text=RedValue.ToString();
			GreenValue=Mathf.RoundToInt(OrnamentColor.g*255);
			GreenValueText.text=GreenValue.ToString();
			BlueValue=Mathf.RoundToInt(OrnamentColor.b*255);
			BlueValueText.text=BlueValue.ToString();
			Ornament_Panel.alpha=1f;
			Symbol_Panel.alpha=0f;
			Frame_Panel.alpha=0f;
			BG_Panel.alpha=0f;

		}else if (obj_name=="Symbol_Button") {
			SP_Symbol.color=SymbolColor;
			current_selection="symbol";
			RedValue=Mathf.RoundToInt(SymbolColor.r*255);
			RedValueText.text=RedValue.ToString();
			GreenValue=Mathf.RoundToInt(SymbolColor.g*255);
			GreenValueText.text=GreenValue.ToString();
			BlueValue=Mathf.RoundToInt(SymbolColor.b*255);
			BlueValueText.text=BlueValue.ToString();
			Ornament_Panel.alpha=0f;
			Symbol_Panel.alpha=1f;
			Frame_Panel.alpha=0f;
			BG_Panel.alpha=0f;
			
		}else if (obj_name=="Frame_Button") {
			SP_Frame.color=FrameColor;
			current_selection="frame";
			RedValue=Mathf.RoundToInt(FrameColor.r*255);
			RedValueText.text=RedValue.ToString();
			GreenValue=Mathf.RoundToInt(FrameColor.g*255);
			GreenValueText.text=GreenValue.ToString();
			BlueValue=Mathf.RoundToInt(FrameColor.b*255);
			BlueValueText.text=BlueValue.ToString();
			Ornament_Panel.alpha=0f;
			Symbol_Panel.alpha=0f;
			Frame_Panel.alpha=1f;
			BG_Panel.alpha=0f;
			
		}else if (obj_name=="Background_Button") {
			SP_BG.color=BGColor;
			current_selection="background";
			RedValue=Mathf.RoundToInt(BGColor.r*255);
			RedValueText.text=RedValue.ToString();
			GreenValue=Mathf.RoundToInt(BGColor.g*255);
			GreenValueText.text=GreenValue.ToString();
			BlueValue=Mathf.RoundToInt(BGColor.b*255);
			BlueValueText.text=BlueValue.ToString();
			Ornament_Panel.alpha=0f;
			Symbol_Panel.alpha=0f;
			Frame_Panel.alpha=0f;
			BG_Panel.alpha=1f;
		}
		// Runs for every name, so with an unknown button name the sliders go back to the values
		// already held.
		REDslider.value=RedValue/255f;
		GREENslider.value=GreenValue/255f;
		BLUEslider.value=BlueValue/255f;
	}

	/// <summary>
	/// Packs the part ids and integer colours read from the preview sprites; the background has a
	/// colour but no id. atlas_controller must already be set by SettingCreateEmblem.
	/// </summary>
	public GuildEmblem Get_CreateGuildEmblem(){
		return new GuildEmblem(Get_PartId(SP_Symbol.spriteName),atlas_controller.ConvertColotFromColorToInt(SP_Symbol.color),
		                       Get_PartId(SP_Ornament.spriteName),atlas_controller.ConvertColotFromColorToInt(SP_Ornament.color),
		                       Get_PartId(SP_Frame.spriteName),atlas_controller.ConvertColotFromColorToInt(SP_Frame.color),
		                       atlas_controller.ConvertColotFromColorToInt(SP_BG.color));
	}

	/// <summary>
	/// Returns 0 for "none" in any letter case; otherwise it parses the last two characters.
	/// Example: a name ending in "07" gives 7. A non-numeric ending makes int.Parse throw, and a
	/// name shorter than two characters makes Substring throw.
	/// </summary>
	private int Get_PartId(string partNameObject){
		int partId = 0;
		if(partNameObject.ToLower() != "none"){
			partId = int.Parse(partNameObject.Substring(partNameObject.Length-2,2));
		}
		return (partId);
	}
}
