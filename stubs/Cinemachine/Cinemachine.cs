// Stand-in for the Cinemachine package: the live virtual camera (highest priority, then the one
// enabled last) follows its target and places Camera.main where it is; a camera with turnWithInput
// (an orbiting body) turns by CinemachineCore.GetInputAxis("Mouse X").
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public static class CinemachineCore
    {
        public delegate float AxisInputDelegate(string axisName);
        public static AxisInputDelegate GetInputAxis = Input.GetAxis;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        static readonly List<CinemachineVirtualCamera> enabledCams = new List<CinemachineVirtualCamera>();
        public Transform Follow, LookAt;
        public int Priority = 10;
        public bool turnWithInput;
        public float turnSpeed = 180;
        Vector3 offset;
        Transform offsetFrom;

        public static CinemachineVirtualCamera Live => enabledCams.Where(c => c).OrderBy(c => c.Priority).LastOrDefault();

        void OnEnable() => enabledCams.Add(this);
        void OnDisable() => enabledCams.Remove(this);

        void LateUpdate()
        {
            if (Live != this) return;
            if (Follow)
            {
                if (offsetFrom != Follow) { offset = transform.position - Follow.position; offsetFrom = Follow; }
                if (turnWithInput && CinemachineCore.GetInputAxis != null)
                {
                    var turn = Quaternion.Euler(0, CinemachineCore.GetInputAxis("Mouse X") * turnSpeed * Time.deltaTime, 0);
                    offset = turn * offset;
                    transform.rotation = turn * transform.rotation;
                }
                transform.position = Follow.position + offset;
            }
            if (LookAt && !turnWithInput) transform.rotation = Quaternion.LookRotation(LookAt.position - transform.position);
            var cam = Camera.main;
            if (cam) { cam.transform.position = transform.position; cam.transform.rotation = transform.rotation; }
        }

        /// <summary>The target jumped by positionDelta: the camera jumps with it.</summary>
        public void OnTargetObjectWarped(Transform target, Vector3 positionDelta) => transform.position += positionDelta;
    }
}
