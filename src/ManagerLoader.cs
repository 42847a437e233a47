/*
 * Bootstraps a scene by instantiating each manager prefab that is marked to load and has no live
 * instance. It can also load the UI scene additively, polling every 0.1 s until that finishes, and
 * then fades the scene-change overlay out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class Manager {
    public GameObject obj;
    public bool load;
}

public class ManagerLoader : MonoBehaviour {
    public Manager gameManager, audioManager, sceneManager, gamePlay;
    public bool loadUI;

    IEnumerator Start() {
        //GameManager
        if (!GameManager.instance && gameManager.load) {
            Instantiate(gameManager.obj);
        }


        //SoundManager
        if (!SoundManager.instance && audioManager.load) {
            Instantiate(audioManager.obj);
        }


        //SceneManager
        if (!SceneChange.instance && sceneManager.load) {
            Instantiate(sceneManager.obj);
        }


        //GamePlay
        if (!PlayerController.instance && gamePlay.load) {
            Instantiate(gamePlay.obj);
        }


        //UI Manager
        if (!UIManager.instance && loadUI) {
            AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("UI Scene", LoadSceneMode.Additive);
            while (!asyncLoad.isDone) {
                yield return new WaitForSeconds(0.1f);
            }
        }
        // FadeOut runs in every case, so a SceneChange must exist by now, either already live or
        // just created above.
        SceneChange.instance.FadeOut();
    }
}
