/*
 * Shows a series of slides one at a time, with arrow navigation and a row of bullets whose
 * highlight follows the current slide. Start hides every slide but the first, builds one bullet
 * per slide, and hides the left arrow and Continue. The arrows swap the visible slide, show or
 * hide each other and Continue at the ends, and move the highlight. Continue sets isFinishSlide,
 * then fades the object out and destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tutorial_Slide_Controller : MonoBehaviour {
	public GameObject[] slide_content;
	public GameObject BULLET;
	public GameObject ContinueButton, Left_Arrow, Right_Arrow;
	public GameObject bulletParent, bulletActive;
	public bool isFinishSlide;

	int current_page;
	List<Transform> bulletList;
	Vector3 modSize;
	int maxIconInRow_item, maxRow_item;
	float startPosX_item, startPosY_item;
	float gapX_item, gapY_item;

	// Use this for initialization
	void Start () {
		// The list must exist before CreateAllBullet runs, since each bullet is added to it.
		bulletList = new List<Transform>();
		current_page = 0;
		isFinishSlide = false;

		Left_Arrow.SetActive(false);
		ContinueButton.SetActive(false);

		// Set Unactive All Slide Content in front
		int items =0;
		
		CreateAllBullet();
		
		// items is incremented before use, so indices 1 to Length-1 are hidden and slide 0 stays
		// visible.
		while(items < (slide_content.Length-1)){
			items++;
			slide_content[items].SetActive(false);
		}

		if(slide_content.Length==1){
			ContinueButton.SetActive(true);
			Right_Arrow.SetActive(false);
		}
	}

	public void Next_Page(){
		slide_content[current_page].SetActive(false);
		// Relies on the right arrow being hidden on the last slide to keep current_page+1 inside
		// the array.
		slide_content[current_page+1].SetActive(true);
		current_page++;
		Left_Arrow.SetActive(true);

		if(current_page == slide_content.Length-1){
			Right_Arrow.SetActive(false);
			ContinueButton.SetActive(true);
		}

		SetBulletActivePosition(current_page);

	}

	public void Previous_Page(){
		slide_content[current_page].SetActive(false);
		slide_content[current_page-1].SetActive(true);
		current_page--;
		ContinueButton.SetActive(false);
		Right_Arrow.SetActive(true);

		if(current_page == 0){
			Left_Arrow.SetActive(false);
		}

		SetBulletActivePosition(current_page);
	}

	public void Continue_Button(){
		isFinishSlide = true;
		TweenAlpha.Begin(gameObject, 0.2f, 0);
		// The destroy delay matches the 0.2 second fade, so the object goes once it is
		// transparent.
		Destroy(gameObject, 0.2f);
	}
	

	private void CreateAllBullet() {
		maxIconInRow_item = slide_content.Length;
		maxRow_item = 1;
		startPosX_item = 0;
		startPosY_item = 1;
		gapX_item = 30f;
		gapY_item = 25f;

		modSize = new Vector3(0.4f,0.4f,1);

		for (int i = 0; i < slide_content.Length; i++) {
			CreateBullet (i); 
		}
		SetBulletActivePosition(0);
	}
	
	private GameObject CreateBullet(int index){
		GameObject newIconItem = NGUITools.AddChild(bulletParent, BULLET);
		if (modSize != Vector3.zero) {
			newIconItem.transform.localScale = new Vector3(newIconItem.transform.localScale.x * modSize.x, newIconItem.transform.localScale.y * modSize.y, newIconItem.transform.localScale.z * modSize.z);
		}
		SetBulletPosition (newIconItem, index);
		newIconItem.name = "Bullet_" + (index+1);
		bulletList.Add(newIconItem.transform);
		
		return newIconItem;
	}

	private void SetBulletPosition(GameObject currentIcon, int index){
		if(index < (maxIconInRow_item * maxRow_item)){
			// Centres the row on zero: with 5 slides and a gap of 30 the start is -30 * 2 = -60,
			// giving bullets at -60, -30, 0, 30 and 60.
			startPosX_item = gapX_item * ((maxIconInRow_item-1) / 2f) * -1;
			currentIcon.transform.localPosition = new Vector3(startPosX_item + (((index % maxIconInRow_item)) * gapX_item), startPosY_item - gapY_item * Mathf.FloorToInt(index / maxIconInRow_item), 0);
		}
	}	
	
	private void SetBulletActivePosition(int page){
		// The highlight sits on the bullet with the same index as the page, nudged 0.1 right and
		// 0.7 down.
		bulletActive.transform.localPosition = new Vector3(bulletList[page].localPosition.x+0.1f, bulletList[page].localPosition.y-0.7f, bulletList[page].localPosition.z);
	}

	// Update is called once per frame
	void Update () {
	}
}
