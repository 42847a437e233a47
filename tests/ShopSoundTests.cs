using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopSoundTests : GameTest
{
    /// <summary>
    /// The bool that GetFloat returns is ignored, so a test only ever sees the float it wrote out.
    /// </summary>
    static float Mixer(string name)
    {
        SoundManager.instance.mixer.GetFloat(name, out float value);
        return value;
    }

    static string TextOf(string name) => Get<TextMeshProUGUI>(name).text;

    [Fact]
    public void SettingsPanelShowsTheDisplayAndSavedVolumesAndSetsThem()
    {
        Run("wait 1.5", "send Menu GoToMenu 2", "wait 2");
        var resolution = Get<TMPro.TMP_Dropdown>("Resolution Dropdown");
        // The dropdown must list every entry in Screen.resolutions and select the one whose text
        // matches the current resolution.
        Assert.Equal(Screen.resolutions.Length, resolution.options.Count);
        Assert.Equal(Screen.currentResolution.ToString(), resolution.options[resolution.value].text);
        Assert.Equal(QualitySettings.GetQualityLevel(), Get<TMPro.TMP_Dropdown>("Quality Dropdown").value);
        Assert.Equal(1, Get<Slider>("Music Slider").value);

        Run("send Settings SetMusic 0.5", "send Settings SetSfx 0.25");
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("musicVol"));
        // The mixer takes decibels, 20·log10 of the slider value: 0.5 gives -6.02 and 0.25 gives
        // -12.04.
        Assert.Equal(-6.02f, Mixer("musicVol"), 2);
        Assert.Equal(-12.04f, Mixer("sfxVol"), 2);

        Run("send Settings ToggleVsync false", "send Settings ToggleFullscreen false", "send Settings SetQuality 1");
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.False(Screen.fullScreen);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        // Setting value raises the dropdown's change event, so this applies resolution 0.
        // Fullscreen must stay off as toggled above.
        resolution.value = 0;
        Assert.Equal(Screen.resolutions[0].width, Screen.currentResolution.width);
        Assert.False(Screen.fullScreen);

        GameManager.instance.saveData.goldCount = 9;
        Run("send Settings EraseSave");
        Assert.False(PlayerPrefs.HasKey("musicVol") || PlayerPrefs.HasKey("saveData"));
        Assert.Equal(0, GameManager.instance.saveData.goldCount);
        // Screen and quality settings outlive the scene, so they are put back for the tests that
        // follow.
        Screen.SetResolution(1920, 1080, true, 60);
        QualitySettings.vSyncCount = 1;
    }

    [Fact]
    public void ShopPlaysItsCutsceneOnceAndSellsUpgradesForGold()
    {
        Run("wait 0.5");
        // Gold is set before entering the shop so that Coin Text starts at 12.
        GameManager.instance.saveData.goldCount = 12;
        Run("send Menu GoToMenu 4", "wait 1.5");
        Assert.Equal(283, Find("Shop Door").transform.eulerAngles.y, 1);
        Run("wait 1.8");
        Assert.Contains("scene: Shop Scene", output.ToString());
        // With seenShop stored, the second visit below opens the shop canvas straight away, with
        // no cutscene.
        Assert.Equal(1, PlayerPrefs.GetInt("seenShop"));
        Assert.Null(Find("Shop Canvas"));
        for (int i = 0; i < 4; i++) Run("press Space");
        Run("wait 3");
        Assert.Equal("12", TextOf("Coin Text"));
        Assert.Equal("5", TextOf("Swing Speed Cost"));

        // Level 0 costs 5 and level 1 costs 10. That leaves 12 - 5 = 7, too little for the second
        // purchase, so gold stays at 7.
        Run("send Shop BuyUpgrade 0");
        Assert.Equal("7", TextOf("Coin Text"));
        Assert.Equal(1, Get<Slider>("Swing Speed Upgrade").value);
        Assert.Equal("10", TextOf("Swing Speed Cost"));
        Assert.Equal(1, JsonUtility.FromJson<SaveData>(PlayerPrefs.GetString("saveData")).upgradeLevels[0]);
        Run("send Shop BuyUpgrade 0");
        Assert.Equal(7, GameManager.instance.saveData.goldCount);

        // At level 5 no purchase goes through, even with 500 gold.
        GameManager.instance.saveData.goldCount = 500;
        GameManager.instance.saveData.upgradeLevels[1] = 5;
        Run("send Shop BuyUpgrade 1");
        Assert.Equal(500, GameManager.instance.saveData.goldCount);
        Assert.Equal(5, GameManager.instance.saveData.upgradeLevels[1]);

        Run("send Shop FinishShop", "wait 3");
        Assert.True(Find("Missions Menu").activeSelf);
        Run("send Menu GoToMenu 4", "wait 4");
        Assert.True(Find("Shop Canvas").activeSelf);
        Assert.Equal("-1", TextOf("Move Speed Cost"));
        // The HUD stays hidden after the shop. ShowHUD fades it in over roughly 0.15 to 0.35
        // seconds.
        Assert.Equal(0, UIAnimator.instance.hudGroup.alpha);
        Run("send Cutscene ShowHUD", "wait 0.15");
        Assert.InRange(UIAnimator.instance.hudGroup.alpha, 0.1f, 0.9f);
        Run("wait 0.2");
        Assert.Equal(1, UIAnimator.instance.hudGroup.alpha);
    }

    [Fact]
    public void SoundsPlayOnPooledSourcesThatGrowAndReturn()
    {
        Run("wait 0.5");
        var sm = SoundManager.instance;
        sm.PlaySound("roundWin", AudioGroup.Music, random: true);
        // A delayed sound must not play before its delay runs out. At 0.5 s only roundWin plays,
        // and coinDrop has started by 1.1 s.
        sm.PlaySound("coinDrop", delay: 1);
        Run("wait 0.5");
        var win = Sources().Single(s => s.isPlaying);
        Assert.StartsWith("roundWin", win.clip.name);
        Assert.Equal("Music", win.outputAudioMixerGroup.name);
        Run("wait 0.6");
        Assert.Contains(Sources(), s => s.isPlaying && s.clip.name == "coinDrop");

        Run("wait 3");
        // Eleven loops at once force the pool to grow to eleven sources.
        for (int i = 0; i < 11; i++) sm.PlaySound("gameWinLoop", AudioGroup.Music, loop: true);
        Run("wait 10");
        Assert.Equal(11, Sources().Length);
        Assert.Equal(11, Sources().Count(s => s.isPlaying));
        sm.StopSound("gameWinLoop");
        Run("wait 0.5");
        Assert.DoesNotContain(Sources(), s => s.isPlaying);
        for (int i = 0; i < 4; i++) sm.PlaySound("roundWin", random: true);
        Run("wait 0.1");
        Assert.Contains(Sources(), s => s.isPlaying && s.clip.name == "roundWin 2");
        sm.StopSound("roundWin");
        Run("wait 0.5");
        Assert.DoesNotContain(Sources(), s => s.isPlaying);
        // The delayed coinDrop holds its own source next to the eleven bounces, which makes
        // twelve.
        for (int i = 0; i < 11; i++) sm.PlaySound("bounce");
        sm.PlaySound("coinDrop", delay: 1);
        Run("wait 0.1");
        Assert.Equal(12, Sources().Length);
        Assert.DoesNotContain(Sources(), s => s.isPlaying && s.clip.name == "coinDrop");
        Run("wait 1");
        Assert.Contains(Sources(), s => s.isPlaying && s.clip.name == "coinDrop");
        Run("wait 0.5");
        for (int i = 0; i < 12; i++) sm.PlaySound("roundLose");
        Run("wait 0.1");
        Assert.Equal(12, Sources().Count(s => s.isPlaying));
        sm.PlaySound("coinDrop", delay: 1);
        sm.StopAllSounds();
        Run("wait 2");
        for (int i = 0; i < 14; i++) sm.PlaySound("roundLose");
        Run("wait 0.1");
        Assert.Equal(14, Sources().Count(s => s.isPlaying));

        Assert.Equal("bounce", sm.getSoundClip("bounce", false).name);
        Assert.Null(sm.getSoundClip("nothing", true));
        // The fade runs for about a second. The value is partway at 0.5 s and at -80 by 1.1 s.
        sm.FadeMasterVolume(-80);
        Run("wait 0.5");
        Assert.InRange(Mixer("masterVol"), -79, -1);
        Run("wait 0.6");
        Assert.Equal(-80, Mixer("masterVol"), 3);
    }

    [Fact]
    public void SceneChangesFadeTheScreenAndSoundAndTheInteriorTransitionHolds()
    {
        Run("wait 1.5");
        var group = SceneChange.instance.group;
        Assert.False(group.gameObject.activeSelf);
        SoundManager.instance.PlaySound("gameLoseLoop", loop: true);
        // The fade overlay comes up, sounds stop, and the scene loads near 0.55 s. By 1.75 s the
        // overlay is gone and master volume is back at 0 dB.
        SceneChange.instance.ChangeScene(2);
        Run("wait 0.25");
        Assert.True(group.gameObject.activeSelf);
        Assert.InRange(group.alpha, 0.1f, 0.9f);
        Run("wait 0.3");
        Assert.DoesNotContain(Sources(), s => s.isPlaying);
        Assert.Contains("scene: Level Scene", output.ToString());
        Run("wait 1.2");
        Assert.False(group.gameObject.activeSelf);
        Assert.Equal(0, Mixer("masterVol"), 3);

        // The screen stays fully covered from 0.6 s to 0.9 s, then clears by 1.5 s.
        SceneChange.instance.StartCoroutine(SceneChange.instance.InteriorTransition());
        Run("wait 0.6");
        Assert.Equal(1, group.alpha, 3);
        Run("wait 0.3");
        Assert.Equal(1, group.alpha, 3);
        Run("wait 0.6");
        Assert.False(group.gameObject.activeSelf);
    }
}
