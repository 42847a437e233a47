// The example's cutscenes: a timeline of a set length whose markers do what the timeline asset's
// signals do (start a dialogue, pause, freeze), and at its end what the scene wires to
// CutsceneManager's event.
using UnityEngine;
using UnityEngine.Playables;
using static Prefabs;

public static partial class Scenes
{
    /// <summary>
    /// Shared setup for the three cutscene scenes. It makes a camera and a loader that brings in
    /// the UI scene but not the gameplay prefab. It then makes a CutsceneManager whose director is
    /// a child object lasting the given number of seconds.
    /// </summary>
    static CutsceneManager Timeline(double duration)
    {
        MainCamera(new Vector3(0, 1.5f, -4));
        Loader(false, true);
        var cm = CutsceneObject(true);
        cm.startRound = false;
        cm.activeDirector = Add<PlayableDirector>("Timeline", cm.transform);
        cm.activeDirector.duration = duration;
        return cm;
    }

    static void IntroCutscene()
    {
        var cm = Timeline(4);
        var lines = new[]
        {
            new Dialogue { name = "Dad", text = "Son, this old sword has been in our family for generations." },
            new Dialogue { name = "Kid", text = "It's tiny! What can it even cut?" },
            new Dialogue { name = "Dad", text = "Cut things and it grows. Go and try it in the backyard." },
        };
        // At second 1 of the 4, the marker starts the three lines and pauses the timeline. The end
        // event below therefore waits until the timeline is resumed and runs out.
        cm.activeDirector.markers.Add((1, () => { cm.StartDialogue(lines); cm.PauseTimeline(); }));
        cm.yourCustomEvent.AddListener(cm.StartGame);
    }

    static void BedroomCutscene()
    {
        var cm = Timeline(3);
        // The timer sits under the director and stays inactive until the marker at half a second.
        // That marker turns it on together with the dialogue, without pausing, so the 3-second
        // timeline keeps running.
        var timer = Obj("Cutscene Timer", cm.activeDirector.transform);
        timer.AddComponent<CutsceneTimer>();
        timer.SetActive(false);
        var lines = new[]
        {
            new Dialogue { name = "Kid", text = "What a day. I have $coins coins saved up." },
            new Dialogue { name = "", text = "The next morning..." },
        };
        cm.activeDirector.markers.Add((0.5, () => { timer.SetActive(true); cm.StartDialogue(lines); }));
        cm.yourCustomEvent.AddListener(cm.BackToMenu);
    }

    static void EndingCutscene()
    {
        var cm = Timeline(5);
        // There are no markers here, so after the 5 seconds only the event runs, changing to "Menu
        // Scene".
        cm.yourCustomEvent.AddListener(() => cm.ChangeScene("Menu Scene"));
    }
}
