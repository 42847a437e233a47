// The example's prefab assets and the helpers the scene builders use: what the prefab and asset
// files of the project hold, with only what the scripts look up.
using System;
using System.Linq;
using Cinemachine;
using Coffee.UIExtensions;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;

public static class Prefabs
{
    /// <summary>
    /// Each field caches one prefab. Its property fills it on first access through the ?? pattern,
    /// and later lookups return that same object.
    /// </summary>
    static GameObject gameManager, soundManager, sceneChange, player, coin;

    /// <summary>
    /// The parent is set with worldPositionStays false, so the new object keeps its default local
    /// position, rotation and scale relative to the parent.
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null, params Type[] types)
    {
        var go = new GameObject(name, types);
        if (parent) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Makes a new named object and returns the single component added to it, not the GameObject.
    /// </summary>
    public static T Add<T>(string name, Transform parent = null) where T : Component => Obj(name, parent).AddComponent<T>();

    /// <summary>
    /// RectTransform is passed as a creation type, so the object's transform is a RectTransform and
    /// the cast holds.
    /// </summary>
    public static RectTransform UI(string name, Transform parent) => (RectTransform)Obj(name, parent, typeof(RectTransform)).transform;

    public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        var t = UI(name, parent).gameObject.AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// The position is applied after parenting and is a world position, while the size becomes
    /// local scale. Each box gets its own new material named after it, so no two boxes share one.
    /// </summary>
    public static GameObject Box(string name, Vector3 position, Vector3 size, Transform parent = null)
    {
        var go = GameObject.CreatePrimitive(PrimitiveType.Cube);
        go.name = name;
        if (parent) go.transform.SetParent(parent, false);
        go.transform.position = position;
        go.transform.localScale = size;
        go.GetComponent<Renderer>().sharedMaterials = new[] { new Material { name = name + " Material" } };
        return go;
    }

    /// <summary>
    /// Maps the arguments onto a round asset: time becomes totalTime, start and max become the
    /// height limits, cuts becomes cutNum, objective becomes cutNumObjective, and tagged becomes
    /// objectiveTag. Every round built here uses "Level Scene", the same start position, a CutNum
    /// objective and a straight curve from (0,0) to (1,1).
    /// </summary>
    static RoundObjectClass Round(string name, int time, float start, float max, int cuts, int objective, bool tagged, string info)
    {
        var r = ScriptableObject.CreateInstance<RoundObjectClass>();
        r.name = name;
        r.roundInfo = new RoundInfo
        {
            roundName = name, sceneName = "Level Scene", startPos = new Vector3(0, 0.5f, 0), totalTime = time,
            startHeight = start, maxHeight = max, cutNum = cuts,
            levelCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)),
        };
        r.objectiveInfo = new ObjectiveInfo { objectiveType = ObjectiveType.CutNum, cutNumObjective = objective, objectiveTag = tagged, info = info, objectiveSprite = new Sprite { name = "Objective Icon" } };
        // The end texts hold $ placeholders. "\\n" in a regular C# string is a backslash followed
        // by n, not a newline character.
        r.goodEndInfo = new EndInfo { title = "Well Cut!", info = "You cut $cuts of $objective things.\\nYour sword grew to $growth m." };
        r.badEndInfo = new EndInfo { title = "Out of Time", info = "Only $cuts of $objective cut. Try again!" };
        return r;
    }

    /// <summary>
    /// Keeps the rounds in the given order as missions, each paired with a background sprite named
    /// after its round.
    /// </summary>
    static Day Day(params RoundObjectClass[] rounds) =>
        new Day { missions = rounds.Select((r, i) => new Level { round = r, bg = new Sprite { name = r.name + " Background" } }).ToArray() };

    /// <summary>Days of missions with their round assets, and the upgrade tables (level rows, upgrade columns:
    /// swing speed, move speed, growth, coin chance in percent, coins).</summary>
    public static GameObject GameManagerPrefab => gameManager ?? (gameManager = Engine.Prefab(() =>
    {
        var gm = Add<GameManager>("GameManager");
        const string cuts = "Cut $cuts / $objective things";
        // Five days with 3, 3, 3, 3 and 1 missions. Round time rises from 60 to 180 seconds and
        // max height from 2 to 10. "Rainy Day" is the only tagged round and the only one with its
        // own objective text.
        gm.days = new[]
        {
            Day(Round("Backyard", 60, 1, 2, 6, 3, false, cuts), Round("Garden", 60, 1, 2.5f, 8, 3, false, cuts), Round("Street", 90, 1, 3, 10, 4, false, cuts)),
            Day(Round("Park", 90, 1, 3, 10, 4, false, cuts), Round("Rainy Day", 90, 1, 3, 10, 3, true, "Cut $cuts / $objective rain drops"), Round("Market", 120, 1.5f, 4, 12, 4, false, cuts)),
            Day(Round("Docks", 120, 1.5f, 4, 12, 4, false, cuts), Round("Water World", 120, 1.5f, 4, 12, 4, false, cuts), Round("Harbour", 120, 2, 5, 14, 4, false, cuts)),
            Day(Round("Downtown", 150, 2, 6, 16, 4, false, cuts), Round("Rooftops", 150, 2, 6, 16, 4, false, cuts), Round("Skyline", 150, 2.5f, 8, 18, 4, false, cuts)),
            Day(Round("The Big One", 180, 3, 10, 20, 4, false, cuts)),
        };
        // Six rows by five columns in the summary's order. For example, row 2 gives swing speed
        // 0.8, move speed 5, growth 1.2, coin chance 50 percent and 2 coins.
        gm.upgradeValue = new float[6, 5]
        {
            { 1f, 4f, 1f, 30, 0 }, { 0.9f, 4.5f, 1.1f, 40, 1 }, { 0.8f, 5f, 1.2f, 50, 2 },
            { 0.7f, 5.5f, 1.3f, 60, 3 }, { 0.6f, 6f, 1.4f, 70, 4 }, { 0.5f, 7f, 1.5f, 80, 5 },
        };
        // Costs are the same in every column. Row 0 is free, then 5, 10, 20, 40 and 80, doubling
        // each row, so row 3 of any upgrade costs 20.
        gm.upgradeCost = new int[6, 5]
        {
            { 0, 0, 0, 0, 0 }, { 5, 5, 5, 5, 5 }, { 10, 10, 10, 10, 10 },
            { 20, 20, 20, 20, 20 }, { 40, 40, 40, 40, 40 }, { 80, 80, 80, 80, 80 },
        };
        // One min-max pair in each of six rows, the same row count as the tables above. For
        // example, row 4 spans 4 to 8.
        gm.coinRange = new int[6, 2] { { 1, 3 }, { 2, 4 }, { 2, 5 }, { 3, 6 }, { 4, 8 }, { 5, 10 } };
        return gm.gameObject;
    }));

    /// <summary>A clip for every sound the scripts play, some with variants, the mixer and its three groups.</summary>
    public static GameObject SoundManagerPrefab => soundManager ?? (soundManager = Engine.Prefab(() =>
    {
        var sm = Add<SoundManager>("SoundManager");
        (string name, float length, int variants)[] sounds =
        {
            ("uiClick", 0.1f, 1), ("doorOpen", 0.8f, 1), ("coinCollect", 0.3f, 1), ("coinDrop", 0.5f, 1),
            ("roundEndWhistle", 1f, 1), ("roundWin", 2f, 2), ("roundLose", 2f, 2), ("gameWinLoop", 8f, 1),
            ("gameLoseLoop", 8f, 1), ("swordWoosh", 0.4f, 1), ("swordSlice", 0.5f, 3), ("bounce", 0.3f, 1),
        };
        // A sound with one variant keeps its bare name. Variants are numbered from 1, so
        // swordSlice gives "swordSlice 1", "swordSlice 2" and "swordSlice 3".
        sm.audioClips = sounds.Select(s => new SoundManager.SoundClip
        {
            name = s.name,
            clips = Enumerable.Range(1, s.variants).Select(i => AudioClip.Create(s.name + (s.variants > 1 ? " " + i : ""), s.length)).ToArray(),
        }).ToArray();
        sm.mixer = new AudioMixer { name = "Main Mixer" };
        // The groups are made in the order Master, Music, Effects, so their indices in
        // outputGroups follow that order.
        sm.outputGroups = new[] { "Master", "Music", "Effects" }.Select(n => new AudioMixerGroup { name = n }).ToArray();
        return sm.gameObject;
    }));

    /// <summary>The transition object: a fade group with its transition effect.</summary>
    public static GameObject SceneChangePrefab => sceneChange ?? (sceneChange = Engine.Prefab(() =>
    {
        var sc = Add<SceneChange>("SceneChange");
        var fade = UI("Fade", sc.transform);
        // The group and the transition effect sit on the same "Fade" object under the transition
        // object.
        sc.group = fade.gameObject.AddComponent<CanvasGroup>();
        sc.transitionEffect = fade.gameObject.AddComponent<UITransitionEffect>();
        sc.transitionEffect.duration = 0.5f;
        return sc.gameObject;
    }));

    /// <summary>
    /// The position is set in world space, and both Follow and LookAt point at the same target.
    /// </summary>
    public static CinemachineVirtualCamera VirtualCamera(string name, Transform parent, Vector3 position, Transform target)
    {
        var cam = Add<CinemachineVirtualCamera>(name, parent);
        cam.transform.position = position;
        cam.Follow = cam.LookAt = target;
        return cam;
    }

    /// <summary>The game play prefab: the player (on layer 8, which the cut mask leaves out) with its
    /// animator, effects and sword, beside its three cameras.</summary>
    public static GameObject PlayerPrefab => player ?? (player = Engine.Prefab(() =>
    {
        // The cameras are siblings of the player under "GamePlay", not its children, so moving the
        // player does not move them.
        var root = Obj("GamePlay");
        var pc = Add<PlayerController>("Player", root.transform);
        pc.currentSwordHeight = 1;
        var go = pc.gameObject;
        go.tag = "Player";
        go.layer = 8;
        go.AddComponent<CharacterController>().center = new Vector3(0, 0.5f, 0);
        pc.anim = go.AddComponent<Animator>();
        // The swing lasts 0.6 s and fires its events in time order: the collider at 0.1, the slash
        // at 0.15 and the low cut at 0.3. Its playback speed is read from the "SwingSpeed"
        // parameter.
        pc.anim.clips["Swing"] = new AnimationClip
        {
            name = "Swing", length = 0.6f, speedParameter = "SwingSpeed",
            events = new[] { ("EnableCollider", 0.1f), ("PlaySwordSlash", 0.15f), ("CutLow", 0.3f) }
                .Select(e => new AnimationEvent { functionName = e.Item1, time = e.Item2 }).ToArray(),
        };
        pc.playerAnim = go.AddComponent<PlayerAnimatorControl>();
        pc.playerAnim.swordSlashPart = Add<ParticleSystem>("Slash Particles", go.transform);
        pc.playerAnim.swordHitPart = Add<ParticleSystem>("Hit Particles", go.transform);
        // All three cameras follow and look at this child of the player rather than the player
        // itself.
        pc.targetGroup = Obj("Target Group", go.transform).transform;
        pc.playerCams = new[]
        {
            VirtualCamera("Static Cam", root.transform, new Vector3(0, 8, -8), pc.targetGroup),
            VirtualCamera("Third Person Cam", root.transform, new Vector3(0, 2, -4), pc.targetGroup),
            VirtualCamera("Victory Cam", root.transform, new Vector3(0, 2, 3), pc.targetGroup),
        };
        // Only the third-person camera turns with input. The victory camera starts inactive.
        pc.playerCams[1].turnWithInput = true;
        pc.playerCams[2].gameObject.SetActive(false);
        // (1 << 8) | (1 << 2) is 260, so the complement sets every layer bit except 8 (player and
        // sword) and 2 (Ignore Raycast).
        pc.cutRaycast = ~((1 << 8) | (1 << 2));
        pc.defaultCapMat = new Material { name = "Cap" };

        // Held out to the player's left, its right axis up and tilted forward, as at the low cut of the swing.
        var sword = Obj("Sword", go.transform);
        sword.layer = 8;
        sword.transform.localPosition = new Vector3(-0.3f, 0.5f, 0.3f);
        sword.transform.localEulerAngles = new Vector3(30, 0, 90);
        // The sword's collider starts disabled.
        sword.AddComponent<BoxCollider>().enabled = false;
        pc.sword = sword.transform;
        pc.swordScript = sword.AddComponent<SwordScript>();
        // None of these four points is given a position, so all start at the sword's own origin.
        pc.swordScript.top = Obj("Top", sword.transform).transform;
        pc.swordScript.bottom = Obj("Bottom", sword.transform).transform;
        pc.swordScript.swordTip = Obj("Sword Tip", sword.transform).transform;
        pc.swordScript.swordSlash = Obj("Sword Slash", sword.transform).transform;
        return root;
    }));

    public static GameObject CoinPrefab => coin ?? (coin = Engine.Prefab(() =>
    {
        var c = Add<CoinScript>("Coin");
        // The coin is built at half scale on every axis.
        c.transform.localScale = Vector3.one * 0.5f;
        return c.gameObject;
    }));
}
