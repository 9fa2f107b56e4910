using UnityEngine;

public class DontDestroyMusic : MonoBehaviour {

	//이 스크립트가 적용된 오브젝트를 다음 씬으로 전달
	void Start () {
		// Keeps this object across scene loads so the music it holds does not stop.
		DontDestroyOnLoad(gameObject);
	}

	void Update () {

	}
}
