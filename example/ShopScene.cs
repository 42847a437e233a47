// The example's "Shop Scene": the shop with its upgrade sliders, and the one-time shop cutscene.
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using static Prefabs;

public static partial class Scenes
{
    /// <summary>
    /// Unlike the other cutscenes, this director sits on a separate "Shop Cutscene" object that
    /// starts inactive, and its manager does not start on awake.
    /// </summary>
    static void ShopScene()
    {
        MainCamera(new Vector3(0, 1.5f, -4));
        Loader(false, true);
        var cm = CutsceneObject(false);
        var shop = Add<ShopManager>("Shop");
        shop.shopCanvas = UI("Shop Canvas", null).gameObject;
        shop.coinText = Text("Coin Text", shop.shopCanvas.transform);
        shop.shopButtons = UI("Upgrades", shop.shopCanvas.transform);
        foreach (var name in new[] { "Swing Speed", "Move Speed", "Growth", "Coin Chance", "Coin Amount" })
        {
            var slider = Add<Slider>(name + " Upgrade", shop.shopButtons);
            // With the default minimum of 0, each slider takes the values 0 to 5, the same count
            // as the six rows of the upgrade tables.
            slider.maxValue = 5;
            foreach (var part in new[] { "Fill", "Handle", "Label" }) UI(part, slider.transform);
            // Each cost text sits under its own "Cost" child of the slider.
            Text(name + " Cost", UI("Cost", slider.transform));
        }
        Add<Button>("Finish", shop.shopCanvas.transform);

        shop.cutsceneObj = Obj("Shop Cutscene");
        cm.activeDirector = shop.cutsceneObj.AddComponent<PlayableDirector>();
        cm.activeDirector.duration = 3;
        var lines = new[]
        {
            new Dialogue { name = "Shopkeeper", text = "Welcome! Coins buy upgrades for you and that sword." },
            new Dialogue { name = "Kid", text = "I'll be back with more coins!" },
        };
        // The half-second marker starts the two lines and pauses. When the event runs at the end,
        // it turns the shop canvas on.
        cm.activeDirector.markers.Add((0.5, () => { cm.StartDialogue(lines); cm.PauseTimeline(); }));
        cm.yourCustomEvent.AddListener(() => shop.shopCanvas.SetActive(true));
        shop.cutsceneObj.SetActive(false);
    }
}
