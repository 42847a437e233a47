/*
 * Samples Unity profiler memory figures each frame and stores them in mebibytes, exposed through
 * read-only properties.
 */
using UnityEngine;
using UnityEngine.Profiling;

namespace Tayx.Graphy.Ram
{
    public class RamMonitor : MonoBehaviour
    {

        #region Variables -> Private

        // Saved
        private float m_allocatedRam;
        private float m_reservedRam;
        private float m_monoRam;

        #endregion

        #region Properties

        public float AllocatedRam => m_allocatedRam;
        public float ReservedRam => m_reservedRam;
        public float MonoRam => m_monoRam;

        #endregion

        private void Update()
        {
            // Dividing bytes by 1048576 (1024 × 1024) gives MiB, so 524288000 bytes reads as 500.
            m_allocatedRam = Profiler.GetTotalAllocatedMemoryLong() / 1048576f;
            m_reservedRam = Profiler.GetTotalReservedMemoryLong() / 1048576f;
            m_monoRam = Profiler.GetMonoUsedSizeLong() / 1048576f;
        }
    }
}
