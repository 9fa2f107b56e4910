/*
 * Runs a tower mode as a chain of monster waves. StartTower looks up scene objects once, resets
 * the wave count and starts a wave, which spawns an effect, creates monsters and, after a delay,
 * turns on combat and the countdown. EndWave either shows the wave result and continue panel
 * locally or, in other game modes, sends the player's state to the event service. Roulette data is
 * stored by SetRouletteEffect and used only when SpinRoulette runs, and EndTower or ExitTower
 * close the run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TowerOfChampion_Controller : MonoBehaviour
{
    EventSystem_Service event_service;
    Character_Action player;
    Roulette_Controller Roulette;
    Tower_Score_UI towerUI;

    public bool Rotate_TOC_cam = false;
    public bool isStartWave = false;
    public bool isStartTower = false;

    
    GameObject Winning_Cam_Target;
    GameObject Continue_Wave_Panel;
    UILabel WaveLabel;
    UILabel ScoreLabel;
    List<int> effectList;
    int waveNumber;
    int selectEffectId;

    /// <summary>
    /// Set by GetAllComponent, so the path lookups run only on the first StartTower.
    /// </summary>
    bool isGetComponent = false;

    void Start()
    {

    }
    void Update()
    {
        // Spins the target about Y at 10 degrees per second, so one second turns it 10 degrees;
        // isStartTower is only set after GetAllComponent has found the target.
        if (Rotate_TOC_cam && isStartTower){
            Winning_Cam_Target.transform.Rotate(new Vector3(0,10*Time.deltaTime,0));
        }
    }

    private void GetAllComponent()
    {
        event_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<EventSystem_Service>();

        Roulette = GameObject.Find("UI/Camera/Anchor/Roulette_Panel/Pivot_compass").GetComponent<Roulette_Controller>();
        towerUI = GameObject.Find("UI/Camera/Anchor/Tower_Rank_Panel").GetComponent<Tower_Score_UI>();

        Winning_Cam_Target = GameObject.Find("All_Point/Cam_Rotate_point");

        Continue_Wave_Panel = GameObject.Find("UI/Camera/Anchor/Continue_Wave_Panel");
        ScoreLabel = GameObject.Find("UI/Camera/Anchor/Continue_Wave_Panel/TotalScore").GetComponent<UILabel>();
        WaveLabel = GameObject.Find("UI/Camera/Anchor/Continue_Wave_Panel/Wavenum").GetComponent<UILabel>();

        // Needs event_service from the first lookup, so it has to stay after it.
        event_service.SetTowerController(this);
        isGetComponent = true;
    }

    public void StartTower(Character_Action currentPlayer)
    {
        if(!isGetComponent){
            GetAllComponent();
        }
        // Relies on the lookup above, since towerUI is null before the first GetAllComponent.
        towerUI.SetStartData();
        player = currentPlayer;
        isStartTower = true;
        waveNumber = 0;
        StartWave();
    }

    

    public void EndTower()
    {
        isStartTower = false;
        // A living player clears buffs, plays the two win actions and the victory face before the
        // result, while a dead player goes through ExitTower.
        if (!player.isDead)
        {
            player.buff_controller.ClearBuffAfterEndBattle();

            player.SelectActionMode(2, 0.1f, "Win");
            player.SelectActionMode(3, 0.1f, "Win_End");

            player.generator.ClearAllSphere();
            player.generator.ClearAllSphereEffect();

            player.Character_Face.CallAction("victory");

            EndTowerResult();
        }
        else{
            ExitTower();
        }
    }

    public void ExitTower()
    {
        isStartTower = false;
        // In SERVER mode a loss is sent with zero hit points, mana and score but the wave reached;
        // in other modes the result screen is shown locally.
        if (PlayerPrefs.GetString("GAME_MODE") == "SERVER")
        {   
            int finalWave = towerUI.GetWave();
            event_service.sendEndBattleTournament(0, 0, "lose", 0, finalWave, "endTower");
        }else{
            EndTowerResult();
        }
    }

    public void EndTowerResult()
    {
        StartCoroutine(towerUI.Show_Result());
    }

    public void StartWave()
    {
        GameObject eff = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Tower_Monster_spawn"));
        eff.transform.localPosition = new Vector3(0 , 0.1f , -13);

        towerUI.SetStartWave();

        StartCoroutine(CastNewMonsterWave());
    }

    public void EndWave()
    {
        isStartWave = false;
        towerUI.Stop_Countdown();
        player.fadeOutBattleUI();
        player.buff_controller.ClearBuffAfterEndBattle();
        // PlayerPrefs.GetString returns an empty string for a missing key, so an unset mode is
        // handled like CLIENT.
        if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty){
            StartCoroutine(ShowWaveResult());
        }else{

            int currentHp = player.currentHitPoint;
            // Mana and shield gauge are each scaled by 100 and summed, then truncated; 0.5 mana
            // and 0.25 gauge give 75.
            int currentMp = (int)(player.currentManaPoint * 100 + player.shield_guage.guage * 100);
            int waveScore = towerUI.GetCurrentWaveScore();
            int waveNum = towerUI.GetWave();

            event_service.sendEndBattleTournament(currentHp, currentMp, "win", waveScore, waveNum, "endWave");
        }

    }

    public IEnumerator ShowWaveResult()
    {
        StartCoroutine(towerUI.Finish_Wave());
        // Both UI flags must be set before the wave count advances and the panel shows the new
        // totals.
        yield return new WaitUntil(() => towerUI.isFinishWave && towerUI.isFinishCalScore);
        waveNumber++;
        towerUI.SetWave(waveNumber);
        ScoreLabel.text = towerUI.GetScore().ToString();
        // The "00" format pads the number, so wave 3 shows as "03".
        WaveLabel.text = waveNumber.ToString("00");
        Continue_Wave_Panel.transform.localPosition = new Vector3(0, -60, -10);
        TweenAlpha.Begin(Continue_Wave_Panel , 0.2f , 1);
    }

    IEnumerator CastNewMonsterWave()
    {
        yield return new WaitForSeconds(0.5f);
        if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            // The sub-stage is the next wave, one-based and two digits, so waveNumber 0 gives
            // "01".
            player.character_manager.GetCurrentPlayerCharacter()._currentSubStage = (waveNumber + 1).ToString("00");
            Debug.Log(player.character_manager.GetCurrentPlayerCharacter()._currentSubStage);
        }
        yield return StartCoroutine(player.CreateMonster());
        // With the next wait this adds five seconds between monster creation and the fight.
        yield return new WaitForSeconds(3);
        yield return new WaitForSeconds(2f);
        // Stops combat from starting if the tower ended during the waits.
        if (isStartTower)
        {
            Rotate_TOC_cam = false;
            isStartWave = true;
            player.isWinning = false;
            player.isMonsterStart = true;

            towerUI.ResetRank();
            towerUI.StartCountdown();

            player.fadeInBattleUI();
            TweenAlpha.Begin(towerUI.gameObject, 0.5f, 1);
        }
    }

    public void SpinRoulette()
    {
        // A zero duration hides the roulette at once before it is moved into view.
        TweenAlpha.Begin(Roulette.transform.parent.gameObject , 0 , 0);
        TweenAlpha.Begin(Continue_Wave_Panel , 0.1f , 0);

        Roulette.transform.parent.transform.localPosition = new Vector3(0, 0, -15);

        // Uses the values stored by SetRouletteEffect, so that call has to come first.
        Roulette.Setting_Effect(effectList,selectEffectId);
    }
    
    public bool haveNextWave()
    {

        return towerUI.haveNextWave();
    }

    public void ReCalculatePlayerStatus()
    {
        player.Calculate_Status();
    }

    public void SetRouletteEffect(List<int> newEffectList , int newSeclectEffectId)
    {
        effectList = newEffectList;
        selectEffectId = newSeclectEffectId;
    }

    public void ClearBuffBeforeNextWave()
    {
        player.buff_controller.ClearBuffAfterEndBattle();
    }
}
