using UnityEngine;

public class TestDamageNum : MonoBehaviour {

    public GameObject DAMAGEPOINT;
    public GameObject Target1;
    public GameObject Target2;
    public GameObject Target3;
    public GameObject HERO;
    private UIRoot cameraRoot = null;
    private GameObject main_camera;


	// Use this for initialization
	void Start () 
	{
        main_camera = GameObject.Find("Main Camera");
        cameraRoot = GameObject.Find("UI Root").GetComponent<UIRoot>();
	
	}

    /// <summary>
    /// Returns how large obj looks next to HERO seen from the camera; for example, HERO at 10 and
    /// obj at 20 give 0.5.
    /// </summary>
    private float CalculateDistantRatio(GameObject obj)
    {
        // Calculated ration in world sense. because character will only reduced and left.
        float a = Vector3.Distance(HERO.transform.position, main_camera.transform.position);
        float b = Vector3.Distance(obj.transform.position, main_camera.transform.position);
        // Divides by zero when obj is at the camera's position.
        float ratio = a / b;
        return ratio;
    } 


    // Update is called once per frame
    void Update()
    {
    }
}
