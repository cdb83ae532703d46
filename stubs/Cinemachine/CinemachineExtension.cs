// Stand-in for Cinemachine: the extension hook into a virtual camera's pipeline, the pipeline stages, the camera state, and SaveDuringPlay.
using System;
using UnityEngine;

namespace Cinemachine
{
    public static class CinemachineCore
    {
        /// <summary>Pipeline stages in the order they run.</summary>
        public enum Stage
        {
            Body,
            Aim,
            Noise,
            Finalize,
        }
    }

    /// <summary>Where a virtual camera is and how it is turned, as the pipeline computes it.</summary>
    public struct CameraState
    {
        public Vector3 RawPosition;
        public Quaternion RawOrientation;
    }

    /// <summary>
    /// Sits on a virtual camera's GameObject; the camera calls it after each pipeline stage,
    /// Finalize last, and it may change the state.
    /// </summary>
    public abstract class CinemachineExtension : MonoBehaviour
    {
        protected abstract void PostPipelineStageCallback(CinemachineVirtualCameraBase vcam,
            CinemachineCore.Stage stage, ref CameraState state, float deltaTime);

        internal void InvokePostPipelineStageCallback(CinemachineVirtualCameraBase vcam,
            CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
        {
            PostPipelineStageCallback(vcam, stage, ref state, deltaTime);
        }
    }

    /// <summary>
    /// Marks a component whose play-mode changes the editor keeps; there is no editor here,
    /// so it is only a marker.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SaveDuringPlayAttribute : Attribute
    {
    }
}
