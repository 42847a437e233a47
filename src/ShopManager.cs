/*
 * Sets up and runs the upgrade shop once the "DoneLoading" event fires. The first visit, tracked
 * by a PlayerPrefs key, plays the cutscene and hides the shop canvas; later visits only fade the
 * HUD out. Init fills the coin count and one slider per child of shopButtons from save data,
 * matching slider index to upgrade index. BuyUpgrade spends gold, raises the level, refreshes the
 * labels and saves, and FinishShop returns to the missions menu.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    [Header("Shop")]
    public GameObject shopCanvas;
    public GameObject cutsceneObj;
    public TextMeshProUGUI coinText;
    public RectTransform shopButtons;
    private Slider[] upgradeSliders;

    private void OnEnable()
    {
        // Registered in OnEnable and removed in OnDisable, so Init only runs while the component
        // is enabled.
        EventManager.StartListening("DoneLoading", Init);
    }

    private void OnDisable()
    {
        EventManager.StopListening("DoneLoading", Init);
    }

    private void Init()
    {
        if(!PlayerPrefs.HasKey("seenShop"))
        {
            // The key is written before the cutscene starts, so the cutscene plays only once per
            // install.
            PlayerPrefs.SetInt("seenShop", 1);
            cutsceneObj.SetActive(true);
            shopCanvas.SetActive(false);
            CutsceneManager.instance.StartCutscene();
        }
        else
        {
            UIAnimator.instance.ShowHUD(false);
        }

        coinText.text = GameManager.instance.saveData.goldCount.ToString();
        
        upgradeSliders = new Slider[shopButtons.childCount];
        for(int i = 0; i < shopButtons.childCount; i++)
        {
            upgradeSliders[i] = shopButtons.GetChild(i).GetComponent<Slider>();
            upgradeSliders[i].value = GameManager.instance.saveData.upgradeLevels[i];
            // Each slider's cost label must sit at its fourth child's first child, or this lookup
            // fails.
            upgradeSliders[i].transform.GetChild(3).GetChild(0).GetComponent<TextMeshProUGUI>().text = GameManager.instance.GetUpgradeCost(i).ToString();
        }
    }

    public void BuyUpgrade(int i)
    {
        if (GameManager.instance.saveData.upgradeLevels[i] >= GameManager.instance.saveData.upgradeLevels.Length) return;
        int cost = GameManager.instance.GetUpgradeCost(i);
        if(GameManager.instance.saveData.goldCount >= cost)
        {
            //Subtract
            GameManager.instance.saveData.goldCount -= cost;

            //Visual
            upgradeSliders[i].value++;
            GameManager.instance.saveData.upgradeLevels[i]++;
            coinText.text = GameManager.instance.saveData.goldCount.ToString();
            upgradeSliders[i].transform.GetChild(3).GetChild(0).GetComponent<TextMeshProUGUI>().text = GameManager.instance.GetUpgradeCost(i).ToString();

            // Saving after every purchase keeps the gold and levels on disk matched.
            GameManager.instance.SaveGame();
        }
    }

    public void FinishShop()
    {
        SceneChange.instance.startMenu = MenuManager.Menu.Missions;
        SceneChange.instance.ChangeScene("Menu Scene");
    }
}
