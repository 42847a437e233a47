/*
 * Plays Level Scene rounds through input commands and checks what the player sees. The tests cover
 * the countdown, pausing, timing out and the retry path, player and camera movement, slicing and
 * sword growth up to a won round, the bounce when an object is too tall, and coin pickups.
 * StartRound sets the day on the save before the load and then waits 1.5 s, which is past the
 * round title. Each test then moves the player, presses Fire1 and steps time, reading UI text,
 * objects, the save in PlayerPrefs and the engine's error list.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class RoundTests : GameTest
{
    static PlayerController Player => PlayerController.instance;

    static void StartRound(int day = 0)
    {
        Run("wait 0.5");
        GameManager.instance.saveData.currentDay = day;
        Run("load Level Scene", "wait 1.5");
    }

    static string TextOf(string name) => Get<TextMeshProUGUI>(name).text;

    [Fact]
    public void RoundCountsDownPausesAndEndsOnTimeOut()
    {
        Run("wait 0.5");
        GameManager.instance.saveData.currentDay = 0;
        // At 0.7 s after the load the round title is still up, and by 1.5 s the timer reads 00:58.
        Run("load Level Scene", "wait 0.7");
        Assert.True(Find("Round Title").activeSelf);
        Run("wait 0.8");
        Assert.Equal("00:58", TextOf("Timer Text"));
        Assert.Equal("Cut 0 / 3 things", TextOf("Objective Text"));
        Assert.Equal("Move with WASD", TextOf("Tutorial Text"));
        Assert.True(Get<AudioSource>("Round Music").isPlaying);

        // While paused for 3 s the timer stays at 00:58 and forward input leaves the player at z
        // 0.
        Run("press Pause", "wait 3");
        Assert.True(Find("Pause Screen").activeSelf);
        Assert.Equal("00:58", TextOf("Timer Text"));
        Run("axis Vertical 1", "wait 0.5");
        Assert.Equal(0, Player.transform.position.z, 3);
        Run("axis Vertical 0", "press Pause", "wait 1");
        Assert.Null(Find("Pause Screen"));

        // After 58 more seconds of play the timer runs out and the failure end screen shows Retry.
        Run("wait 58");
        Assert.True(Find("End Screen").activeSelf);
        Assert.Equal("Out of Time", TextOf("End Title"));
        Assert.Equal("Retry", TextOf("End Button Text"));
        Assert.Equal("Only 0 of 3 cut. Try again!", TextOf("End Info"));
        float z = Player.transform.position.z;
        // Once the round has ended, toggling pause and pushing forward no longer moves the player.
        Run("press Pause", "wait 0.1", "press Pause", "axis Vertical 1", "wait 0.5", "axis Vertical 0");
        Assert.Equal(z, Player.transform.position.z, 3);

        Run("send UI BackToMenu", "wait 2");
        // The log shows the Level Scene loaded twice, so BackToMenu after a timed-out round loads
        // the level again, and currentRoundNum stays 0.
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(output.ToString(), "scene: Level Scene").Count);
        Assert.Equal(0, GameManager.instance.currentRoundNum);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PlayerMovesWithTheCameraAndPushesLooseBoxes()
    {
        StartRound();
        Run("axis Vertical 1", "wait 0.5");
        // Half a second of forward input gives a z velocity of 4, and x stays at 0.
        Assert.Equal(4, Player.GetComponent<CharacterController>().velocity.z, 3);
        Run("axis Vertical 0");
        Assert.True(Player.transform.position.z > 1);
        Assert.Equal(0, Player.transform.position.x, 3);

        Run("axis Vertical 1", "wait 1", "axis Vertical 0");
        // Another second forward pushes the crate past z 3.1.
        Assert.True(Find("Crate").transform.position.z > 3.1f);

        float yaw = Player.transform.eulerAngles.y;
        Run("mouse 1900 540", "wait 0.5");
        Assert.NotEqual(yaw, Player.transform.eulerAngles.y, 1);

        // Switching to the third-person style locks the cursor and turns on the third-person
        // camera, whose yaw follows Mouse X until the game is paused.
        Run("send Player SwitchCameraStyle false");
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.True(Find("Third Person Cam").activeSelf);
        var cam = Find("Third Person Cam").transform;
        float before = cam.eulerAngles.y;
        Run("axis \"Mouse X\" 1", "wait 0.5");
        Assert.NotEqual(before, cam.eulerAngles.y, 1);
        Run("press Pause");
        before = cam.eulerAngles.y;
        Run("wait 0.5");
        Assert.Equal(before, cam.eulerAngles.y, 3);
    }

    [Fact]
    public void CutsSliceGrowTheSwordAndEndTheRoundAtTheObjective()
    {
        StartRound();
        Run("press Fire1", "wait 0.5");
        Assert.Null(Find("Box"));
        Assert.NotNull(Find("Lower_Hull"));
        Assert.NotNull(Find("Upper_Hull"));
        // Cutting the box from the start position rates it PERFECT, reports a 1.00 M height and
        // counts 1 of 3.
        Assert.Equal("<c=rainbow2><w>PERFECT!", Get<SuperTextMesh>("Quality Text").text);
        Assert.Equal("1.00 M", TextOf("Cut Object Height"));
        Assert.Equal("Cut 1 / 3 things", TextOf("Objective Text"));
        Run("wait 1");
        // Over the next second the sword reaches 1 + 1/6, about 1.1667, shown to two decimals as
        // 1.17 m.
        Assert.Equal(1 + 1 / 6f, Player.currentSwordHeight, 3);
        Assert.Equal("1.17 m", TextOf("Height Text"));
        Run("wait 3.5");
        // The two hull halves are removed within 4.5 s of the cut.
        Assert.Null(Find("Lower_Hull"));

        Player.transform.position = new Vector3(0, 0.5f, 3);
        Run("press Fire1", "wait 1");
        Assert.Equal("Great!", Get<SuperTextMesh>("Quality Text").text);
        // A height of 0.8 is shown as 80.00 cm rather than in metres, and this cut rates Great!.
        Assert.Equal("80.00 cm", TextOf("Cut Object Height"));

        Player.transform.position = new Vector3(0, 0.5f, -3);
        Run("press Fire1", "wait 1");
        // The swing at the tall box leaves it whole, while the objective reads 2 of 3.
        Assert.NotNull(Find("Tall Box"));
        Assert.Equal("Cut 2 / 3 things", TextOf("Objective Text"));

        Player.transform.position = new Vector3(0, 0.5f, -6);
        Run("press Fire1", "wait 1");
        // Cutting the statue reaches the objective, which ends the round with the success screen
        // and saves mission 0 as complete.
        Assert.Null(Find("Statue"));
        Assert.True(Find("End Screen").activeSelf);
        Assert.Equal("Well Cut!", TextOf("End Title"));
        Assert.Equal("Continue", TextOf("End Button Text"));
        Assert.True(JsonUtility.FromJson<SaveData>(PlayerPrefs.GetString("saveData")).missionComplete[0]);

        Run("send UI BackToMenu", "wait 2");
        // After a won round, BackToMenu advances currentRoundNum to 1.
        Assert.Equal(1, GameManager.instance.currentRoundNum);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TooTallObjectsBounceAndShowTheLastHint()
    {
        StartRound();
        // A short step forward and a swing at the object ahead brings up the last hint, which
        // tells the player the object is too tall.
        Run("axis Vertical 1", "wait 0.1", "axis Vertical 0", "wait 1.5", "press Fire1", "wait 1.5");
        Assert.Equal("Too tall! Cut smaller things to grow", TextOf("Tutorial Text"));
        Player.transform.position = new Vector3(0, 0.5f, -3);
        Run("press Fire1", "wait 0.3");
        float punch = 0;
        // The scale is sampled over ten single engine steps and the largest distance from 1 is
        // kept, so a brief punch is not missed.
        for (int i = 0; i < 10; i++, Engine.Step()) punch = Mathf.Max(punch, Mathf.Abs(Find("Tall Box").transform.localScale.x - 1));
        Assert.True(punch > 0.01f);
        Assert.Contains(Sources(), s => s.isPlaying && s.clip.name == "bounce");
        Run("wait 0.3");
        // The hint text is fully opaque 0.6 s after the bounce, and 3 s later the box is back at
        // scale 1 and the tutorial object is gone.
        Assert.Equal(1, Get<TextMeshProUGUI>("Tutorial Text").alpha, 3);
        Run("wait 3");
        Assert.Equal(1, Find("Tall Box").transform.localScale.x, 3);
        Assert.Null(Find("Tutorial"));
    }

    [Fact]
    public void CutsDropCoinsThatFlyToThePlayerAndAddGold()
    {
        StartRound();
        // With coinChance at 100 a coin spawns. Within 2 s it reaches the player and adds 1 or 2
        // gold, which Gold Text then shows.
        Player.coinChance = 100;
        Run("press Fire1", "wait 0.4");
        Assert.NotNull(Find("Coin(Clone)"));
        Run("wait 2");
        Assert.Null(Find("Coin(Clone)"));
        int gold = GameManager.instance.saveData.goldCount;
        Assert.InRange(gold, 1, 2);
        Assert.Equal(gold.ToString(), TextOf("Gold Text"));
    }
}
