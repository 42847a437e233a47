/*
 * Fills the settings panel from the live screen, quality and audio state when DoneLoading fires,
 * and applies each control change straight to Screen, QualitySettings or SoundManager. Dropdown
 * indices map one-to-one onto Screen.resolutions and QualitySettings.names, so the handlers use
 * the chosen index directly. The fullscreen field remembers the toggle, so a resolution change
 * keeps the current mode.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using TMPro;

public class SettingsManager : MonoBehaviour
{
    [Header("Settings")]
    public Slider musicSlider;
    public Slider sfxSlider;
    public TMP_Dropdown resolutionDropdown;
    public TMP_Dropdown qualityDropdown;
    public Toggle fullscreenToggle;
    public Toggle vsyncToggle;
    private bool fullscreen;

    private void OnEnable()
    {
        EventManager.StartListening("DoneLoading", InitSettingsPanel);
    }

    private void OnDisable()
    {
        EventManager.StopListening("DoneLoading", InitSettingsPanel);
    }

    private void InitSettingsPanel()
    {
        // Toggles
        fullscreenToggle.isOn = Screen.fullScreen;
        fullscreen = Screen.fullScreen;
        // Any vSyncCount above 0 shows as on, while switching it on writes 1.
        vsyncToggle.isOn = (QualitySettings.vSyncCount == 0) ? false : true;

        // Music and SFX
        musicSlider.value = SoundManager.instance.musicVol;
        sfxSlider.value = SoundManager.instance.sfxVol;

        // Dropdowns
        InitResolutions();
        InitQuality();
    }

    // Resolution
    void InitResolutions()
    {
        resolutionDropdown.ClearOptions();
        Resolution[] resolutions = Screen.resolutions;

        var currentNum = 0;
        List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();
        for (int i = 0; i < resolutions.Length; i++) {

            options.Add(new TMP_Dropdown.OptionData(resolutions[i].ToString()));

            // Resolutions are matched by their text form; with no match the dropdown stays at
            // index 0, and with several matches the last one wins.
            if (resolutions[i].ToString() == Screen.currentResolution.ToString()) {
                currentNum = i;
            }
        }

        resolutionDropdown.AddOptions(options);
        resolutionDropdown.value = currentNum;
        resolutionDropdown.RefreshShownValue();
    }

    // Quality 
    void InitQuality()
    {
        qualityDropdown.ClearOptions();
        string[] qualities = QualitySettings.names;


        var currentNum = 0;
        List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();
        for (int i = 0; i < qualities.Length; i++) {

            options.Add(new TMP_Dropdown.OptionData(qualities[i]));

            // The live quality level selects its own index, since the names array is in level
            // order.
            if (i == QualitySettings.GetQualityLevel()) {
                currentNum = i;
            }
        }

        qualityDropdown.AddOptions(options);
        qualityDropdown.value = currentNum;
        qualityDropdown.RefreshShownValue();
    }


    // Settings
    public void ToggleVsync(bool vsync)
    {
        QualitySettings.vSyncCount = vsync ? 1 : 0;
    }

    public void ToggleFullscreen(bool full)
    {
        fullscreen = full;
        Screen.fullScreen = full;
    }

    public void SetResolution(int num)
    {
        var res = Screen.resolutions[num];
        // Uses the same array as InitResolutions, so num is the dropdown index; fullscreen comes
        // from the last toggle or from panel setup.
        Screen.SetResolution(res.width, res.height, fullscreen, res.refreshRate);
    }

    public void SetQuality(int num)
    {
        QualitySettings.SetQualityLevel(num);
    }

    public void SetMusic(float num)
    {
        // Save
        SoundManager.instance.musicVol = num;

        // SoundManager turns the linear value into decibels as log10(v)·20, so 0.5 gives about -6
        // dB, and stores it in PlayerPrefs under the same key.
        SoundManager.instance.ControlVolume("musicVol", num);
    }

    public void SetSfx(float num)
    {
        // Save
        SoundManager.instance.sfxVol = num;

        SoundManager.instance.ControlVolume("sfxVol", num);
    }

    public void EraseSave()
    {
        // Save data is reset in memory, and every PlayerPrefs key is deleted, including the stored
        // volume levels.
        GameManager.instance.saveData = new SaveData();

        // Erase all player prefs
        PlayerPrefs.DeleteAll();
    }

}
