using UnityEngine;

public class LocalizeCashName : MonoBehaviour
{
	public string Before;
	public string After;
	public string key;
		
	private UILabel Label;
		
	// Use this for initialization
	void Start ()
	{
		Label = GetComponent<UILabel>();
		// The label text is built once here, so a later language change is not shown until this
		// component starts again.
		Label.text = string.Empty + Before + Localization.Get(string.Empty + key) + After;
	}
		
	// Update is called once per frame
	void Update ()
	{
	}
}
