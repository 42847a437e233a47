using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Runs a single round: timer, pause, goal checking, end-of-round saving and coin spawning.
/// </summary>
public class RoundManager : MonoBehaviour
{

    public static RoundManager instance;

    public RoundObjectClass round;

    [Header("Round Info")]
    public bool finishedRound;
    public AudioSource[] roundMusic;
    public float timeLeft;
    public bool lockAction = false;
    public bool completedGoal = false;
    public bool roundPaused = false;
    public bool timerPaused = false;

    [HideInInspector] public GameObject coinObj;

    private void Awake()
    {
        // make singleton
        instance = this;
    }

    private void OnEnable()
    {
        EventManager.StartListening("DoneLoading", InitRound);
        EventManager.StartListening("StartRound", StartRound);
    }

    private void OnDisable()
    {
        EventManager.StopListening("DoneLoading", InitRound);
        EventManager.StopListening("StartRound", StartRound);
    }

    // On Scene Init Stuff
    private void InitRound()
    {

        // Find the current round
        if (GameManager.instance.currentRound)
            round = GameManager.instance.currentRound;

        // Set Player Start Position
        PlayerController.instance.transform.position = round.roundInfo.startPos;

        // Reset things
        completedGoal = false;
        lockAction = false;

        // Init player stuff
        PlayerController.instance.InitCharacter();

        // Timer
        if (round.roundInfo.totalTime > 0) {
            // A total time of zero or less means the round has no timer and only ends through a
            // goal or another caller.
            StartCoroutine(DecrementTimer());
        }

        // Start on Awake is False
        if (!CutsceneManager.instance.startOnAwake) {
            EventManager.TriggerEvent("StartRound");
        }
    }


    IEnumerator DecrementTimer()
    {
        // Init Timer
        timeLeft = round.roundInfo.totalTime;

        // Start Timer
        while (timeLeft > 0) {
            // Holds the countdown on the current second while paused, checking every frame.
            while (timerPaused)
                yield return null;

            // One unit per second, so totalTime is in seconds; e.g. 60 ends the round about a
            // minute after it starts.
            timeLeft--;
            UIManager.instance.UpdateTimer();
            yield return new WaitForSeconds(1);
        }

        // Timed out 
        LockActions();
        EndRound();
    }

    public void LockActions(bool locked = true)
    {
        lockAction = locked;

        // Lock Player
        PlayerController.instance.LockActions(locked);
    }

    private void Update()
    {
        if (Input.GetButtonDown("Pause"))
            PauseGame();
    }

    private void StartRound()
    {
        // Sources already playing are not restarted, so firing StartRound twice does not reset the
        // music.
        if (roundMusic != null) {
            foreach (var source in roundMusic)
                if (!source.isPlaying)
                    source.Play();
        }
    }

    public void EndRound()
    {
        // Don't end if already ended
        if (finishedRound)
            return;

        // Guards against a second end from both the timer and an early goal in the same round.
        finishedRound = true;

        // Fade out round music
        if (roundMusic != null) {
            foreach (var source in roundMusic) {
                source.DOFade(0, .4f).OnComplete(() => source.Stop());
            }
        }

        // Check if completed goal
        if (round.objectiveInfo.objectiveType == ObjectiveType.CutNum)
            completedGoal = (PlayerController.instance.numOfObjectiveCuts >= round.objectiveInfo.cutNumObjective);


        // Event calls
        if (completedGoal)
            GameManager.instance.saveData.missionComplete[GameManager.instance.currentRoundNum] = true;

        SoundManager.instance.PlaySound("roundEndWhistle");
        SoundManager.instance.PlaySound(completedGoal ? "roundWin" : "roundLose", random: true, delay: 1);
        SoundManager.instance.PlaySound(completedGoal ? "gameWinLoop" : "gameLoseLoop", AudioGroup.Music, volume: 0.6f, loop: true, delay: 3);

        // Pause timer
        timerPaused = true;

        // Show Mouse
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        // Lock Player Controller
        LockActions();

        // Save Game
        GameManager.instance.SaveGame();


        // If its the last round of the day
        if (completedGoal && GameManager.instance.saveData.currentDay == 4) {
            SceneChange.instance.ChangeScene("Ending Cutscene");
        }
        else {
            UIManager.instance.EndRoundSummarize(completedGoal ? round.goodEndInfo : round.badEndInfo);
        }

    }

    private void PauseGame()
    {
        bool pause = !roundPaused;
        roundPaused = pause;
        // During dialogue or after the round has ended the pause screen still toggles, but player
        // locks and the timer are left to the dialogue or the end of the round.
        if (!CutsceneManager.instance.inDialogue && !finishedRound) {

            LockActions(pause);
            timerPaused = pause;
        }

        UIManager.instance.ShowPauseScreen(pause);
    }

    // Spawn Money
    public void SpawnCoins(int num, Vector3 pos)
    {
        SoundManager.instance.PlaySound("coinDrop");
        for (int i = 0; i < num; i++)
        {
            GameObject pickup = Instantiate(coinObj);
            // The offset lies in the x/y plane with z at 0, within one unit of pos.
            Vector3 offset = Random.insideUnitCircle;

            pickup.transform.position = pos + offset;
        }
    }

    public void CheckGoal()
    {
        if (round.objectiveInfo.objectiveType != ObjectiveType.CutNum)
            return;

        if (PlayerController.instance.numOfObjectiveCuts >= round.objectiveInfo.cutNumObjective)
            CompleteGoal(true);
    }

    public void CompleteGoal(bool endEarly)
    {
        // The flag stands as the result for non-CutNum goals; CutNum goals get re-checked in
        // EndRound.
        completedGoal = endEarly;
        EndRound();
    }
}
