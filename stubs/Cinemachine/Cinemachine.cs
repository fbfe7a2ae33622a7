// Part of the Unity engine stand-in: Cinemachine 3's cameras and extensions. There is no brain or
// blending: each frame a CinemachineCamera builds its state from its transform and runs the
// extensions on its object over the pipeline stages; the result is kept in State.
using UnityEngine;

namespace Unity.Cinemachine
{
    public struct PrioritySettings
    {
        public int Value { get; set; }
    }

    public struct CameraState
    {
        public Quaternion RawOrientation;
    }

    public static class CinemachineCore
    {
        public enum Stage
        {
            Body,
            Aim,
            Noise,
            Finalize
        }
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public PrioritySettings Priority;
    }

    public class CinemachineCamera : CinemachineVirtualCameraBase
    {
        public CameraState State { get; private set; }

        internal override void HostUpdate()
        {
            var state = new CameraState { RawOrientation = transform.rotation };
            CinemachineExtension[] extensions = GetComponents<CinemachineExtension>();
            for (var stage = CinemachineCore.Stage.Body; stage <= CinemachineCore.Stage.Finalize; stage++)
            {
                foreach (CinemachineExtension extension in extensions)
                {
                    if (extension.enabled) extension.Run(this, stage, ref state, Time.deltaTime);
                }
            }
            State = state;
        }
    }

    public abstract class CinemachineExtension : MonoBehaviour
    {
        internal void Run(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime) =>
            PostPipelineStageCallback(vcam, stage, ref state, deltaTime);

        protected abstract void PostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage,
            ref CameraState state, float deltaTime);
    }
}
