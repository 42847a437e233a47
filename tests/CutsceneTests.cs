/*
 * Drives the game with scripted presses, waits and menu messages, then checks the cutscene flow
 * between days: the intro dialogue before the first mission, skipping a cutscene, the bedroom
 * cutscene after a finished day, and the ending. The tests reach into the game's singletons to set
 * save data and counters before sending a message, so each field must be set before the send that
 * reads it. The stored save is parsed back from PlayerPrefs to check what the game wrote, apart
 * from the live copy in memory.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using Xunit;

public class CutsceneTests : GameTest
{
    /// <summary>
    /// Parses the stored string on each read, so it shows what the game last wrote, not edits made
    /// to GameManager.instance.saveData in memory.
    /// </summary>
    static SaveData Saved => JsonUtility.FromJson<SaveData>(PlayerPrefs.GetString("saveData"));

    /// <summary>Ends the current round's mission by cutting the first box as its last objective cut.</summary>
    static void CompleteMission()
    {
        // Puts the counter one short of the round's objective so that a single cut reaches it;
        // with cutNumObjective 5 the counter becomes 4 and one cut makes 5.
        PlayerController.instance.numOfObjectiveCuts = RoundManager.instance.round.objectiveInfo.cutNumObjective - 1;
        Run("press Fire1", "wait 1");
    }

    static void ReadDialogue(int lines)
    {
        // Two presses per line: as the first test shows, one press finishes the line being typed
        // and the next moves to the following line.
        for (int i = 0; i < lines * 2; i++) Run("press Space");
    }

    [Fact]
    public void NewGamePlaysTheIntroDialogueThenTheFirstMission()
    {
        Run("wait 1.5", "send Menu StartGame", "wait 2.5");
        Assert.Contains("scene: Intro Cutscene", output.ToString());
        var text = Get<SuperTextMesh>("Dialogue Text");
        Assert.True(text.reading);
        Assert.Equal("Dad Face", Get<UnityEngine.UI.Image>("Dialogue Image").sprite.name);
        // Speed 0 means the timeline is held while the first line is on screen.
        Assert.Equal(0, Get<PlayableDirector>("Timeline").playableGraph.GetRootPlayable(0).GetSpeed());

        Run("press Space");
        Assert.False(text.reading);
        Assert.Equal(text.text, text.shownText);
        Run("press Space");
        Assert.Equal("It's tiny! What can it even cut?", text.text);
        Assert.Equal(1, CutsceneManager.instance.dialogueNum);

        // Four presses finish the remaining lines, after which the dialogue is closed and the wait
        // lets the level scene load.
        ReadDialogue(2);
        Assert.False(CutsceneManager.instance.inDialogue);
        Run("wait 4");
        Assert.Contains("scene: Level Scene", output.ToString());
        Assert.Equal(0, GameManager.instance.currentRoundNum);
        Assert.Equal(0, GameManager.instance.saveData.currentDay);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SkipEndsTheCutsceneAtOnceAndStartRoundFollowsOnlyAutoPlayedCutscenes()
    {
        // Counts StartRound events to check that a skip raises one only for a cutscene that
        // started on its own.
        int raised = 0;
        UnityEngine.Events.UnityAction count = () => raised++;
        EventManager.StartListening("StartRound", count);
        Run("wait 1.5", "load Intro Cutscene", "wait 2");
        CutsceneManager.instance.yourCustomEvent = new UnityEngine.Events.UnityEvent();
        CutsceneManager.instance.startRound = true;
        Run("send UI SkipCutscene");
        Assert.False(CutsceneManager.instance.inCutscene);
        Assert.Null(Find("Cutscene UI"));
        Assert.Equal(1, raised);

        // With startOnAwake off and the cutscene started by hand, the skip must not raise
        // StartRound, so the count stays at 1.
        CutsceneManager.instance.startOnAwake = false;
        CutsceneManager.instance.activeDirector = Prefabs.Add<PlayableDirector>("Other Timeline");
        CutsceneManager.instance.StartCutscene();
        Run("send UI SkipCutscene");
        Assert.Equal(1, raised);
        // Unregisters so that the counter stops receiving StartRound.
        EventManager.StopListening("StartRound", count);
    }

    [Fact]
    public void FinishingTheFirstDayPlaysTheBedroomCutsceneThenTheMissionMenu()
    {
        Run("wait 0.5");
        // Day 0 with every mission done makes the menu offer Sleep.
        GameManager.instance.saveData.currentDay = 0;
        GameManager.instance.saveData.missionComplete = new[] { true, true, true };
        Run("send Menu StartGame", "wait 2");
        Assert.True(Find("Sleep").activeSelf);
        // Leaves mission 2 open so that finishing it completes the day.
        GameManager.instance.saveData.missionComplete = new[] { true, true, false };
        Run("send Menu StartMission 2", "wait 1.5");
        CompleteMission();
        Run("send UI BackToMenu", "wait 2");
        Assert.Contains("scene: Bedroom Cutscene", output.ToString());
        // The save has already moved to day 1 with every mission flag cleared.
        Assert.Equal(1, Saved.currentDay);
        Assert.DoesNotContain(true, Saved.missionComplete);

        Run("wait 3");
        Assert.Equal($"What a day. I have <c=FFC310>{GameManager.instance.saveData.goldCount}</c> coins saved up.", Get<SuperTextMesh>("Dialogue Text").text);
        Assert.Equal(0.5, Get<PlayableDirector>("Timeline").time, 2);
        ReadDialogue(2);
        Run("wait 5");
        // Splitting on Bedroom makes the check apply only to scenes loaded after the bedroom
        // cutscene, not to the earlier menu.
        Assert.Contains("scene: Menu Scene", output.ToString().Split("Bedroom")[1]);
        // The day text shows currentDay plus one: saved day 1 reads DAY 2.
        Assert.Equal("DAY 2", Get<TextMeshProUGUI>("Day Text").text);
        Assert.Equal(new[] { "Park", "Rainy Day", "Market" }, new[] { 1, 2, 3 }.Select(i => Get<MissionButton>("Mission " + i).nameText.text));
        Assert.Null(Find("Sleep"));

        // StartMission takes a zero-based index, so 1 picks the second button, Rainy Day.
        Run("send Menu StartMission 1", "wait 1.5");
        Assert.Equal("Rainy Day", RoundManager.instance.round.name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LaterDaysReturnToMissionsSleepWhenAllAreDoneShrinkOnDayThreeAndEndOnDayFour()
    {
        Run("wait 0.5");
        // On day 1, one finished mission returns to the missions menu without offering Sleep.
        GameManager.instance.saveData.currentDay = 1;
        Run("send Menu StartMission 0", "wait 1.5");
        CompleteMission();
        Run("send UI BackToMenu", "wait 3");
        Assert.True(Find("Missions Menu").activeSelf);
        Assert.Null(Find("Sleep"));

        GameManager.instance.saveData.missionComplete = new[] { true, true, true };
        Run("send Menu GoToMenu 3", "wait 2");
        Assert.True(Find("Sleep").activeSelf);
        Run("send Menu Sleep", "wait 1");
        Assert.Equal(2, Saved.currentDay);

        // Day 3 together with a Missions start menu loads the menu straight into the small
        // variant.
        GameManager.instance.saveData.currentDay = 3;
        SceneChange.instance.startMenu = MenuManager.Menu.Missions;
        Run("load Menu Scene", "wait 2");
        Assert.True(Find("Cut Dude Small").activeSelf);
        Assert.True(Find("Small Missions Cam").activeSelf);
        // Finishing all three missions ends day 3, so the bedroom cutscene plays and day 4 is
        // saved, which shows as DAY 5.
        for (int i = 0; i < 3; i++)
        {
            Run($"send Menu StartMission {i}", "wait 1.5");
            CompleteMission();
            Run("send UI BackToMenu", "wait 3");
        }
        Assert.Contains("scene: Bedroom Cutscene", output.ToString());
        Assert.Equal(4, Saved.currentDay);
        ReadDialogue(2);
        Run("wait 5");
        Assert.Equal("DAY 5", Get<TextMeshProUGUI>("Day Text").text);
        Assert.True(Find("Mission 1").activeSelf);
        Assert.Null(Find("Mission 2"));
        Assert.Null(Find("Mission 3"));
        Assert.Null(Find("Sleep"));

        // On day 4 the one mission leads straight to the ending, with no BackToMenu needed.
        Run("send Menu StartMission 0", "wait 1.5");
        CompleteMission();
        Run("wait 1");
        Assert.Contains("scene: Ending Cutscene", output.ToString());
        Run("wait 6");
        // Trim then EndsWith requires the menu to be the last scene loaded.
        Assert.EndsWith("scene: Menu Scene", output.ToString().Trim());
    }
}
