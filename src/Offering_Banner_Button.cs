/*
 * Slides a two-page offering banner between a spirit page and a god page. Start opens on the
 * spirit page: the left arrow is hidden and the god header is transparent. Left_Arrow and
 * Right_Arrow mirror each other: each moves the banner, swaps which arrow is shown, fades one
 * header in and the other out while sliding them, and swaps the spirit and god button pairs
 * between the upper row (y -230) and the lower row (y -420). Every tween lasts 0.3 seconds and
 * works in local coordinates.
 */
using UnityEngine;

public class Offering_Banner_Button : MonoBehaviour
{
	public GameObject object_LeftArrow;
	public GameObject object_RightArrow;
	public GameObject Spirit_Button;
	public GameObject Multi_Spirit_Button;
	public GameObject God_Button;
	public GameObject Multi_God_Button;

	public UILabel Header_Label_Spirit;
	public UILabel Header_Label_God;

	void Start ()
	{
		object_LeftArrow.SetActive (false);
		Header_Label_God.alpha = 0;
	}

	void Update ()
	{

	}

	public void Left_Arrow ()
	{
				// Moving the banner to x = -90 shows the spirit page; Right_Arrow moves it to x =
				// -870 for the god page.
				iTween.MoveTo (this.gameObject, iTween.Hash ("position", new Vector3 (-90, -35, 0), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "islocal"
			, true));
				object_LeftArrow.SetActive (false);
				object_RightArrow.SetActive (true);

				TweenAlpha.Begin (Header_Label_Spirit.gameObject, 0.3f, 1);
				TweenAlpha.Begin (Header_Label_God.gameObject, 0.3f, 0);
		
				// The arriving header eases out to x = 0, while the leaving header eases in to x =
				// 400 and slides off to the right.
				iTween.MoveTo (Header_Label_Spirit.gameObject, iTween.Hash ("position", new Vector3 (0, -3, 0), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad
			, "islocal", true));
				iTween.MoveTo (Header_Label_God.gameObject, iTween.Hash ("position", new Vector3 (400, -3, 0), "time", 0.3f, "easetype", iTween.EaseType.easeInQuad
			, "islocal", true));
		
				// The spirit buttons move into the upper row at y = -230 and the god buttons into
				// the lower row at y = -420.
				iTween.MoveTo (Spirit_Button, iTween.Hash ("position", new Vector3 (-250, -230, 0), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "islocal"
			, true));
				iTween.MoveTo (Multi_Spirit_Button, iTween.Hash ("position", new Vector3 (70, -230, 0), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "islocal"
			, true));

				iTween.MoveTo (God_Button, iTween.Hash ("position", new Vector3 (-250, -420, 0), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "islocal"
			, true));
				iTween.MoveTo (Multi_God_Button, iTween.Hash ("position", new Vector3 (70, -420, 0), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "islocal"
			, true));
		}

	public void Right_Arrow ()
	{
				iTween.MoveTo (this.gameObject, iTween.Hash ("position", new Vector3 (-870, -35, 0), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "islocal"
			, true));
				object_LeftArrow.SetActive (true);
				object_RightArrow.SetActive (false);

				TweenAlpha.Begin (Header_Label_Spirit.gameObject, 0.3f, 0);
				TweenAlpha.Begin (Header_Label_God.gameObject, 0.3f, 1);

				// The spirit header slides off to the left to x = -400, the opposite side from
				// Left_Arrow, while the god header eases in to x = 0.
				iTween.MoveTo (Header_Label_Spirit.gameObject, iTween.Hash ("position", new Vector3 (-400, -3, 0), "time", 0.3f, "easetype", iTween.EaseType.easeInQuad
			, "islocal", true));
				iTween.MoveTo (Header_Label_God.gameObject, iTween.Hash ("position", new Vector3 (0, -3, 0), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad
			, "islocal", true));
		
				// Here the rows are swapped: the god buttons take the upper row at y = -230 and
				// the spirit buttons the lower row at y = -420.
				iTween.MoveTo (Spirit_Button, iTween.Hash ("position", new Vector3 (-250, -420, 0), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "islocal"
			, true));
				iTween.MoveTo (Multi_Spirit_Button, iTween.Hash ("position", new Vector3 (70, -420, 0), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "islocal"
			, true));
		
				iTween.MoveTo (God_Button, iTween.Hash ("position", new Vector3 (-250, -230, 0), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "islocal"
			, true));
				iTween.MoveTo (Multi_God_Button, iTween.Hash ("position", new Vector3 (70, -230, 0), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "islocal"
			, true));
		
		}
}
