/*
 * Enumerates three audio groups: Master, Music and Effects, in order.
 */
using UnityEngine;

public enum AudioGroup
{
    Master, Music, Effects
}
