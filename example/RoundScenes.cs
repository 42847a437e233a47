// The example's round scenes: "Level Scene" (the rounds) and "UI Scene" (the HUD, dialogue, end and
// pause screens, loaded additively by ManagerLoader).
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Tayx.Graphy.Ram;
using UnityEngine;
using UnityEngine.UI;
using static Prefabs;

public static partial class Scenes
{
    /// <summary>
    /// Reads the GameManager prefab, building it on first access, and takes day 0, mission 0:
    /// "Backyard".
    /// </summary>
    static RoundObjectClass FirstRound => GameManagerPrefab.GetComponent<GameManager>().days[0].missions[0].round;

    /// <summary>
    /// The event is created here so the scene builders can add listeners to it. startOnAwake is
    /// true for the cutscene scenes and false for the level and shop.
    /// </summary>
    static CutsceneManager CutsceneObject(bool startOnAwake)
    {
        var cm = Add<CutsceneManager>("Cutscene");
        cm.startOnAwake = startOnAwake;
        cm.yourCustomEvent = new UnityEngine.Events.UnityEvent();
        return cm;
    }

    static void LevelScene()
    {
        MainCamera(new Vector3(0, 8, -8));
        Loader(true, true);
        var round = Add<RoundManager>("Round");
        // The round manager starts on the first round asset.
        round.round = FirstRound;
        round.coinObj = CoinPrefab;
        var music = Add<AudioSource>("Round Music", round.transform);
        music.clip = AudioClip.Create("Level Music", 60);
        music.loop = true;
        round.roundMusic = new[] { music };
        // The level's cutscene object does not start on awake, and no listeners are added to its
        // event here.
        CutsceneObject(false);

        var tutorial = Add<TutorialManager>("Tutorial");
        tutorial.tutText = Text("Tutorial Text", tutorial.transform);
        tutorial.tutorialWords = new[] { "Move with WASD", "Click to swing your sword", "Too tall! Cut smaller things to grow" };

        // The ground is 1 thick and centred at -0.5, so its top is at y = 0. Each box below is
        // centred at half its height, so it rests on the ground: tops at 1, 0.8, 0.6, 1.5 and 2.5.
        Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100)).tag = "Ground";
        Box("Box", new Vector3(-1.5f, 0.5f, 0), Vector3.one);
        Box("Short Box", new Vector3(-1.5f, 0.4f, 3), new Vector3(1, 0.8f, 1));
        Box("Low Box", new Vector3(-1.5f, 0.3f, 6), new Vector3(1, 0.6f, 1));
        Box("Tall Box", new Vector3(-1.5f, 0.75f, -3), new Vector3(1, 1.5f, 1));
        // The statue is 2.5 tall but carries an override height of 0.9.
        Box("Statue", new Vector3(-1.5f, 1.25f, -6), new Vector3(1, 2.5f, 1)).AddComponent<OverrideHeight>().newHeight = 0.9f;
        Box("Crate", new Vector3(0, 0.5f, 3), Vector3.one).AddComponent<Rigidbody>().drag = 3;
        World();
    }

    static void UIScene()
    {
        var canvas = UI("UI Canvas", null);
        var ui = Add<UIManager>("UI");
        var animator = Add<UIAnimator>("UI Animator");

        var hud = UI("HUD", canvas);
        // UIManager and UIAnimator share this one CanvasGroup.
        ui.hubGroup = animator.hudGroup = hud.gameObject.AddComponent<CanvasGroup>();
        ui.swordHeightSlider = Add<Slider>("Sword Height Slider", hud);
        ui.timerPanel = UI("Timer Panel", hud).gameObject;
        ui.timerText = Text("Timer Text", ui.timerPanel.transform, "00:00");
        ui.goldText = Text("Gold Text", hud, "0");
        ui.objectiveImage = Add<Image>("Objective Image", hud);
        ui.objectiveText = Text("Objective Text", hud);
        ui.currentHeightText = Text("Height Text", hud);
        animator.cutObjBubble = UI("Cut Bubble", hud);
        // The three letter texts are children of the bubble, ahead of the pivot and height text
        // added after them.
        foreach (var letter in new[] { "C", "U", "T" }) Text("Letter " + letter, animator.cutObjBubble, letter);
        var pivot = UI("Cut Object Pivot", animator.cutObjBubble);
        ui.cutObj = Add<MeshFilter>("Cut Object", pivot);
        ui.cutObjHeight = Text("Cut Object Height", animator.cutObjBubble);
        animator.qualityText = UI("Quality Text", hud).gameObject.AddComponent<SuperTextMesh>();
        animator.startRound = Text("Round Title", canvas, "ROUND START").transform;
        animator.startRound.gameObject.SetActive(false);

        ui.cutsceneParent = UI("Cutscene UI", canvas).gameObject;
        var dialogue = UI("Dialogue", ui.cutsceneParent.transform);
        // UIManager and UIAnimator point at the same dialogue object.
        ui.dialogueBox = animator.dialogueObj = dialogue.gameObject;
        animator.dialogueBG = UI("Dialogue BG", dialogue);
        animator.dialogueText = UI("Dialogue Text", animator.dialogueBG);
        ui.dialogueText = animator.dialogueText.gameObject.AddComponent<SuperTextMesh>();
        animator.dialogueImage = UI("Dialogue Image", animator.dialogueBG);
        ui.dialogueImage = animator.dialogueImage.gameObject.AddComponent<Image>();
        // One face sprite per speaker name used in the Dialogue lines: Dad, Kid and Shopkeeper.
        ui.dialogueFaces = new[] { "Dad", "Kid", "Shopkeeper" }.ToDictionary(n => n, n => new Sprite { name = n + " Face" });
        // The cutscene UI, end screen and pause screen all start inactive, so only the HUD shows
        // at first.
        ui.cutsceneParent.SetActive(false);

        ui.endScreenGroup = UI("End Screen", canvas).gameObject.AddComponent<CanvasGroup>();
        ui.endRoundTitle = Text("End Title", ui.endScreenGroup.transform);
        ui.endRoundInfo = Text("End Info", ui.endScreenGroup.transform);
        ui.endRoundButton = Text("End Button Text", ui.endScreenGroup.transform);
        ui.endScreenGroup.gameObject.SetActive(false);
        ui.pauseGroup = UI("Pause Screen", canvas).gameObject.AddComponent<CanvasGroup>();
        ui.pauseGroup.gameObject.SetActive(false);
        Add<RamMonitor>("Graphy", canvas);
    }
}
