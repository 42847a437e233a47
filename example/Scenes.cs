// The example's scenes: each builds in code the objects that its scene file holds, wired as the
// scripts' fields and comments say, with names a player can send to and show.
using System;
using System.Linq;
using Cinemachine;
using Coffee.UIExtensions;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Prefabs;

public static partial class Scenes
{
    /// <summary>
    /// Registration order sets the build indices, and Program.Start loads index 0, so "Menu Scene"
    /// has to stay first.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register("Menu Scene", MenuScene);
        SceneManager.Register("UI Scene", UIScene);
        SceneManager.Register("Level Scene", LevelScene);
        SceneManager.Register("Shop Scene", ShopScene);
        SceneManager.Register("Intro Cutscene", IntroCutscene);
        SceneManager.Register("Bedroom Cutscene", BedroomCutscene);
        SceneManager.Register("Ending Cutscene", EndingCutscene);
        SceneManager.Register("Test Scene", TestScene);
    }

    /// <summary>
    /// The "MainCamera" tag marks this camera as the scene's main camera.
    /// </summary>
    static Camera MainCamera(Vector3 position)
    {
        var cam = Add<Camera>("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = position;
        return cam;
    }

    /// <summary>
    /// The game, sound and scene-change managers are always loaded. The gameplay prefab loads only
    /// when player is true, otherwise its obj is null and load is false. The level uses (true,
    /// true), the cutscenes and shop (false, true), the menu (false, false) and the test scene
    /// (true, false).
    /// </summary>
    static ManagerLoader Loader(bool player, bool ui)
    {
        var loader = Add<ManagerLoader>("Loader");
        loader.gameManager = new Manager { obj = GameManagerPrefab, load = true };
        loader.audioManager = new Manager { obj = SoundManagerPrefab, load = true };
        loader.sceneManager = new Manager { obj = SceneChangePrefab, load = true };
        loader.gamePlay = new Manager { obj = player ? PlayerPrefab : null, load = player };
        loader.loadUI = ui;
        return loader;
    }

    /// <summary>
    /// The label is the button's first child, which the mission buttons rely on when they read
    /// GetChild(0).
    /// </summary>
    static RectTransform Button(string name, Transform parent, string label)
    {
        var b = UI(name, parent);
        b.gameObject.AddComponent<Button>();
        b.gameObject.AddComponent<ButtonBounce>();
        Text(name + " Label", b, label).gameObject.AddComponent<UIEffect>();
        return b;
    }

    static void MenuScene()
    {
        MainCamera(new Vector3(0, 1.5f, -6));
        Loader(false, false);
        var canvas = UI("Canvas", null);
        var menu = Add<MenuManager>("Menu");
        menu.menuHolders = new[] { "Start Menu", "Main Menu", "Settings Menu", "Missions Menu", "Shop Menu" }
            .Select(n => UI(n, canvas).gameObject).ToArray();
        // Six cameras spaced 2 apart on x, so the one at index 3, "Missions Cam", sits at x = 6.
        menu.vcams = new[] { "Start Cam", "Main Cam", "Settings Cam", "Missions Cam", "Shop Cam", "Small Missions Cam" }
            .Select((n, i) => { var c = Add<CinemachineVirtualCamera>(n); c.transform.position = new Vector3(i * 2, 1.5f, -6); return c.gameObject; }).ToArray();
        GameObject start = menu.menuHolders[0], main = menu.menuHolders[1], settings = menu.menuHolders[2], missions = menu.menuHolders[3];

        menu.startGroup = start.AddComponent<CanvasGroup>();
        Text("Press Start", start.transform, "Press Start");

        menu.mainMenuGroup = main.AddComponent<CanvasGroup>();
        menu.menuBG = UI("Main Panel", main.transform);
        menu.startMenuButtons = UI("Buttons", menu.menuBG);
        foreach (var (name, label) in new[] { ("Play", "PLAY"), ("Options", "SETTINGS"), ("Visit Shop", "SHOP"), ("Quit", "QUIT") })
            Button(name, menu.startMenuButtons, label).anchoredPosition = new Vector2(404.9f, -100 * menu.startMenuButtons.childCount);
        menu.buttonHighlight = UI("Highlight", menu.menuBG);
        menu.shopDoor = Obj("Shop Door").transform;

        menu.settingsGroup = settings.AddComponent<CanvasGroup>();
        var manager = Add<SettingsManager>("Settings");
        manager.musicSlider = Add<Slider>("Music Slider", settings.transform);
        manager.sfxSlider = Add<Slider>("Sfx Slider", settings.transform);
        // A minimum of 0.0001 keeps both sliders above zero.
        manager.musicSlider.minValue = manager.sfxSlider.minValue = 0.0001f;
        manager.resolutionDropdown = Add<TMP_Dropdown>("Resolution Dropdown", settings.transform);
        // The dropdowns pass the newly chosen index to these handlers.
        manager.resolutionDropdown.onValueChanged.AddListener(manager.SetResolution);
        manager.qualityDropdown = Add<TMP_Dropdown>("Quality Dropdown", settings.transform);
        manager.qualityDropdown.onValueChanged.AddListener(manager.SetQuality);
        manager.fullscreenToggle = Add<Toggle>("Fullscreen Toggle", settings.transform);
        manager.vsyncToggle = Add<Toggle>("Vsync Toggle", settings.transform);

        menu.missionMenuBG = UI("Mission Panel", missions.transform);
        menu.dayText = Text("Day Text", missions.transform);
        // "Mission 1" to "Mission 3". Each label is child 0 and its "Background" image is added
        // after it as child 1.
        menu.missionButtons = Enumerable.Range(1, 3).Select(i =>
        {
            var button = Button("Mission " + i, missions.transform, "").gameObject.AddComponent<MissionButton>();
            button.nameText = button.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
            button.bgImage = Add<Image>("Background", button.transform);
            return button;
        }).ToArray();
        menu.sleepButton = Button("Sleep", missions.transform, "SLEEP");
        menu.bounceInButtons = new[] { Button("Back", missions.transform, "BACK"), Button("Go Shop", missions.transform, "SHOP") };

        menu.cutDude = Obj("Cut Dude");
        menu.cutDudeSmall = Obj("Cut Dude Small");
        // The small figure starts hidden and the full-size one is shown.
        menu.cutDudeSmall.SetActive(false);
        Add<RawImage>("Menu BG", canvas).gameObject.AddComponent<UVScroll>().speed = new Vector2(0.02f, 0.01f);
    }
}
