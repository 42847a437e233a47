// The example's world objects of the "Level Scene" (house, NPCs, rain, water, car, camera target)
// and the "Test Scene" for the four test scripts.
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.AI;
using static Prefabs;

public static partial class Scenes
{
    /// <summary>
    /// Cached as in Prefabs: each is built on first access and then reused.
    /// </summary>
    static GameObject rainDrop, splash;

    static GameObject RainDropPrefab => rainDrop ?? (rainDrop = Engine.Prefab(() =>
    {
        var drop = Box("Rain Drop", Vector3.zero, Vector3.one);
        // The scale stays 1, so the 0.05 cube mesh and the 0.05 collider size set the drop's real
        // size.
        drop.GetComponent<MeshFilter>().sharedMesh = Mesh.Cube(Vector3.one * 0.05f);
        drop.GetComponent<BoxCollider>().size = Vector3.one * 0.05f;
        return drop;
    }));

    static GameObject SplashPrefab => splash ?? (splash = Engine.Prefab(() => Add<ParticleSystem>("Splash").gameObject));

    /// <summary>A trigger collider on the Ignore Raycast layer, which the cut mask leaves out.</summary>
    static GameObject Trigger(string name, Vector3 position, Transform parent = null)
    {
        var go = Obj(name, parent);
        go.layer = 2;
        go.transform.position = position;
        go.AddComponent<BoxCollider>().isTrigger = true;
        return go;
    }

    static void World()
    {
        // The entrance point is at x = 6 and the exit at x = 30. Their triggers sit 2 further
        // along, at x = 8 and x = 32.
        var house = Add<InteriorScript>("House");
        house.entrance = Obj("House Entrance", house.transform).transform;
        house.entrance.position = new Vector3(6, 0.5f, 0);
        house.exit = Obj("House Exit", house.transform).transform;
        house.exit.position = new Vector3(30, 0.5f, 0);
        foreach (var (door, x) in new[] { ("Entrance", 8f), ("Exit", 32f) })
        {
            var trigger = Trigger(door, new Vector3(x, 0.5f, 0), house.transform).AddComponent<TriggerEventScript>();
            trigger.yourCustomEvent = new UnityEngine.Events.UnityEvent();
            // Each foreach pass has its own door variable, so each listener passes its own name,
            // "Entrance" or "Exit".
            trigger.yourCustomEvent.AddListener(() => house.Teleport(door));
        }

        var npcs = Add<NpcManager>("Npc Manager");
        npcs.wayPoints = new List<Transform>();
        foreach (var (x, z) in new[] { (-10f, 15f), (-4f, 20f), (4f, 16f) })
            Obj("Waypoint", npcs.transform).transform.position = new Vector3(x, 0, z);
        // The NPC is created with Animator, NavMeshAgent and NpcScript already attached.
        var npc = Obj("Npc", null, typeof(Animator), typeof(NavMeshAgent), typeof(NpcScript));
        npc.transform.position = new Vector3(0, 0, 18);
        npc.GetComponent<NavMeshAgent>().speed = 2;

        // Six drops from a spawner at x = -8 with radius 3, using the small rain-drop prefab.
        var rain = Add<RainSpawner>("Rain");
        rain.transform.position = new Vector3(-8, 0.5f, 0);
        rain.radius = 3;
        rain.num = 6;
        rain.obj = RainDropPrefab;

        var water = Add<WaterWorldScript>("Water World");
        water.water = Obj("Water", water.transform).transform;
        water.vortex = Obj("Vortex", water.transform).transform;
        water.vortex.localScale = Vector3.zero;
        // The half-size cork centred at 0.25 rests on the ground. The lower cork is an empty point
        // below it at y = -1, and the two corks pair with the two waterY values.
        var cork = Box("Cork", new Vector3(-1.5f, 0.25f, 9), Vector3.one * 0.5f);
        var nextCork = Obj("Lower Cork", water.transform).transform;
        nextCork.position = new Vector3(-1.5f, -1, 9);
        water.corks = new[] { cork.transform, nextCork };
        water.waterY = new[] { -1f, -2f };
        var cut = cork.AddComponent<CutTriggerScript>();
        cut.particle = SplashPrefab;
        cut.yourCustomEvent = new UnityEngine.Events.UnityEvent();
        // Cutting the cork runs DrainWater and then SpawnParticle, in the order they were added.
        cut.yourCustomEvent.AddListener(water.DrainWater);
        cut.yourCustomEvent.AddListener(cut.SpawnParticle);

        var car = Box("Car", new Vector3(20, 0.5f, 20), new Vector3(2, 1, 1));
        car.tag = "Car";
        // The car is on layer 2, so the cut mask leaves it out. Its kinematic rigidbody is not
        // driven by physics forces.
        car.layer = 2;
        car.AddComponent<Rigidbody>().isKinematic = true;
        car.AddComponent<CarScript>().speed = 3;
        Trigger("Car Trigger", new Vector3(30, 0.5f, 20)).AddComponent<CarTrigger>();

        var follow = Add<CinemachineVirtualCamera>("Follow Cam");
        // Priority 0 keeps this camera low. It searches by name for "Target Group", the child in
        // the player prefab.
        follow.Priority = 0;
        follow.gameObject.AddComponent<CameraFindTarget>().find = "Target Group";
    }

    static void TestScene()
    {
        MainCamera(new Vector3(0, 3, -10));
        // The test scene loads the gameplay prefab but not the UI scene.
        Loader(true, false);
        var box = Box("Debug Box", Vector3.zero, Vector3.one);
        box.layer = 2;
        var debug = box.AddComponent<DebugTestScript>();
        // This mask is the same as the player's cut mask: every layer except 8 and 2.
        debug.mask = ~((1 << 8) | (1 << 2));
        debug.dude = Obj("Dude").transform;
        debug.dude.position = new Vector3(0, 0, 20);
        debug.dudeHeight = 1;
        // The test box sits half a unit to the left at the figure's z of 20.
        Box("Test Box", new Vector3(-0.5f, 0.5f, 20), Vector3.one);

        var teleporter = Add<TeleportTest>("Teleporter");
        teleporter.transform.position = new Vector3(0, 0, 40);
        // The camera is 6 units behind and 3 above the teleporter, and follows and looks at it.
        teleporter.cam = VirtualCamera("Teleport Cam", null, new Vector3(0, 3, 34), teleporter.transform);

        var spheres = Add<TestAveragePos>("Spheres");
        spheres.middle = Obj("Middle").transform;
        // For reference, the mean of these three positions is (4, 1, 52).
        spheres.spheres = new[] { new Vector3(2, 0, 50), new Vector3(4, 2, 50), new Vector3(6, 1, 56) }
            .Select(p => { var s = Obj("Sphere", spheres.transform).transform; s.position = p; return s; }).ToArray();

        var resizer = Add<TestObjectResize>("Resizer");
        resizer.gameObject.AddComponent<MeshFilter>();
        // Three cube meshes of sizes 1, 4 and 2 by 0.5 by 1, for the resizer's MeshFilter.
        resizer.meshes = new[] { Vector3.one, Vector3.one * 4, new Vector3(2, 0.5f, 1) }.Select(s => Mesh.Cube(s)).ToArray();
    }
}
