/*
 * Freezes the parent PlayableDirector's timeline each time this object is enabled, by setting its
 * root playable speed to 0.
 */
using UnityEngine;
using UnityEngine.Playables;

public class CutsceneTimer : MonoBehaviour {
    public static CutsceneTimer instance;
    PlayableDirector director;

    void Awake() {
        instance = this;
        director = GetComponentInParent<PlayableDirector>();
    }

    void OnEnable() {
        director.playableGraph.GetRootPlayable(0).SetSpeed(0);
    }
}
