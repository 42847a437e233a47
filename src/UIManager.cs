/*
 * Runs the in-game HUD, dialogue, end screen and pause screen through a static instance. The
 * DoneLoading and StartRound events fill in gold, the objective sprite and timer visibility, then
 * show the title and objective. Other systems push updates through its public methods. Round text
 * goes through FormatInfo, which swaps $ tokens for live player and round values. BackToMenu picks
 * the next scene from the save data's day, round and mission flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using TMPro;
using UnityEngine.UI;
using DG.Tweening;

using Sirenix.OdinInspector;

public class UIManager : SerializedMonoBehaviour {
	/// <summary>
	/// Assigned in Awake so other scripts can reach the UI without holding a reference.
	/// </summary>
	public static UIManager instance;

	[Header ("In Game")]
	public CanvasGroup hubGroup;
	public Slider swordHeightSlider;
	public GameObject timerPanel;
	public TextMeshProUGUI timerText, goldText;
	public Image objectiveImage;
	public TextMeshProUGUI objectiveText;
	public MeshFilter cutObj;
	public TextMeshProUGUI cutObjHeight, currentHeightText;

	[Header ("Dialogue")]
	public GameObject cutsceneParent;
	public GameObject dialogueBox;
	public SuperTextMesh dialogueText;
	public Image dialogueImage;
	/// <summary>
	/// True while the cut-object bubble is open, so a second BubbleOpen coroutine is never started
	/// alongside the first.
	/// </summary>
	bool showingBubble = false;
	public Dictionary<string, Sprite> dialogueFaces;

	[Header ("End Screen")]
	public CanvasGroup endScreenGroup;
	public TextMeshProUGUI endRoundInfo;
    public TextMeshProUGUI endRoundTitle, endRoundButton;

	[Header("Pause Screen")]
	public CanvasGroup pauseGroup;

	/// <summary>
	/// Seconds until the bubble closes. Each UpdateCutObj call resets it to 3, and BubbleOpen
	/// drains it in half-second steps.
	/// </summary>
	float hideObjBubble = 0f;

	void Awake ()
	{
		instance = this;
	}

    void OnEnable ()
    {
        // Subscribing here and unsubscribing in OnDisable means a disabled manager gets no event
        // callbacks.
        EventManager.StartListening("DoneLoading", InitUI);
		EventManager.StartListening("StartRound", StartRound);
    }

    void OnDisable ()
    {
        EventManager.StopListening("DoneLoading", InitUI);
		EventManager.StopListening("StartRound", StartRound);
    }

	void Start () {
		// Spins the preview's parent 180 degrees every 5 seconds, forever, with each loop adding
		// onto the last.
		cutObj.transform.parent.DOBlendableLocalRotateBy(Vector3.up * 180, 5, RotateMode.Fast).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
	}

	void InitUI () {
		showingBubble = false;

		goldText.text = GameManager.instance.saveData.goldCount.ToString();
		// RoundManager may be absent, so round-specific UI is filled in only when it exists.
		if (RoundManager.instance) {
			objectiveImage.sprite = RoundManager.instance.round.objectiveInfo.objectiveSprite;

			if (RoundManager.instance.timeLeft == 0) {
				// hide time left
				timerPanel.SetActive(false);
			}
		}
	}

	public void StartRound () {
		UIAnimator.instance.ShowObjBubble(false, true);
		UIAnimator.instance.TitleEnter();
		UpdateObjectiveText();

		UpdateSwordHeight(PlayerController.instance.currentSwordHeight);
	}

	public void UpdateObjectiveText () {
		// Display objective info
		string str = RoundManager.instance.round.objectiveInfo.info;
		objectiveText.text = FormatInfo(str);

		// When the text shows a cut count, it pulses to 1.2 and back over 0.2 s.
		if (str.Contains("$cuts")) {
			objectiveText.DOScale(1.2f, 0.1f).SetEase(Ease.InOutQuad);
			objectiveText.DOScale(1, 0.1f).SetDelay(0.1f).SetEase(Ease.InOutQuad);
		}
	}

	public void UpdateGoldText () {
		goldText.text = GameManager.instance.saveData.goldCount.ToString();
	}


	public void UpdateSwordHeight (float currentHeight)
	{
		// The slider shows the fraction of the way from start height to max height, tweened over
		// 0.3 s; start 1, max 2 and current 1.5 give 0.5.
		currentHeightText.text = currentHeight.ToString("F2") + " m";
		// Update height visuals
		swordHeightSlider.DOValue((currentHeight - PlayerController.instance.startHeight) / (RoundManager.instance.round.roundInfo.maxHeight - PlayerController.instance.startHeight), 0.3f);
	}

	public void UpdateCutObj (Mesh mesh, float height) {
		// Each new cut keeps the bubble open for another 3 seconds.
		hideObjBubble = 3;

		if (!showingBubble) {
			UIAnimator.instance.ShowObjBubble(true);
			showingBubble = true;
			StartCoroutine(BubbleOpen());
		}

		// Update cut object graphics
		cutObj.sharedMesh = mesh;
		// Heights under one metre are shown in centimetres, so 0.456 becomes 45.60 cm.
		if (height < 1f) {
			height *= 100;
			cutObjHeight.text = height.ToString("F2") + " cm";
		} else {
			cutObjHeight.text = height.ToString("F2") + " M";
		}

		// set the cutObj size
		float maxSize = 0;
		// Finds the largest of the mesh's x, y and z bounds sizes.
		for (int i = 0; i < 3; i++) {
			if (mesh.bounds.size[i] > maxSize) {
				maxSize = mesh.bounds.size[i];
			}
		}
		// Scaling by the inverse fits the longest side to one unit, so a size of 4 gives scale
		// 0.25; the offset centres the mesh on the rotating parent.
		cutObj.transform.parent.localScale = Vector3.one * (1f / maxSize);
		cutObj.transform.localPosition = -mesh.bounds.center;
	}

	IEnumerator BubbleOpen () {
		// Counting down in 0.5 s steps closes the bubble about 3 seconds after the last cut.
		while (hideObjBubble > 0) {
			hideObjBubble -= 0.5f;
			yield return new WaitForSeconds(0.5f);
		}

		UIAnimator.instance.ShowObjBubble(false);
		showingBubble = false;
	}

	public void EndRoundSummarize (EndInfo endInfo)
	{
		PlayerController.instance.VictoryCamera();

		// Hide Hub
		hubGroup.DOFade(0, 0.3f);
		// The end screen is switched on at zero alpha and fades in while the HUD fades out.
		endScreenGroup.gameObject.SetActive(true);
		endScreenGroup.alpha = 0;
		endScreenGroup.DOFade(1, 0.3f).SetEase(Ease.InOutQuad);

		endRoundTitle.text = endInfo.title;
		// This flag is the same one BackToMenu uses to choose between advancing and replaying.
		endRoundButton.text = RoundManager.instance.completedGoal ? "Continue" : "Retry";

		endRoundInfo.text = FormatInfo(endInfo.info);
	}

	public void UpdateTimer() {
		timerText.transform.DOPunchScale(Vector2.one * 0.1f, 0.5f, 10, 1);

		// timeLeft is split into zero-padded minutes and seconds, so 125 shows as 02:05.
		string mins = Mathf.Floor(RoundManager.instance.timeLeft / 60).ToString("00");
		string secs = (RoundManager.instance.timeLeft % 60).ToString("00");
		timerText.text = string.Format("{0}:{1}", mins, secs);
	}


	public void ShowCutscene(bool show) {
		if (cutsceneParent) {
			cutsceneParent.SetActive(show);
		}
		if (dialogueBox) {
			dialogueBox.SetActive(false);
		}
	}

	public void AdvanceDialogue () {
		CutsceneManager.instance.AdvanceDialogue();
	}

	public void StartDialogue(Dialogue dialogue) {
		// Skipped when the text object is inactive; ReadDialogue checks this again after a frame.
		if (dialogueText.gameObject.activeInHierarchy) {
			StartCoroutine(ReadDialogue(dialogue));
		}
	}

	IEnumerator ReadDialogue (Dialogue dialogue) {
        // An empty speaker name hides the face and centres the text; otherwise the face is shown
        // and the text is inset 575 units from the left.
        bool noFace = string.IsNullOrEmpty(dialogue.name);

        dialogueImage.gameObject.SetActive(!noFace);
        
        var dialogueTextRect = dialogueText.transform as RectTransform;
        dialogueTextRect.offsetMax = new Vector2(noFace ? -30 : -30, dialogueTextRect.offsetMax.y);
        dialogueTextRect.offsetMin = new Vector2(noFace ? 30 : 575, dialogueTextRect.offsetMin.y);

        dialogueText.alignment = noFace ? SuperTextMesh.Alignment.Center : SuperTextMesh.Alignment.Left;

        if(!noFace)
        {
            // The speaker's name must be a key in dialogueFaces, or the indexer throws
            // KeyNotFoundException.
            dialogueImage.sprite = dialogueFaces[dialogue.name];
        }

		yield return new WaitForEndOfFrame();
		if (!dialogueText.gameObject.activeInHierarchy) {
			yield break;
		}

		// $coins becomes the current gold count wrapped in a colour tag.
		string text = dialogue.text.Replace("$coins", "<c=FFC310>" + GameManager.instance.saveData.goldCount.ToString() + "</c>");
		dialogueText.text = text;
	}

	public void EndDialogue() {
		dialogueText.UnRead();
	}

	public void ShowPauseScreen(bool pause) {
		if (pause) {
			pauseGroup.gameObject.SetActive(true);
			pauseGroup.alpha = 0;
			pauseGroup.DOFade(1, 0.2f);
		} else {
			// The group is deactivated only once the fade-out completes.
			pauseGroup.DOFade(0, 0.2f).OnComplete(() => pauseGroup.gameObject.SetActive(false));
		}
		
	}

	public void SkipCutscene() {
		CutsceneManager.instance.EndTimeline();
	}

	public void BackToMenu () {
		// On day 0 a cleared round below 2 moves on to the next one, clearing round 2 ends the
		// day, and a failed round reloads.
		if (GameManager.instance.saveData.currentDay == 0) {
			if (RoundManager.instance.completedGoal) {
				if (GameManager.instance.currentRoundNum < 2) {
					GameManager.instance.GoToLevel(GameManager.instance.currentRoundNum+1);
				} else {
					// End of day, Go to day finish
					GameManager.instance.ProgressDay();
				}
			} else {
				// keep current level
				GameManager.instance.GoToLevel(GameManager.instance.currentRoundNum);
			}
		} else {
			// Day 4 always replays the current round.
			if (GameManager.instance.saveData.currentDay == 4) {
				GameManager.instance.GoToLevel(GameManager.instance.currentRoundNum);
				return;
			}
			// Other days advance only when every missionComplete entry is true; an empty list
			// counts as all complete.
			bool proceedDay = true;
			foreach (bool missionSet in GameManager.instance.saveData.missionComplete) {
				if (!missionSet) {
					proceedDay = false;
					break;
				}
			}
			if (proceedDay)
				GameManager.instance.ProgressDay();
			else
				MenuScene();
		}
	}

	public void MenuScene () {
		// Tells SceneChange which menu to open before the menu scene loads.
		SceneChange.instance.startMenu = MenuManager.Menu.Missions;
		SceneChange.instance.ChangeScene("Menu Scene");
	}

	// Format $Values
	string FormatInfo (string info) {
		// all new lines need to be set
		info = info.Replace("\\n", "\n");

		// With 12 cuts and an objective of 50, "$cuts of $objective" becomes "12 of 50"; escaped
		// \n sequences were already turned into real line breaks.
		info = info.Replace("$growth", PlayerController.instance.currentSwordHeight.ToString("0.00"));
		info = info.Replace("$cuts", PlayerController.instance.numOfObjectiveCuts.ToString());
		info = info.Replace("$objective", RoundManager.instance.round.objectiveInfo.cutNumObjective.ToString());
		info = info.Replace("$time", RoundManager.instance.round.roundInfo.totalTime.ToString());

		return info;
	}
}
