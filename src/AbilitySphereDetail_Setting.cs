/*
 * Shows one ability-sphere slot through a level frame, an icon sprite and a name label. Each
 * public setter turns its input (slot id, item id or storage id) into an item id, and Set_Detail
 * then draws one of three states: "none" hides the slot, an empty id shows an open-slot label, and
 * any other id shows that item's icon and level. The child objects and the icon controller are
 * looked up once by GetAllComponent and cached.
 */
using UnityEngine;
using AnimationOrTween;

public class AbilitySphereDetail_Setting : MonoBehaviour {
   public bool isGetComplete = false;
   private UISprite sphereIcon;
   private UILabel sphereName;

   private GameObject levelFrame;

   private Atlas_ItemIcon_Controller atlas_controller;
   private string itemId;

   private void Set_Detail() {
      if (isGetComplete == false) {
         GetAllComponent();
      }

      // "none" clears the slot, while an empty id still shows the frame with the localized
      // available-slot text and returns before any item lookup.
      if (itemId == "none") {
         levelFrame.SetActive(false);
         sphereIcon.enabled = false;
         sphereName.text = string.Empty;
      } else {
         if (itemId == string.Empty) {
            levelFrame.SetActive(true);
            sphereIcon.enabled = false;
            sphereName.text = Localization.Get("label_slotavailable");
            return;
         }

         Item _item = atlas_controller.Get_ItemWithItemId(itemId);

         levelFrame.SetActive(true);
         // The atlas is set by the coroutine's callback whenever it supplies one, but the sprite
         // name is set straight away.
         StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(_item,(x) => { sphereIcon.atlas = x; }));
         sphereIcon.spriteName = atlas_controller.SelectItemIconSpriteName(_item);
         sphereIcon.enabled = true;
         sphereName.text = "LV. " + _item._lv;
      }
   }

   public void Set_AbilitySphereDetail(string slotId) {
      if (isGetComplete == false) {
         GetAllComponent();
      }

      // "none" and the empty string pass through unchanged, and only other ids are resolved
      // through the inventory lookup.
      if (slotId == "none") {
         itemId = "none";
      } else {
         if (slotId == string.Empty) {
            itemId = string.Empty;
         } else {
            itemId = atlas_controller.Get_InvItemWithSlotId(slotId)._item_id;
         }
      }

      Set_Detail();
   }

   public void Set_AbilitySphereDetailWithItemId(string newItemId) {
      itemId = newItemId;

      Set_Detail();
   }

   public void Set_AbilitySphereDetailWithStorageId(string storageId) {
      if (isGetComplete == false) {
         GetAllComponent();
      }

      // A storage id of "0" is handled like an empty one, so it shows the open-slot label.
      if (storageId == string.Empty || storageId == "0") {
         itemId = string.Empty;
      } else {
         itemId = atlas_controller.Get_StorageItemWithSlotId(storageId).getItemId().ToString();
      }

      Set_Detail();
   }

   public void GetAllComponent() {
      if (isGetComplete == false) {
         isGetComplete = true;
         levelFrame = transform.Find("Level_Frame").gameObject;
         sphereIcon = transform.Find("SphereSprite").GetComponent<UISprite>();
         sphereName = transform.Find("SphereName").GetComponent<UILabel>();

         // In the Class_select scene the controller sits on MainCamera. In other scenes it is on
         // "UI Root/Camera", or on "UI_Root/Camera" when the spaced path is not found.
         if (GameSceneUtility.GetCurrentSceneName() == "Class_select") {
            atlas_controller = GameObject.Find("MainCamera").GetComponent<Atlas_ItemIcon_Controller>();
         } else if (GameObject.Find("UI Root/Camera") == null) {
            atlas_controller = GameObject.Find("UI_Root/Camera").GetComponent<Atlas_ItemIcon_Controller>();
         } else {
            atlas_controller = GameObject.Find("UI Root/Camera").GetComponent<Atlas_ItemIcon_Controller>();
         }
      }
   }
}
