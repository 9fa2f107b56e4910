using UnityEngine;

public class Test_slash : MonoBehaviour {


    public GameObject slash;

    private float ranX;
    private float ranY;
    private float ranZ;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
