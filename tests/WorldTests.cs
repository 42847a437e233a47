/*
 * Loads the Level Scene and checks the world systems through their effects on objects. The tests
 * cover door teleports and their cooldown, doors ignoring untagged objects, NPC waypoint walking,
 * rain drop spawning and growth, the cork that drains the water, the car and the follow camera,
 * the test-scene scripts, and the RAM monitor readings and list extensions. LoadLevel waits only
 * 0.2 s after loading, so the timing checks start near the scene's start.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Tayx.Graphy.Ram;
using Tayx.Graphy.Utils;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class WorldTests : GameTest
{
    static Transform Player => PlayerController.instance.transform;

    static void LoadLevel() => Run("wait 0.5", "load Level Scene", "wait 0.2");

    [Fact]
    public void DoorsTeleportAfterASecondWithTheCameraAndNotAgainWithinASecond()
    {
        LoadLevel();
        // Walking right for 1.8 s reaches the door and shows the scene-change group. The player is
        // still outside at that point, and 0.6 s later lands at x 30.
        Run("wait 1", "axis Horizontal 1", "wait 1.8", "axis Horizontal 0", "wait 0.5");
        Assert.True(SceneChange.instance.group.gameObject.activeSelf);
        Assert.Equal(7.07f, Player.position.x, 1);
        Run("wait 0.6");
        Assert.Equal(30, Player.position.x, 3);
        Run("wait 0.1");
        // The main camera follows the player to x 30 within a further 0.1 s.
        Assert.Equal(30, Camera.main.transform.position.x, 1);

        // A Teleport Exit sent within a second of the last teleport is ignored. The next one, sent
        // later, takes the player back to x 6.
        Run("send House Teleport Exit", "wait 1.2");
        Assert.Equal(30, Player.position.x, 3);
        Run("send House Teleport Exit", "wait 1.1");
        Assert.Equal(6, Player.position.x, 3);
    }

    [Fact]
    public void DoorTriggersOnlyAnswerThePlayersTag()
    {
        LoadLevel();
        var crate = Find("Crate");
        crate.transform.position = new Vector3(6, 0.5f, 0);
        // The crate is placed at x 6 and pushed right at 6 units per second. It passes x 7.5, but
        // without the player's tag it starts no scene change, and the player stays at x 0.
        crate.GetComponent<Rigidbody>().velocity = Vector3.right * 6;
        Run("wait 1.5");
        Assert.True(crate.transform.position.x > 7.5f);
        Assert.False(SceneChange.instance.group.gameObject.activeSelf);
        Run("wait 1");
        Assert.Equal(0, Player.position.x, 3);
    }

    [Fact]
    public void NpcWalksToAWaypointWaitsThenWalksOn()
    {
        LoadLevel();
        var agent = Get<NavMeshAgent>("Npc");
        var waypoints = Find("Npc Manager").GetComponent<NpcManager>().wayPoints.Select(w => w.position).ToList();
        Assert.Contains(agent.destination, waypoints);
        int frames = 0;
        while (agent.remainingDistance > 0 && frames++ < 60 * 20) Engine.Step();
        Assert.Equal(agent.destination, agent.transform.position);
        // After 9.9 s more the NPC still stands at the waypoint with a Forward value of 0. It must
        // then leave within 60 * 11 steps with Forward above 0.
        Run("wait 9.9");
        Assert.Equal(agent.destination, agent.transform.position);
        Assert.Equal(0, Get<Animator>("Npc").GetFloat("Forward"));
        var start = agent.transform.position;
        frames = 0;
        while (agent.transform.position == start && frames++ < 60 * 30) Engine.Step();
        Assert.True(frames < 60 * 11);
        Assert.True(Get<Animator>("Npc").GetFloat("Forward") > 0);
    }

    [Fact]
    public void RainDropsGrowInTaggedOverTheFirstThirdOfTheRound()
    {
        LoadLevel();
        var rain = Find("Rain").transform;
        // At load there is a single drop, tagged Objective. Within 0.6 s its scale reaches at
        // least 5 and stays below 17, and it has a Rigidbody.
        Assert.Equal(1, rain.childCount);
        var drop = rain.GetChild(0);
        Assert.Equal("Objective", drop.tag);
        var early = drop.localScale.x;
        Assert.InRange(early, 0.01f, 16.9f);
        Run("wait 0.6");
        Assert.InRange(drop.localScale.x, System.Math.Max(5, early + 0.01f), 17);
        Assert.NotNull(drop.GetComponent<Rigidbody>());
        // The second drop appears between 3.0 s and 3.3 s after the first check, and 30 s later
        // there are six.
        Run("wait 2.4");
        Assert.Equal(1, rain.childCount);
        Run("wait 0.3");
        Assert.Equal(2, rain.childCount);
        Run("wait 30");
        Assert.Equal(6, rain.childCount);
        // A second spawner with radius 3 and 30 drops fills to 30 children within 21 s. Each drop
        // of both spawners lies within 3 units of its spawner in x and z, with y ignored.
        var more = Prefabs.Add<RainSpawner>("More Rain");
        (more.radius, more.num, more.obj) = (3, 30, rain.GetComponent<RainSpawner>().obj);
        more.transform.position = new Vector3(8, 0.5f, -8);
        Run("wait 21");
        Assert.Equal(30, more.transform.childCount);
        foreach (var spawner in new[] { rain, more.transform })
            for (int i = 0; i < spawner.childCount; i++)
            {
                var d = spawner.GetChild(i).position - spawner.position;
                Assert.InRange(new Vector2(d.x, d.z).magnitude, 0, 3);
            }
    }

    [Fact]
    public void CuttingTheCorkDrainsTheWaterAndSplashes()
    {
        LoadLevel();
        Run("wait 1.5");
        Player.position = new Vector3(0, 0.5f, 9);
        // Cutting the cork puts the vortex and the splash at (-1.5, 0.25, 9), with the vortex at
        // full scale. After 4 s the water sits at y -1, the vortex has shrunk to 0 and the water
        // level is 1.
        Run("press Fire1", "wait 0.7");
        Assert.Null(Find("Cork"));
        Assert.Equal(new Vector3(-1.5f, 0.25f, 9), Find("Vortex").transform.position);
        Assert.Equal(1, Find("Vortex").transform.localScale.x, 3);
        Assert.Equal(new Vector3(-1.5f, 0.25f, 9), Find("Splash(Clone)").transform.position);
        Run("wait 4");
        Assert.Equal(-1, Find("Water").transform.position.y, 3);
        Assert.Equal(0, Find("Vortex").transform.localScale.x, 3);
        Assert.Equal(1, Get<WaterWorldScript>("Water World").waterLevel);
    }

    [Fact]
    public void CarDrivesAndTheCameraFindsItsTargetAfterLoading()
    {
        LoadLevel();
        float x = Find("Car").transform.position.x;
        Run("wait 4");
        // The car travels 12 units along x in 4 s, and the follow camera's target is resolved to
        // Target Group after the load.
        Assert.Equal(x + 12, Find("Car").transform.position.x, 1);
        Assert.Equal("Target Group", Get<CinemachineVirtualCamera>("Follow Cam").Follow.name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TestScriptsAnswerTheMouseButton()
    {
        Run("wait 0.5", "load Test Scene", "wait 0.5", "press Mouse0");
        // A Mouse0 press prints a line reading 1. Carriage returns are stripped so that the check
        // holds with either line ending.
        Assert.Contains("\n1\n", output.ToString().Replace("\r", ""));
        Assert.Equal(100, Find("Teleporter").transform.position.x, 3);
        Assert.Equal(100, Find("Teleport Cam").transform.position.x, 3);
        Assert.Equal(new Vector3(4, 1, 52), Find("Middle").transform.position);
        Assert.Equal(0.25f, Find("Resizer").transform.localScale.x, 3);
    }

    [Fact]
    public void RamMonitorReportsMegabytesAndExtensionsSwitchLists()
    {
        LoadLevel();
        Run("wait 0.2");
        var ram = Get<RamMonitor>("Graphy");
        // The RAM readings must satisfy mono ≤ allocated ≤ reserved, with the first two at least
        // 0.1.
        Assert.InRange(ram.MonoRam, 0.1f, ram.AllocatedRam);
        Assert.InRange(ram.AllocatedRam, 0.1f, ram.ReservedRam);

        var images = Enumerable.Range(0, 3).Select(i => Prefabs.Add<Image>("Image " + i)).ToList();
        // SetOneActive turns on only the item at the given index, and index 5 on three items
        // leaves all of them off. SetAllActive works on both components and GameObjects and
        // returns the list, so it can be chained.
        images.SetOneActive(1);
        Assert.Equal(new[] { false, true, false }, images.Select(i => i.gameObject.activeSelf));
        images.SetOneActive(5);
        Assert.DoesNotContain(images, i => i.gameObject.activeSelf);
        images.SetAllActive(true);
        Assert.All(images, i => Assert.True(i.gameObject.activeSelf));
        var objects = images.Select(i => i.gameObject).ToList().SetAllActive(false);
        Assert.DoesNotContain(objects, o => o.activeSelf);
    }
}
