using UnityEngine;

public static class SavingUtility
{
    /// <summary>
    /// Returns the saved float for key; where the key is absent, value is saved first and returned.
    /// </summary>
    public static float GetSetFloat(string key, float value)
    {
        if (!PlayerPrefs.HasKey(key)) {
            PlayerPrefs.SetFloat(key, value);
        }
        return PlayerPrefs.GetFloat(key);
    }
}
