using UnityEngine;
using System.Collections;

/// <summary>
/// A close button that removes its panel: a click moves the panel away (when isMoveObjcet) and
/// destroys it after destroyTime seconds.
/// </summary>
public class Destroy_Object_With_Time : MonoBehaviour {

	public GameObject targetObject;
	public float destroyTime = 0.3f;
	public bool isMoveObjcet = true;

	void OnClick () {
		StartCoroutine(DestroyObject());
	}

	private IEnumerator DestroyObject () {
		GameObject target = targetObject != null ? targetObject : transform.parent.gameObject;
		if (isMoveObjcet) {
			TweenPosition.Begin(target, destroyTime, new Vector3(0.0f, -1000.0f, 0.0f));
		}
		else {
			TweenAlpha.Begin(target, destroyTime, 0.0f);
		}
		yield return new WaitForSeconds(destroyTime);
		Destroy(target);
	}
}
