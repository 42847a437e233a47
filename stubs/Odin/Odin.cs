// Stand-in for the Odin Inspector package: its serialized base class (Unity's own serialisation
// stand-in copies the fields) and the inspector attribute the scripts use.
using System;

namespace Sirenix.OdinInspector
{
    public class SerializedMonoBehaviour : UnityEngine.MonoBehaviour { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TableMatrixAttribute : Attribute
    {
        public string HorizontalTitle;
        public bool HideColumnIndices;
    }
}

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class OdinSerializeAttribute : Attribute { }
}
