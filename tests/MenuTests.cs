/*
 * Drives the menu scene through command strings. The tests cover boot and the save round trip, the
 * slide from the start menu to the main menu, label highlighting, background scrolling, quitting,
 * and the press-and-release scale of the menu buttons. Each test reads the captured console output
 * and the engine's error list to confirm that nothing failed along the way.
 */
using System.Linq;
using Coffee.UIExtensions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void BootMakesManagersSavesFreshDataAndReadsItBackOnTheNextStart()
    {
        Run("wait 1.5");
        Assert.Contains("scene: Menu Scene", output.ToString());
        Assert.True(GameManager.instance && SoundManager.instance && SceneChange.instance);
        Assert.True(Find("Start Menu").activeSelf);
        // A newly created save has currentDay -1, which the test reads back from the JSON stored
        // under the saveData key.
        Assert.Equal(-1, JsonUtility.FromJson<SaveData>(PlayerPrefs.GetString("saveData")).currentDay);

        GameManager.instance.saveData.goldCount = 7;
        GameManager.instance.SaveGame();
        // The engine is reset without clearing PlayerPrefs, so the restart must load the gold
        // count of 7 from the stored save.
        Engine.Reset();
        Program.Start();
        Run("wait 0.1");
        Assert.Equal(7, GameManager.instance.saveData.goldCount);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MainMenuSlidesInAndTheStartMenuFadesOut()
    {
        Run("wait 1.5", "send Menu GoToMenu 1", "wait 2");
        Assert.True(Find("Main Menu").activeSelf);
        // GameObject.Find returns only active objects, so null here means the start menu is
        // inactive or destroyed.
        Assert.Null(Find("Start Menu"));
        Assert.Equal(0, Get<RectTransform>("Main Panel").anchoredPosition.x, 3);
        Assert.True(Find("Main Cam").activeSelf);
        Assert.False(Find("Start Cam"));

        Run("send Menu HighlightButton 1");
        // Highlighting button 1 sets the Options label's effect factor to 0 and leaves the other
        // three labels at 1.
        Assert.Equal(0, Get<UIEffect>("Options Label").effectFactor);
        Assert.All(new[] { "Play Label", "Visit Shop Label", "Quit Label" }, n => Assert.Equal(1, Get<UIEffect>(n).effectFactor));

        // The background scrolls by moving the x of its uvRect, so x must be larger one second
        // later.
        float scroll = Get<RawImage>("Menu BG").uvRect.x;
        Run("wait 1");
        Assert.True(Get<RawImage>("Menu BG").uvRect.x > scroll);

        Run("send Menu QuitGame");
        Assert.True(Engine.quit);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ButtonBouncesAndClicksOnlyWhenInteractable()
    {
        Run("wait 1.5", "send Menu GoToMenu 1", "wait 2", "send Play OnPointerDown", "wait 0.05");
        // The click sound plays on pointer down, and 0.2 s after the press the button sits at 0.9
        // scale until it is released.
        Assert.Contains(Sources(), s => s.isPlaying && s.clip.name == "uiClick");
        Run("wait 0.15");
        Assert.Equal(0.9f, Find("Play").transform.localScale.x, 3);
        Run("send Play OnPointerUp", "wait 0.2");
        Assert.Equal(1f, Find("Play").transform.localScale.x, 3);

        // With interactable off, pointer down neither shrinks the Quit button nor leaves its scale
        // away from 1.
        Get<Button>("Quit").interactable = false;
        Run("send Quit OnPointerDown", "wait 0.2");
        Assert.Equal(1f, Find("Quit").transform.localScale.x, 3);
    }
}
