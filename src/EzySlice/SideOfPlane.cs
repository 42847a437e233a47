/*
 * Three values naming a side of a plane: UP, DOWN or ON.
 */
using UnityEngine;

namespace EzySlice
{
    public enum SideOfPlane
    {
        UP, DOWN, ON
    }
}
