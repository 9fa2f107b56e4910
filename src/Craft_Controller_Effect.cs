/*
 * Shows and hides the crafting plate's particle effects: a success effect, an item spark and three
 * ingredient effects, all found by name in the scene during Start and then switched off.
 * SetAllEffect drives SetSuccessEffect and SetIngredientEffect for slots 0 to 2. Turning the
 * success effect on also starts a coroutine that waits for the circle sprite to get a draw call,
 * then puts the two effects one render-queue step either side of it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Craft_Controller_Effect : MonoBehaviour
{

    private GameObject CRAFT_SUCCESS_EFFECT;
    private GameObject CRAFT_ITEM_EFFECT;
    private GameObject[] CRAFT_INGREDIENT_EFFECT;
    private UISprite circle;
    private SetRenderQueue blackSmiteEffect;
    private SetRenderQueue ItemSpark;

    // Use this for initialization
    void Start()
    {
        circle = transform.Find("Circle").GetComponent<UISprite>();
        CRAFT_SUCCESS_EFFECT = GameObject.Find("BlackSmithEffect");
        CRAFT_ITEM_EFFECT = GameObject.Find("Item_spark");
        // The spark and the three ingredient effects are only looked up when the success effect
        // exists; otherwise the ingredient array stays null and SetIngredientEffect does nothing.
        if (CRAFT_SUCCESS_EFFECT != null)
        {
            blackSmiteEffect = CRAFT_SUCCESS_EFFECT.GetComponent<SetRenderQueue>();
            ItemSpark = CRAFT_ITEM_EFFECT.GetComponent<SetRenderQueue>();
            CRAFT_INGREDIENT_EFFECT = new GameObject[3];
            CRAFT_INGREDIENT_EFFECT[0] = GameObject.Find("RecipeCompleteEffect1");
            CRAFT_INGREDIENT_EFFECT[1] = GameObject.Find("RecipeCompleteEffect2");
            CRAFT_INGREDIENT_EFFECT[2] = GameObject.Find("RecipeCompleteEffect3");
        }
        else
        {
            CRAFT_INGREDIENT_EFFECT = null;
        }
        SetAllEffect(false);
    }

    public void SetSuccessEffect(bool open)
    {
        if (CRAFT_SUCCESS_EFFECT != null)
        {
            CRAFT_SUCCESS_EFFECT.SetActive(open);
        }
        if (CRAFT_ITEM_EFFECT != null)
        {
            CRAFT_ITEM_EFFECT.SetActive(open);
        }
        if (open && CRAFT_SUCCESS_EFFECT != null)
        {
            StartCoroutine(updateParticleQueue());
        }
    }

    IEnumerator updateParticleQueue()
    {
        // WaitUntil polls once per frame until NGUI has given the circle a draw call, because
        // renderQueue can only be read from it after that; with a circle queue of 3000 the
        // blacksmith effect gets 2999 and the spark gets 3001.
        yield return new WaitUntil(() => circle.drawCall != null);
        blackSmiteEffect.SetRenderQueueWithAllChild(circle.drawCall.renderQueue - 1);
        ItemSpark.SetRenderQueueWithAllChild(circle.drawCall.renderQueue + 1);

    }

    public void SetIngredientEffect(bool open, int number)
    {
        if (CRAFT_INGREDIENT_EFFECT != null)
        {
            // number indexes the three-element array built in Start, so it must be 0, 1 or 2.
            CRAFT_INGREDIENT_EFFECT[number].SetActive(open);
        }
    }

    public void SetAllEffect(bool open)
    {
        SetSuccessEffect(open);
        for (int i = 0; i < 3; i++)
        {
            SetIngredientEffect(open, i);
        }
    }

}
