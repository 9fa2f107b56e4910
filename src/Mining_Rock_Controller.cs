/*
 * Turns presses on a rock sprite into mining hits: each press spawns pickaxe and fragment effects,
 * shakes the rock and removes one health point, swapping to damaged sprites as health falls. At
 * zero it reports RockNum to the mining controller; Reset_Rock restores it.
 */
using UnityEngine;

public class Mining_Rock_Controller : MonoBehaviour
{

    public int RockNum;
    public string RockType;
    public int RockHealth;
    Minigame_Mining Controller;
    UISprite sprite;

    // Use this for initialization
    void Start()
    {
        RockHealth = 10;
        sprite = this.gameObject.GetComponent<UISprite>();
        // The controller is looked up once by object name, so that object must exist when Start
        // runs.
        Controller = (Minigame_Mining)GameObject.Find("MiniGame_Mining").GetComponent("Minigame_Mining");
    }

    void OnPress(bool ispressed)
    {
        if(ispressed)
        {

			GameObject Burst = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Effect/Minigame/Mine_Pickaxe", typeof(GameObject)));
            GameObject Frag = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Effect/Minigame/Mine_Rock_Hit_"+ RockType, typeof(GameObject)));
            float Randx = Random.Range(-0.2f, 0.2f);
            float Randy = Random.Range(-0.2f, 0.2f);
            Burst.transform.position = new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y-0.2f, this.gameObject.transform.position.z - 1.0f);
            // The fragment effect is offset randomly by up to 0.2 in x and y.
            Frag.transform.position = new Vector3(this.gameObject.transform.position.x + Randx, this.gameObject.transform.position.y + Randy, this.gameObject.transform.position.z - 0.5f);
            iTween.ShakePosition(this.gameObject, new Vector3(0.05f, 0.025f, 0), 0.1f);

            RockHealth--;
            // From 10, presses 3–6 show stage 2, presses 7–9 show stage 3, and the tenth press
            // breaks the rock.
            if (RockHealth > 7)
            {

            }
            else if (RockHealth > 3)
            {
                sprite.spriteName = "Mine_rock_" + RockType+"2";
            }
            else if(RockHealth > 0)
            {
                sprite.spriteName = "Mine_rock_" + RockType + "3";
            }
            else
            {
                Controller.Rock_Destroy(RockNum);
                GameObject Frag2 = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Effect/Minigame/Mine_Rock_Break_" + RockType, typeof(GameObject)));
                Frag2.transform.position = this.gameObject.transform.position;
            }

        }
        else
        {
        }
    }

    /// <summary>
    /// This uses the sprite cached in Start.
    /// </summary>
    public void Reset_Rock()
    {
        RockHealth = 10;
        sprite.spriteName = "Mine_rock_" + RockType + "1";
    }
}
