/*
 * A component that only stores a height value for other scripts to read.
 */
using UnityEngine;

public class OverrideHeight : MonoBehaviour
{
	public float newHeight;
}
