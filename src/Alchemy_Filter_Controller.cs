/*
 * Drives a filter dropdown: each public handler writes a localized caption into filter_label and
 * then forwards one fixed type string to one of two controllers. The Restoration, Primary, Element
 * and Resist handlers go through ShowItem to alchemyController. The Equipment, Food, Sphere and
 * Etc handlers go through ShowInventoryItem to inventoryController. The handlers keep no state of
 * their own, so the last one called decides both the caption and the filter. The three referenced
 * objects are never assigned in this class and must be set before any handler runs.
 */
using UnityEngine;

public class Alchemy_Filter_Controller : MonoBehaviour {

	/***** Script ******/
	public All_Inventory_Controller inventoryController;
	/// <summary>
	/// Receives the type strings from the Restoration, Primary, Element and Resist handlers.
	/// </summary>
	public Alchemy_Controller alchemyController;
	/// <summary>
	/// Shared by every handler, so both filter groups overwrite the same caption.
	/// </summary>
	public UILabel filter_label;
	
	/// <summary>
	/// Sets the sub-type first and only then asks for the list, so the list request runs with the
	/// new sub-type already set.
	/// </summary>
	void ShowItem(string type)
	{
		alchemyController.SetSubType(type);
		alchemyController.GET_ItemListFromInventory(string.Empty);
	}
	/** Restoration **/
	public void Set_To_Restoration_ALL()
	{
		// Concatenating with "" turns a null result from Localization.Get into an empty caption
		// rather than a null text; every handler uses the same pattern.
		filter_label.text = ""+ Localization.Get("label_all");
		// The four ALL handlers that use ShowItem make this identical call with the shared
		// label_all caption and differ only in which button triggers them.
		ShowItem("");
	}
	
	public void Set_To_Restoration_HP()
	{
		filter_label.text = ""+ Localization.Get("label_hp");
		ShowItem("hp");
	}
	
	public void Set_To_Restoration_MP()
	{
		filter_label.text = ""+ Localization.Get("label_mp");
		ShowItem("mp");
	}
	public void Set_To_Restoration_CP()
	{
		filter_label.text = ""+ Localization.Get("label_cp");
		ShowItem("cp");
	}
	
	/** Primary **/
	public void Set_To_Primary_ALL()
	{
		filter_label.text = ""+ Localization.Get("label_all");
		// Same call as Set_To_Restoration_ALL; the Primary group has no separate all-type.
		ShowItem("");
	}
	
	public void Set_To_Primary_ATK()
	{
		filter_label.text = ""+ Localization.Get("label_atk");
		ShowItem("atk");
	}
	
	public void Set_To_Primary_DEF()
	{
		filter_label.text = ""+ Localization.Get("label_def");
		ShowItem("def");
	}
	
	public void Set_To_Primary_CRIT()
	{
		filter_label.text = ""+ Localization.Get("label_crit");
		ShowItem("crit");
	}

	public void Set_To_Primary_HPCRYSTAL()
	{
		filter_label.text = ""+ Localization.Get("label_hpcrystal");
		ShowItem("hpcrystal");
	}

	public void Set_To_Primary_MPCRYSTAL()
	{
		filter_label.text = ""+ Localization.Get("label_mpcrystal");
		ShowItem("mpcrystal");
	}


	/** Element **/

	public void Set_To_Element_ALL()
	{
		filter_label.text = ""+ Localization.Get("label_all");
		ShowItem("");
	}
	
	public void Set_To_Element_FIRE()
	{
		filter_label.text = ""+ Localization.Get("label_fire");
		ShowItem("fire");
	}
	
	public void Set_To_Element_WATER()
	{
		filter_label.text = ""+ Localization.Get("label_water");
		ShowItem("water");
	}
	
	public void Set_To_Element_EARTH()
	{
		filter_label.text = ""+ Localization.Get("label_earth");
		ShowItem("earth");
	}
	
	public void Set_To_Element_WIND()
	{
		filter_label.text = ""+ Localization.Get("label_wind");
		ShowItem("wind");
	}
	
	public void Set_To_Element_LIGHT()
	{
		filter_label.text = ""+ Localization.Get("label_light");
		ShowItem( "light");
	}
	
	public void Set_To_Element_DARK()
	{
		filter_label.text = ""+ Localization.Get("label_dark");
		ShowItem( "dark");
	}

	/** Resist **/
	public void Set_To_Resist_ALL()
	{
		filter_label.text = ""+ Localization.Get("label_all");
		ShowItem("");
	}
	
	public void Set_To_Resist_POISON()
	{
		// The caption key and the type string are independent: here the key is label_poisonresist
		// while the type sent is poison, so renaming one does not change the other.
		filter_label.text = ""+ Localization.Get("label_poisonresist");
		ShowItem("poison");
	}
	
	public void Set_To_Resist_STUNNED()
	{
		filter_label.text = ""+ Localization.Get("label_stunresist");
		ShowItem( "stunned");
	}
	
	public void Set_To_Resist_SILENCE()
	{
		filter_label.text = ""+ Localization.Get("label_silenceresist");
		ShowItem( "silence");
	}
	
	public void Set_To_Resist_SLEEP()
	{
		filter_label.text = ""+ Localization.Get("label_sleepresist");
		ShowItem( "sleep");
	}
	
	public void Set_To_Resist_EXHAUSTED()
	{
		filter_label.text = ""+ Localization.Get("label_exhaustedresist");
		ShowItem( "exhausted");
	}
	
	public void Set_To_Resist_VULNERABLE()
	{
		filter_label.text = ""+ Localization.Get("label_vulnerableresist");
		ShowItem( "vulnerable");
	}

	/// <summary>
	/// Same ordering as ShowItem: SetFilter runs before AddItemFromInventoryToGrid so the grid is
	/// rebuilt with the new filter.
	/// </summary>
	void ShowInventoryItem(string type){
				inventoryController.SetFilter (type);		
				inventoryController.AddItemFromInventoryToGrid ();
		}

		/****** MAIN CATEGORY **********/
		public void Set_To_Equipment_ALL ()
		{
				filter_label.text = "" + Localization.Get ("label_all");
				// Like the alchemy ALL handlers, the four inventory ALL handlers send an empty
				// filter with the shared label_all caption.
				ShowInventoryItem ("");		
		}
		
		public void Set_To_Equipment_WEAPON ()
		{
				filter_label.text = "" + Localization.Get ("bt_weapon");
				ShowInventoryItem ("weapon");		
		}
		
		public void Set_To_Equipment_ARMOR ()
		{
				filter_label.text = "" + Localization.Get ("bt_armor");
				ShowInventoryItem ("armor");		
		}
		
		public void Set_To_Equipment_ACC ()
		{
				filter_label.text = "" + Localization.Get ("bt_accessory");	
				ShowInventoryItem ("accessory");		
		}
		
		public void Set_To_Equipment_COSTUME ()
		{
				filter_label.text = "" + Localization.Get ("bt_costume");	
				ShowInventoryItem ("costume");		
		}
	
		/******* FOOD ********/
		
		public void Set_To_Food_ALL ()
		{
				filter_label.text = "" + Localization.Get ("label_all");
				ShowInventoryItem ("");		
		}
		
		public void Set_To_Food_RESTORE ()
		{
				// Captions in the inventory groups use bt_ keys, and the type sent is not derived
				// from them; bt_restore goes with restoration.
				filter_label.text =  "" + Localization.Get ("bt_restore");	
				ShowInventoryItem ("restoration");		
				
		}
		
		public void Set_To_Food_PRIMARY ()
		{
				filter_label.text = "" + Localization.Get ("bt_primary");	
				ShowInventoryItem ("primary");		
		}
		
		public void Set_To_Food_RESISTANCE ()
		{
				filter_label.text = "" + Localization.Get ("bt_resist");	
				ShowInventoryItem ("resistance");		
		}
	
		public void Set_To_Food_ELEMENT ()
		{
				filter_label.text = "" + Localization.Get ("bt_element");	
				ShowInventoryItem ("element");		
		}
		/****** SPHERE ********/
		
		public void Set_To_Sphere_ALL ()
		{
				filter_label.text = "" + Localization.Get ("label_all");
				ShowInventoryItem ("");		
		}
		
		public void Set_To_Sphere_SUPPORT ()
		{
				filter_label.text = "" + Localization.Get ("bt_support");	
				ShowInventoryItem ("support");		
				
		}
		
		public void Set_To_Sphere_PASSIVE ()
		{
				filter_label.text = "" + Localization.Get ("bt_passive");	
				ShowInventoryItem ("passive");		
		}
		
		public void Set_To_Sphere_ACTIVE ()
		{
				filter_label.text = "" + Localization.Get ("bt_active");	
				ShowInventoryItem ("active");		
		}
		
		/******* ETC ********/
		public void Set_To_Etc_ALL ()
		{
				filter_label.text = "" + Localization.Get ("label_all");
				ShowInventoryItem ("");		
		}
		
		public void Set_To_Etc_CRAFT ()
		{
				filter_label.text = "" + Localization.Get ("bt_craft");	
				ShowInventoryItem ("craft");		
				
		}
		
		public void Set_To_Etc_COOK ()
		{
				filter_label.text = "" + Localization.Get ("bt_cook");	
				ShowInventoryItem ("cook");		
		}
		
		public void Set_To_Etc_REFINE ()
		{
				filter_label.text = "" + Localization.Get ("bt_refine");	
				ShowInventoryItem ("refine");		
		}

	public void Set_To_Etc_RECIPE ()
	{
		filter_label.text = "" + Localization.Get ("bt_recipe");	
		// Recipe and boots sit in the Etc group and reach inventoryController the same way as the
		// other Etc handlers.
		ShowInventoryItem ("recipe");		
	}

		public void Set_To_Etc_SELLING ()
		{
				filter_label.text = "" + Localization.Get ("bt_selling");	
				ShowInventoryItem ("selling");		
		}
		public void Set_To_Etc_TRADING ()
		{
				filter_label.text = "" + Localization.Get ("bt_trading");	
				ShowInventoryItem ("trading");		
		}

	public void Set_To_Etc_BOOTS ()
	{
		filter_label.text = "" + Localization.Get ("bt_boots");	
		// Every handler sends a literal, so a new category needs its own method with its own
		// caption key and type string; nothing maps one to the other.
		ShowInventoryItem ("boots");		
	}

}
