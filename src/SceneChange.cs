/*
 * Runs scene loads behind a fade overlay and keeps one instance alive across loads.
 * SceneTransition fades out the mixer, stops sounds and fades the overlay in, then loads the new
 * scene by name or by build index. The overlay stays up until FadeOut hides it and raises
 * DoneLoading, which the menu, round and settings managers wait for. InteriorTransition plays the
 * same fade in and out without loading anything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Coffee.UIExtensions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneChange : MonoBehaviour
{


    /// <summary>
    /// Read by MenuManager.InitMenu to choose which menu opens after a load.
    /// </summary>
    public MenuManager.Menu startMenu;

    // Singleton
    public static SceneChange instance;

    public CanvasGroup group;
    public UITransitionEffect transitionEffect;


    private void Awake()
    {
        // The first instance survives loads, and copies that arrive with later scenes destroy
        // themselves, so the first instance's startMenu and overlay references stay in use.
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else {
            Destroy(gameObject);
        }
    }

    // Change Scene with Material Transition
    public void ChangeScene(int sceneNum)
    {
        StartCoroutine(SceneTransition(sceneNum));
    }
    public void ChangeScene(string sceneName, float t = 0f)
    {
        // The index 0 has no effect here, because a non-empty name takes precedence in
        // SceneTransition.
        StartCoroutine(SceneTransition(0, sceneName, t));
    }
    IEnumerator SceneTransition(int sceneNum = 0, string sceneName = "", float t = 0)
    {
        // Transition Anim
        yield return new WaitForSeconds(t);
        group.gameObject.SetActive(true);
        group.alpha = 0;
        transitionEffect.Show();

        Sequence fade = DOTween.Sequence();

        // -80 matches the lowest value of the mixer volume ranges, so the master volume fades down
        // over 1 s.
        SoundManager.instance.FadeMasterVolume(-80);
        SoundManager.instance.StopAllSounds();

        // Wait till next scene loads
        fade.Append(group.DOFade(1, transitionEffect.duration));
        yield return fade.WaitForCompletion();

        AsyncOperation asyncLoad;
        // A null or empty name falls back to the build index.
        if (string.IsNullOrEmpty(sceneName)) {
            asyncLoad = SceneManager.LoadSceneAsync(sceneNum, LoadSceneMode.Single);
        } else {
            asyncLoad = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        while (!asyncLoad.isDone) {
            yield return new WaitForSeconds(.1f);
        }
    }

    // Fade Out
    public void FadeOut()
    {

        if (SoundManager.instance) {
            SoundManager.instance.FadeMasterVolume(0);
        }
        transitionEffect.Hide();
        group.alpha = 1;

        EventManager.TriggerEvent("DoneLoading");
        // DoneLoading fires as the fade-out begins, so listeners set up while the overlay is still
        // clearing.
        group.DOFade(0, transitionEffect.duration).OnComplete(() => group.gameObject.SetActive(false));
    }

    // Interior Transition
    public IEnumerator InteriorTransition()
    {
        group.gameObject.SetActive(true);
        group.alpha = 0;
        transitionEffect.Show();

        Sequence fade = DOTween.Sequence();

        // Wait till next scene loads
        fade.Append(group.DOFade(1, transitionEffect.duration));

        SoundManager.instance.FadeMasterVolume(-80);

        yield return fade.WaitForCompletion();

        yield return new WaitForSeconds(.4f);

        transitionEffect.Hide();
        SoundManager.instance.FadeMasterVolume(0);

        group.DOFade(0, transitionEffect.duration).OnComplete(() => group.gameObject.SetActive(false));
    }
}
