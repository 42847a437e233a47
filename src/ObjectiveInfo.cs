/*
 * Holds serializable data edited in the inspector: a dialogue line, the objective, the round's
 * scene, timing and sword heights, and its good and bad end texts. A ScriptableObject asset
 * bundles them, and UIManager reads it for the objective text, end screen and height slider.
 */
using UnityEngine;

[System.Serializable]
public class Dialogue
{
    public string name;
    [TextArea]
    public string text;

}

[System.Serializable]
public class ObjectiveInfo {

	public ObjectiveType objectiveType;
	public Sprite objectiveSprite;
	public string info;
    public bool objectiveTag;
	/// <summary>
	/// UIManager's FormatInfo writes this number wherever $objective appears.
	/// </summary>
	public int cutNumObjective = 50;
}

[System.Serializable]
public class RoundInfo {
    public string roundName = "Level Name";
    public string sceneName = "Level Scene";
    public Vector3 startPos;
    public AnimationCurve levelCurve;
    public int totalTime = 180;
    public float startHeight = 1;
    public float maxHeight = 2;
    public int cutNum = 50;
}

[System.Serializable]
public class EndInfo {
    public string title;
    public string info;
}

[CreateAssetMenu(fileName = "Round", menuName = "Gameplay/Round Object", order = 1)]
public class RoundObjectClass : ScriptableObject {

    public RoundInfo roundInfo;
	public EndInfo goodEndInfo, badEndInfo;
	public ObjectiveInfo objectiveInfo;
}
