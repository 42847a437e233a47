/*
 * Declares two objective kinds, CutNum and Other, as a plain enum.
 */
using UnityEngine;

public enum ObjectiveType { CutNum, Other }
