/*
 * Drives the loading-screen progress bar in two phases: file downloads reported by
 * Game_Update_Manager, then data building counted by Game_System_Manager.
 */
using System.Collections;
using UnityEngine;

public class Game_Update_Bar_Controller : MonoBehaviour
{
    public UISprite Bar;
    public UILabel Label_Progress;
    public GameObject ProgressBar;

    private Game_Update_Manager GameUpdateManager;
    private Game_System_Manager GameSystemManager;

    public int LoadedFile;
    public int step;
    private float TotalFile;

    // Use this for initialization
    void Start()
    {
        GameUpdateManager = GameObject.Find("Game_Update_Manager").GetComponent<Game_Update_Manager>();
        GameSystemManager = GameObject.Find("Game_System_Manager").GetComponent<Game_System_Manager>();

        StartCoroutine(UpdateBar());
    }

    private IEnumerator UpdateBar()
    {
        Label_Progress.text = Localization.Get("label_checking_content");
        Bar.fillAmount = 0;

        yield return new WaitUntil(() => GameUpdateManager.IsLoadComplete() && GameUpdateManager.IsLoadingFile());

        TweenAlpha.Begin(ProgressBar, 0, 1);
        while (GameUpdateManager.IsLoadComplete() && GameUpdateManager.IsLoadingFile())
        {
            TotalFile = GameUpdateManager.Get_LoadAllFileAmount();

            LoadedFile = GameUpdateManager.Get_LoadedFileAmount();
            // TotalFile is a float, so the division gives a real fraction; for example, 21 of 42
            // gives 0.5 and shows 50%.
            Label_Progress.text = Localization.Get("label_downloading_data") + " " + Mathf.Round((LoadedFile / TotalFile) * 100) + "%";
            Bar.fillAmount = LoadedFile / TotalFile;
            yield return new WaitForEndOfFrame();
        }

        // Waits until updates are done and the system manager has begun creating resources,
        // signalled by a step count above -1.
        yield return new WaitUntil(() => GameUpdateManager.IsLoadComplete() && GameSystemManager.Get_LoadingCount() > -1);

        // Starting with 1 above 0 makes the loop run at least once; it ends when the step count
        // reaches Get_MaxLoadingStep.
        TotalFile = 1;
        LoadedFile = 0;
        while (TotalFile > LoadedFile)
        {
            TotalFile = GameSystemManager.Get_MaxLoadingStep();

            LoadedFile = GameSystemManager.Get_LoadingCount();
            Label_Progress.text = Localization.Get("label_extracting_data") + " " + Mathf.Round((LoadedFile / TotalFile) * 100) + "%";
            Bar.fillAmount = LoadedFile / TotalFile;
            yield return new WaitForEndOfFrame();
        }
    }
}
