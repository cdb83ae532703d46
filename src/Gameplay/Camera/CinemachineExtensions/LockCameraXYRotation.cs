/*
 * A Cinemachine extension that replaces the virtual camera's pitch and yaw with the fixed
 * XRotation and YRotation angles at the Finalize stage of each camera update. The camera's current
 * roll is kept.
 */
using Cinemachine;
using UnityEngine;

namespace Gameplay.Camera.CinemachineExtensions
{
    /// <summary>
    ///     Keeps the virtual camera's X and Y rotation fixed at the configured angles.
    /// </summary>
    [SaveDuringPlay]
    [AddComponentMenu("")]
    public class LockCameraXYRotation : CinemachineExtension
    {
        [Tooltip("Lock the camera's X rotation to this value.")]
        public float XRotation = 30f;
        [Tooltip("Lock the camera's Y rotation to this value.")]
        public float YRotation = 45f;

        protected override void PostPipelineStageCallback(CinemachineVirtualCameraBase vcam,
                CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
        {
            if (stage == CinemachineCore.Stage.Finalize)
            {
                Quaternion rotation = state.RawOrientation;
                // Only the z Euler angle of the incoming orientation is kept; with the default
                // values the result is Euler(30, 45, z).
                rotation = Quaternion.Euler(XRotation, YRotation, rotation.eulerAngles.z);
                state.RawOrientation = rotation;
            }
        }
    }
}
