/*
 * Keeps the persistent game state in one GameManager that survives scene loads. It loads or
 * creates JSON save data in PlayerPrefs. It reads upgrade values, costs and coin ranges from
 * tables indexed by level. It starts missions by setting the current round and changing scene.
 */
using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// The constructor gives a fresh save with day -1, so the first ProgressDay lands on day 0.
/// </summary>
[System.Serializable]
public class SaveData {
    public int goldCount;
    public int currentDay = -1;
    public bool[] missionComplete = new bool[3] { false, false, false };
    /// <summary>
    /// One level per upgrade slot, each used as a row index into the GameManager tables.
    /// </summary>
    [Range(0, 5)] public int[] upgradeLevels = new int[5] { 0, 0, 0, 0, 0 };

    public SaveData() { //reset save
        this.currentDay = -1;
        for (int i = 0; i < this.missionComplete.Length; i++) {
            this.missionComplete[i] = false;
        }
        this.goldCount = 0;
        this.upgradeLevels = new int[5] { 0, 0, 0, 0, 0 };
    }
}



[System.Serializable]
public class Level {
    public RoundObjectClass round;
    public Sprite bg;
}

[System.Serializable]
public class Day {
    public Level[] missions;
}

public class GameManager : SerializedMonoBehaviour {
    //-------- SINGLETON CLASS FOR EVERYTHING -------
    public static GameManager instance;
    public bool debug;

    //--------SAVE + LEVELS -------- //
    #region
    public RoundObjectClass currentRound;
    public int currentRoundNum;

    [Header("Levels")]
    public Day[] days;

    [Header("Player Info")]
    public SaveData saveData;

    /// <summary>
    /// Rows are upgrade levels 0 to 5 and columns are the five slots, so GetUpgrade(2) at level 3
    /// reads upgradeValue[3, 2].
    /// </summary>
    [TableMatrix(HorizontalTitle = "Upgrade Value", HideColumnIndices = true)]
    public float[,] upgradeValue = new float[6, 5];

    [TableMatrix(HorizontalTitle = "Upgrade Cost", HideColumnIndices = true)]
    public int[,] upgradeCost = new int[6, 5];

    [TableMatrix(HorizontalTitle = "Coin Range", HideColumnIndices = true)]
    public int[,] coinRange = new int[6, 2];
    #endregion

    void Awake() {
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
        }
        // In debug mode loading is skipped, so the save data set in the inspector is kept.
        if (!debug)
            LoadGame();
    }

    // ----------------------- SAVING ------------------- //
    #region 
    void LoadGame() {
        this.saveData = new SaveData();
        // With no stored key, the fresh default save is written at once so that later loads find
        // it.
        if (PlayerPrefs.HasKey("saveData")) {
            this.saveData = JsonUtility.FromJson<SaveData>(PlayerPrefs.GetString("saveData"));
        } else {
            PlayerPrefs.SetString("saveData", JsonUtility.ToJson(this.saveData));
        }
    }

    public void SaveGame() {
        PlayerPrefs.SetString("saveData", JsonUtility.ToJson(this.saveData));
    }
    #endregion

    // ----------------------- UPGRADE ------------------- //
    #region
    public float GetUpgrade(int i) {
        int lvl = saveData.upgradeLevels[i]; //returns current level of i
        return upgradeValue[lvl, i];
    }

    //get cost of upgrade
    public int GetUpgradeCost(int i) {
        int lvl = saveData.upgradeLevels[i];
        // With six rows, level 5 gives 6 >= 6 and returns -1 as the max-level marker, while level
        // 2 returns the cost in row 3.
        if (lvl + 1 >= this.upgradeCost.GetLength(0)) { //max lvl possible
            return -1;
        }
        return this.upgradeCost[lvl + 1, i];
    }

    public int[] GetCoinRange() {
        // Slot 4 is the coin upgrade, and a new two-element array is returned rather than the
        // table itself.
        int lvl = saveData.upgradeLevels[4];
        int[] tempRange = new int[2];
        tempRange[0] = coinRange[lvl, 0];
        tempRange[1] = coinRange[lvl, 1];
        return tempRange;
    }
    #endregion

    //------------- DAY PROGRESS -------------------//
    #region 
    public void ProgressDay() {
        // Advancing the day clears every mission flag and saves before the bedroom cutscene loads.
        saveData.currentDay++;
        for (int i = 0; i < saveData.missionComplete.Length; i++) {
            saveData.missionComplete[i] = false;
        }
        SaveGame();
        SceneChange.instance.ChangeScene("Bedroom Cutscene", 0f);
    }


    public void GoToLevel(int missionNum) {
        // The day index comes from the save, so currentDay must be at least 0, which means
        // ProgressDay has run at least once.
        RoundObjectClass r = days[saveData.currentDay].missions[missionNum].round;
        this.currentRound = r;
        this.currentRoundNum = missionNum;
        SceneChange.instance.ChangeScene(r.roundInfo.sceneName, 0f);
    }
    #endregion
}
