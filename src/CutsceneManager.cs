/*
 * Runs a Timeline cutscene and its dialogue. StartCutscene pauses the round timer, locks actions,
 * hides the HUD and plays activeDirector. The director's stopped callback calls EndCutscene, which
 * undoes these steps, may destroy the cutscene object and fire StartRound, and invokes the custom
 * event. While the timeline is paused, a dialogue array can be stepped through with any key press.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Events;
using Sirenix.OdinInspector;

public class CutsceneManager : SerializedMonoBehaviour {
    /// <summary>
    /// Set in Awake to the latest instance, with no check for an existing one.
    /// </summary>
    public static CutsceneManager instance;

    public bool startOnAwake, startRound = true, destroyOnEnd = true;
    public PlayableDirector activeDirector;
    public UnityEvent yourCustomEvent;

    [Header("Info")]
    public bool inCutscene;
    public int dialogueNum;
    public bool inDialogue;
    Dialogue[] dialogues;
    public GameObject currentCutsceneObj;

    void OnEnable() {
        EventManager.StartListening("DoneLoading", StartRound);
    }

    void OnDisable() {
        EventManager.StopListening("DoneLoading", StartRound);
    }

    void Awake() {
        instance = this;
    }

    // Update is called once per frame
    void Update() {
        if (inDialogue) {
            if (Input.anyKeyDown) {
                AdvanceDialogue();
            }
        }
    }

    /// <summary>
    /// Hooked to DoneLoading, so a cutscene flagged startOnAwake begins only after loading
    /// finishes.
    /// </summary>
    void StartRound() {
        if (startOnAwake) {
            StartCutscene();
        }
    }

    public void StartCutscene() {
        if (RoundManager.instance) {
            RoundManager.instance.timerPaused = true;
            RoundManager.instance.LockActions(true);
        }
        inCutscene = true;
        currentCutsceneObj = activeDirector.gameObject;
        // The handler is removed again in EndCutscene, so replaying the cutscene does not stack
        // handlers and end it twice.
        activeDirector.stopped += OnPlayableDirectorStopped;
        activeDirector.Play();
        UIManager.instance.ShowCutscene(true);
        UIAnimator.instance.ShowHUD(false);
    }

    void EndCutscene() {
        inCutscene = false;
        inDialogue = false;
        if (RoundManager.instance) {
            RoundManager.instance.timerPaused = false;
            RoundManager.instance.LockActions(false);
        }
        if (currentCutsceneObj && destroyOnEnd)
            Destroy(currentCutsceneObj);
        UIManager.instance.ShowCutscene(false);
        // StartRound is only broadcast when this cutscene started itself on load and startRound is
        // set.
        if (startOnAwake && startRound)
            EventManager.TriggerEvent("StartRound");
        activeDirector.stopped -= OnPlayableDirectorStopped;

        yourCustomEvent.Invoke();
    }

    public void ShowHUD() {
        print("showhud");
        UIAnimator.instance.ShowHUD(true);
    }

    public void ChangeScene(string scene) {
        SceneChange.instance.ChangeScene(scene, 0f);
    }

    public void BackToMenu() {
        SceneChange.instance.startMenu = MenuManager.Menu.Missions;
        SceneChange.instance.ChangeScene("Menu Scene", 0f);
    }

    /// <summary>
    /// d must hold at least one entry, because entry 0 is shown immediately.
    /// </summary>
    public void StartDialogue(Dialogue[] d) {
        UIAnimator.instance.ShowDialogue(true);
        dialogues = d;
        UIManager.instance.StartDialogue(dialogues[0]);
        inDialogue = true;
        dialogueNum = 0;
    }

    public void StartGame() {
        GameManager g = GameManager.instance;
        RoundObjectClass r = g.days[0].missions[0].round;
        g.currentRound = r;
        g.currentRoundNum = 0;
        SceneChange.instance.ChangeScene(r.roundInfo.sceneName, 0f);
    }

    public void EndDialogue() {
        UIManager.instance.EndDialogue();
        UIAnimator.instance.ShowDialogue(false);
        inDialogue = false;
    }

    public void AdvanceDialogue() {
        // Key presses are ignored unless both a dialogue and a cutscene are active.
        if (inDialogue == false || inCutscene == false)
            return;
        if (UIManager.instance.dialogueText.reading) {
            //if text is reading, speed reads
            UIManager.instance.dialogueText.SpeedRead();
        } else {
            // For example, with three entries the presses move the index 0, 1, 2. The press after
            // entry 2 finishes reading ends the dialogue and resumes the timeline.
            if (dialogueNum < dialogues.Length - 1) {
                //if there are more dialogues, go to next one
                dialogueNum++;
                UIManager.instance.StartDialogue(dialogues[dialogueNum]);
            } else {
                ResumeTimeline();
            }
        }
    }

    public void PauseTimeline() {
        // Speed 0 freezes the timeline in place without stopping it, so the stopped event does not
        // fire.
        if (activeDirector)
            activeDirector.playableGraph.GetRootPlayable(0).SetSpeed(0);
    }

    public void ResumeTimeline() {
        EndDialogue();
        if (activeDirector)
            activeDirector.playableGraph.GetRootPlayable(0).SetSpeed(1);
    }

    public void EndTimeline() {
        // Stopping the director raises stopped, which runs EndCutscene through
        // OnPlayableDirectorStopped.
        if (activeDirector)
            activeDirector.Stop();
    }

    void OnPlayableDirectorStopped(PlayableDirector aDirector) {
        if (activeDirector == aDirector) {
            EndCutscene();
        }
    }
}
