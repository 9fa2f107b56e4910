/*
 * Resizes map widgets every frame by their world x position, so items near x = 0 are largest and
 * shrink toward the sides. Nothing happens until SetStart records the widget's original width and
 * height in localX and localY, picks the UILabel or the UISprite according to isLable, and shrinks
 * name tags and names to a tiny starting size. Update then applies just one mode, checked in the
 * order isMapIcon, isNameTag, isName.
 */
using UnityEngine;

public class MapScaleButton : MonoBehaviour {
	public float scale;
	public float size_x;
	public float size_y;
	public float localX;
	public float localY;
	public bool isMapIcon;
	public bool isNameTag;
	public bool isName;
	public bool isLable;
	public bool isStart=false;
	private UISprite sprite;
	private UILabel label;

	void Start () {
	}
	
	void Update () {
		if (isStart) {
			if (isMapIcon) {
				if (this.gameObject.transform.position.x <= (3.75 - 1.25)) {
					if (this.gameObject.transform.position.x >= -(3.75 - 1.25)) {
						// At x = 0 the icon is 400 wide and at |x| = 1.25 it is 300. Further out
						// it drops below 300, reaching 200 at |x| = 2.5.
						scale = 300 + 100 * ((1.25f - Mathf.Abs (this.gameObject.transform.position.x)) / 1.25f);
						if(isLable){
							label.width = (int)scale;
							label.height = (int)scale;
						}else{
							sprite.width = (int)scale;
							sprite.height = (int)scale;
						}
					}
				}
			} else if (isNameTag) {
				if (this.gameObject.transform.position.x <= 2.5) {
					if (this.gameObject.transform.position.x >= -2.5) {
						// The factor is 1 at x = 0, 0.5 at |x| = 0.625 and 0 at |x| = 1.25, and it
						// scales the original size.
						size_x = localX * ((1.25f - Mathf.Abs (this.gameObject.transform.position.x)) / 1.25f);
						size_y = localY * ((1.25f - Mathf.Abs (this.gameObject.transform.position.x)) / 1.25f);
						if(isLable){
							label.width = (int)size_x;
							label.height = (int)size_y;
						}else{
							sprite.width = (int)size_x;
							sprite.height = (int)size_y;
						}
					}
				}
			} else if (isName) {
				if (this.gameObject.transform.position.x <= 2.5) {
					if (this.gameObject.transform.position.x >= -2.5) {
						size_x = localX * ((1.25f - Mathf.Abs (this.gameObject.transform.position.x)) / 1.25f);
						size_y = localY * ((1.25f - Mathf.Abs (this.gameObject.transform.position.x)) / 1.25f);
						if(isLable){
							label.width = (int)size_x;
							label.height = (int)size_y;
						}else{
							// Unlike the label path, this factor is clamped at 0, so beyond |x| =
							// 1.25 the sprite name's scale stays at zero.
							float factor = Mathf.Max (0f, (1.25f - Mathf.Abs (this.gameObject.transform.position.x)) / 1.25f);
							this.gameObject.transform.localScale = new Vector3 (factor, factor, 1);
						}
					}
				}
			}
		}
	}
			
	public void SetStart(){
		isStart = true;
		if (isLable) {
			label = GetComponent<UILabel> ();
			localX = label.width;
			localY = label.height;
		} else {
			sprite = this.GetComponent<UISprite> ();
			localX = sprite.width;
			localY = sprite.height;
		}
		if (!isMapIcon) {
			// Name tags and names start from a scale of 1; map icons keep their own scale.
			this.gameObject.transform.localScale = new Vector3 (1, 1, 1);
		}
		if (isNameTag) {
			if(isLable){
				label.width = 2;
				label.height = 2;
			}else{
				sprite.width = 2;
				sprite.height = 2;
			}
		}
		if(isName){
			// A label name shrinks to one pixel; a sprite name shrinks its scale to the same size.
			if(isLable){
				label.width = 1;
				label.height = 1;
			}else{
				this.gameObject.transform.localScale = new Vector3 (1f / localX, 1f / localY, 1);
			}
		}
	}
}
