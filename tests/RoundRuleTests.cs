/*
 * Checks the round rules at their edges by setting save and round state directly and then loading
 * the Level Scene. The tests cover the sword height cap, the Ok cut rating, objectives that count
 * only tagged objects, upgrade values and costs read by level, and the minutes-and-seconds timer
 * format. StartRound chooses the day and mission before the scene loads so that the scene picks up
 * that round.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class RoundRuleTests : GameTest
{
    static PlayerController Player => PlayerController.instance;

    static void StartRound(int day = 0, int mission = 0)
    {
        Run("wait 0.5");
        GameManager.instance.saveData.currentDay = day;
        // currentRound is overwritten before the load, so the scene starts the round taken from
        // days[day].missions[mission] rather than the default.
        GameManager.instance.currentRound = GameManager.instance.days[day].missions[mission].round;
        Run("load Level Scene", "wait 1.5");
    }

    [Fact]
    public void SwordGrowthStopsAtTheRoundsMaxHeight()
    {
        StartRound();
        Player.numOfCuts = 20;
        Player.GrowSword(0.5f);
        Run("wait 1.1");
        // With numOfCuts at 20 and a grow of 0.5, the height stops at 2 and the slider reads 1.
        Assert.Equal(2, Player.currentSwordHeight, 3);
        Assert.Equal(1, Get<UnityEngine.UI.Slider>("Sword Height Slider").value, 3);
    }

    [Fact]
    public void UnevenCutsRateOk()
    {
        StartRound();
        Player.transform.position = new Vector3(0, 0.5f, 6);
        Run("press Fire1", "wait 0.5");
        Assert.Equal("Ok", Get<SuperTextMesh>("Quality Text").text);
    }

    [Fact]
    public void TaggedObjectivesCountOnlyObjectiveObjects()
    {
        StartRound(1, 1);
        Assert.Equal("Cut 0 / 3 rain drops", Get<TextMeshProUGUI>("Objective Text").text);
        Run("press Fire1", "wait 1");
        Assert.Null(Find("Box"));
        Assert.Equal(0, Player.numOfObjectiveCuts);

        // Retagging the short box as Objective is what makes its cut count toward the rain-drop
        // objective, while the untagged box cut before it did not.
        Find("Short Box").tag = "Objective";
        Player.transform.position = new Vector3(0, 0.5f, 3);
        Run("press Fire1", "wait 1");
        Assert.Equal(1, Player.numOfObjectiveCuts);
        Assert.Equal("Cut 1 / 3 rain drops", Get<TextMeshProUGUI>("Objective Text").text);
    }

    [Fact]
    public void UpgradesAreReadByLevelAndTheLastLevelHasNoCost()
    {
        Run("wait 0.5");
        var gm = GameManager.instance;
        // Upgrade 0 is at level 0 and upgrade 1 is at level 2. Level 0 costs 5, level 2 costs 20,
        // and upgrade 1 gives 5. With upgrade 4 at level 3 the coin range is 3 to 6.
        gm.saveData.upgradeLevels = new[] { 0, 2, 0, 0, 3 };
        Assert.Equal(5f, gm.GetUpgrade(1));
        Assert.Equal(5, gm.GetUpgradeCost(0));
        Assert.Equal(20, gm.GetUpgradeCost(1));
        Assert.Equal(new[] { 3, 6 }, gm.GetCoinRange());
        // Level 5 is the last level, so its cost comes back as -1.
        gm.saveData.upgradeLevels[0] = 5;
        Assert.Equal(-1, gm.GetUpgradeCost(0));
    }

    [Fact]
    public void TimerShowsMinutesAndSeconds()
    {
        StartRound();
        // 125 seconds is 2 whole minutes and 5 seconds, which shows as 02:05.
        RoundManager.instance.timeLeft = 125;
        UIManager.instance.UpdateTimer();
        Assert.Equal("02:05", Get<TextMeshProUGUI>("Timer Text").text);
    }
}
