/*
 * Implementers accept a new GraphyManager.ModuleState through SetState.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace Tayx.Graphy.UI
{
    public interface IModifiableState
    {
        void SetState( GraphyManager.ModuleState newState );
    }
}
