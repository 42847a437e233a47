/*
 * Drives the front-end menus. When DoneLoading fires, it hides every menu holder and virtual
 * camera, then opens the start menu chosen by SceneChange. Each switch runs through the GoToMenu
 * coroutine: it swaps the active camera at once, plays the old menu's out-tween, waits one second,
 * enables the new holder and plays its in-tween, then records the menu in currentMenu.
 * MenuTransition sends a Menu value to the matching Show method, which sets a starting pose and
 * tweens it with DOTween. The public handlers read GameManager save data to choose a scene, a
 * level or the mission menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using Coffee.UIExtensions;
using DG.Tweening;
using Cinemachine;

public class MenuManager : MonoBehaviour
{

    [Header("Info")]
    public Menu currentMenu;
    /// <summary>
    /// Indexed by the Menu enum value: Start 0, Main 1, Settings 2, Missions 3, Shop 4.
    /// </summary>
    public GameObject[] menuHolders;
    /// <summary>
    /// Indexed like menuHolders, with index 5 used for the mission view once the menu is shrunk;
    /// InitMenu indexes it for every holder, so it needs at least as many entries as menuHolders.
    /// </summary>
    public GameObject[] vcams;

    [Header("Start Menu UI")]
    public CanvasGroup startGroup;
    public RectTransform startMenuButtons;

    [Header("Settings UI")]
    public CanvasGroup settingsGroup;

    [Header("Main Menu UI")]
    public CanvasGroup mainMenuGroup;
    public RectTransform menuBG;
    public RectTransform buttonHighlight;
    public Transform shopDoor;

    [Header("Mission Menu")]
    public RectTransform sleepButton;
    public RectTransform[] bounceInButtons;
    public RectTransform missionMenuBG;
    public MissionButton[] missionButtons;
    public TextMeshProUGUI dayText;

    [Header("Shrink")]
    public bool isShrinkMenu = false;
    public GameObject cutDude;
    public GameObject cutDudeSmall;

    public enum Menu { Start, Main, Settings, Missions, Shop }

    private void OnEnable()
    {
        // Setup waits for the DoneLoading event, which SceneChange.FadeOut raises.
        EventManager.StartListening("DoneLoading", InitMenu);
    }

    private void OnDisable()
    {
        EventManager.StopListening("DoneLoading", InitMenu);
    }

    // INIT THE MENU
    void InitMenu()
    {
        // Shrink Menu After Day 2
        if (GameManager.instance.saveData.currentDay == 3) {
            // Only a day value of exactly 3 swaps in the small model; on any other day
            // isShrinkMenu keeps whatever value it already has.
            ShrinkMenu();
        }

        // Turn off previous menu 
        currentMenu = SceneChange.instance.startMenu;
        // currentMenu already equals the menu about to open, so the GoToMenu call below skips the
        // out-transition and only plays the in-transition after its one-second wait.
        for (int i = 0; i < menuHolders.Length; i++) {
            menuHolders[i].SetActive(false);
            vcams[i].SetActive(false);
        }

        // Start off in the start menu
        StartCoroutine(GoToMenu(currentMenu));
    }

    void ShrinkMenu()
    {
        // Shrink Dude
        cutDude.SetActive(false);
        cutDudeSmall.SetActive(true);
        isShrinkMenu = true;
    }

    // Change the menu with an animation transition
    public void GoToMenu(int num)
    {
        // UI buttons pass the enum position as an int; for example, 3 opens Missions.
        StartCoroutine(GoToMenu((Menu)num));
    }
    IEnumerator GoToMenu(Menu goMenu)
    {

        // Get int versions of the menus 
        var menuNum = (int)goMenu;

        // Switch cam to  the new menu
        var camNum = (isShrinkMenu && goMenu == Menu.Missions) ? 5 : (int)goMenu;
        // Cameras switch at once, before the one-second wait, so the camera blend plays while the
        // old menu tweens out. For example, a shrunk menu going to Missions enables only vcams[5].
        for (int i = 0; i < vcams.Length; i++) {
            vcams[i].SetActive(i == camNum);
        }

        // Start transition out for old one
        if (goMenu != currentMenu) {
            // Start and Settings turn off their own holder when their fade-out ends.
            MenuTransition(currentMenu, false);

        }

        // Wait a bit
        yield return new WaitForSeconds(1f);

        // Turn on the game object for the new one
        for (int i = 0; i < menuHolders.Length; i++) {
            // Only the target holder is enabled here; this loop does not turn off the holders of
            // other menus.
            if (i == menuNum) {
                menuHolders[i].SetActive(true);
            }
        }

        // Start transition in for new one 
        MenuTransition(goMenu, true);

        // Update cur menu
        currentMenu = goMenu;
    }

    // Transition In/Out for a menu
    void MenuTransition(Menu menu, bool show)
    {
        // Reference to menu versions of the enum
        switch (menu) {

            case Menu.Start:
                ShowStartMenu(show);
                break;

            case Menu.Main:
                ShowMainMenu(show);
                break;

            case Menu.Settings:
                ShowSettings(show);
                break;

            case Menu.Missions:
                ShowMissionMenu(show);
                break;
            // Shop ignores show: the call opens the door, plays its sound and starts a scene
            // change after one second.
            case Menu.Shop:
                ShowShop();
                break;
        }
    }
    // Start Game Button
    public void StartGame()
    {
        // If first playthrough go to intro cutscene
        if (GameManager.instance.saveData.currentDay == -1) {
            // A day of -1 moves to 0, so the next press leads to the day-0 missions.
            SceneChange.instance.ChangeScene("Intro Cutscene");
            GameManager.instance.saveData.currentDay++;

        }
        // Or to first mission, unless all of day 0 is done
        else if (GameManager.instance.saveData.currentDay == 0 && System.Array.IndexOf(GameManager.instance.saveData.missionComplete, false) >= 0) {

            // Go to the level
            for (int i = 0; i < GameManager.instance.saveData.missionComplete.Length; i++) {

                // find first uncompleted round of day
                if (!GameManager.instance.saveData.missionComplete[i]) {

                    // For example, missionComplete [true, false, false] sends the player to level
                    // 1, the first unfinished mission.
                    GameManager.instance.GoToLevel(i);
                    break;
                }
            }
        }
        // Or to mission menu
        else {
            // Reached on any other day, or on day 0 once no mission is left unfinished.
            StartCoroutine(GoToMenu(Menu.Missions));
        }
    }

    // Start Menu 
    public void ShowStartMenu(bool show)
    {
        // Alpha is first set to the opposite end so that each fade starts from a known value;
        // showing goes from 0 to 1 over 0.3 s.
        startGroup.alpha = show ? 0 : 1;
        startGroup.DOFade(show ? 1 : 0, 0.3f).OnComplete(() => {
            if (!show)
                menuHolders[(int)Menu.Start].SetActive(false);
        });

    }

    // Main Menu
    public void ShowMainMenu(bool show)
    {
        // The background slides in from x = -860 to 0 and out the other way; its y position is
        // kept.
        menuBG.anchoredPosition = new Vector2(show ? -860 : 0, menuBG.anchoredPosition.y);
        menuBG.DOAnchorPosX(show ? 0 : -860, 0.3f).SetEase(Ease.InOutQuad);

        for (int i = 0; i < startMenuButtons.childCount; i++) {

            RectTransform rect = startMenuButtons.GetChild(i) as RectTransform;
            rect.anchoredPosition = new Vector2(show ? -300 : 404.9f, rect.anchoredPosition.y);
            // Buttons stagger by 0.1 s each, plus 0.2 s when showing so they follow the
            // background; for example, child 2 starts at 0.4 s going in and at 0.2 s going out.
            rect.DOAnchorPosX(show ? 404.9f : -300, 0.3f).SetDelay(i * 0.1f + (show ? .2f : 0)).SetEase(Ease.InOutQuad);
        }
    }

    // Settings
    public void ShowSettings(bool show)
    {

        // Same fade as the start menu; the settings holder turns off only after a fade-out.
        settingsGroup.alpha = show ? 0 : 1;
        settingsGroup.DOFade(show ? 1 : 0, 0.3f).OnComplete(() => {
            if (!show)
                menuHolders[(int)Menu.Settings].SetActive(false);
        });

    }

    // Shop Entry
    public void ShowShop()
    {
        // The door swings to -77° about the y axis over 0.3 s, while the scene change waits 1 s
        // before its fade begins.
        shopDoor.DORotate(Vector3.up * -77, 0.3f);
        SoundManager.instance.PlaySound("doorOpen");
        SceneChange.instance.ChangeScene("Shop Scene", 1f);
    }

    // Mission Menu
    public void ShowMissionMenu(bool show)
    {
        // Make sure its at least day 0
        if (GameManager.instance.saveData.currentDay < 0)
            GameManager.instance.saveData.currentDay = 0;


        // Show sleep button when all missions complete
        var noMissions = true;
        // noMissions stays true only when every entry is true, which includes an empty array; only
        // then is the sleep button shown and tweened.
        foreach (bool b in GameManager.instance.saveData.missionComplete)
            if (!b) noMissions = false;

        sleepButton.gameObject.SetActive(noMissions);


        // Set up mission buttons
        SetUpMissionButtons();



        // Transition bg 
        missionMenuBG.anchoredPosition = new Vector2(show ? -860 : 0, missionMenuBG.anchoredPosition.y);
        missionMenuBG.DOAnchorPosX(show ? 0 : -860, 0.3f).SetEase(Ease.InOutQuad);

        // Scale buttons
        // Sleep button
        if (noMissions) {
            sleepButton.localScale = show ? Vector3.zero : Vector3.one;
            // The sleep button pops in after 0.3 s with an overshoot ease.
            sleepButton.DOScale(show ? Vector3.one : Vector3.zero, 0.3f).SetDelay(show ? .3f : 0).SetEase(show ? Ease.OutBack : Ease.InBack);
        }

        // bounce in buttons
        foreach (var button in bounceInButtons) {
            button.localScale = show ? Vector3.zero : Vector3.one;
            button.DOScale(show ? Vector3.one : Vector3.zero, 0.3f).SetDelay(show ? .3f : 0).SetEase(show ? Ease.OutBack : Ease.InBack);
        }

        // Mission buttons
        for (int i = 0; i < missionButtons.Length; i++) {

            RectTransform rect = missionButtons[i].transform as RectTransform;
            rect.localScale = show ? Vector3.zero : Vector3.one;
            // Mission buttons start after the bounce-in buttons: button i begins at 0.4 + 0.1·i s
            // when showing, so button 2 begins at 0.6 s.
            rect.DOScale(show ? Vector3.one : Vector3.zero, 0.3f).SetDelay(i * .1f + (show ? .4f : 0)).SetEase(show ? Ease.OutBack : Ease.InBack);
        }

    }

    /// <summary>
    /// Fills the one-based day label (day 0 reads DAY 1) and gives each mission of the current day
    /// to a button. currentDay must be a valid index into GameManager.days, which is why
    /// ShowMissionMenu first clamps negative days to 0.
    /// </summary>
    private void SetUpMissionButtons()
    {
        // Set day text here
        dayText.text = "DAY " + (GameManager.instance.saveData.currentDay + 1);
        for (int i = 0; i < missionButtons.Length; i++) {

            if (i < GameManager.instance.days[GameManager.instance.saveData.currentDay].missions.Length) {

                // Get round
                var round = GameManager.instance.days[GameManager.instance.saveData.currentDay].missions[i];

                // Set
                missionButtons[i].Init(round);

            }
            // Turn off unused mission buttons
            else {
                // Buttons past the day's mission count are hidden; buttons within range are only
                // handed their round through Init here.
                missionButtons[i].gameObject.SetActive(false);
            }
        }
    }


    // Sleep to progress day
    public void Sleep()
    {
        // GameManager handles advancing the day; the sleep button that calls this only appears
        // when every mission is complete.
        GameManager.instance.ProgressDay();
    }

    // Highlight moving
    public void HighlightButton(int num)
    {
        // Every button's first child gets effect factor 1, then the chosen one gets 0, so exactly
        // one button stands apart; num must be a valid child index.
        for (int i = 0; i < startMenuButtons.childCount; i++) {
            startMenuButtons.GetChild(i).GetChild(0).GetComponent<UIEffect>().effectFactor = 1;
        }

        startMenuButtons.GetChild(num).GetChild(0).GetComponent<UIEffect>().effectFactor = 0;
        // The highlight moves in world space to the chosen button's y over 0.2 s.
        buttonHighlight.DOMoveY(startMenuButtons.GetChild(num).position.y, 0.2f).SetEase(Ease.InOutQuint);
    }

    public void StartMission(int missionNum)
    {
        // The index goes straight to GameManager.GoToLevel, as in StartGame.
        GameManager.instance.GoToLevel(missionNum);
    }

    // Quit
    public void QuitGame()
    {
        Application.Quit();
    }
}
