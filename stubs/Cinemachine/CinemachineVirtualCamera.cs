// Stand-in for Cinemachine: virtual cameras (Priority, Follow, LookAt) and the camera pipeline each one computes its state with.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    /// <summary>
    /// A virtual camera. The CinemachineBrain shows the active one with the highest
    /// Priority; on a tie the one enabled last.
    /// </summary>
    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public int Priority = 10;
        /// <summary>When set, the Body stage places the camera relative to it.</summary>
        public Transform Follow;
        /// <summary>World offset from Follow; the host sets it.</summary>
        public Vector3 FollowOffset;
        /// <summary>When set, the Aim stage turns the camera to look at it.</summary>
        public Transform LookAt;

        /// <summary>Every virtual camera that has woken and is not destroyed.</summary>
        internal static readonly List<CinemachineVirtualCameraBase> All = new List<CinemachineVirtualCameraBase>();
        private static int enableCount;
        internal int EnableOrder;

        private void Awake()
        {
            Register();
        }

        private void OnEnable()
        {
            Register();
            EnableOrder = ++enableCount;
        }

        private void OnDestroy()
        {
            All.Remove(this);
        }

        private void Register()
        {
            if (!All.Contains(this))
            {
                All.Add(this);
            }
        }

        /// <summary>
        /// Runs Body, Aim, Noise and Finalize, calling every extension on this object
        /// after each stage.
        /// </summary>
        internal CameraState ComputeState(float deltaTime)
        {
            var extensions = System.Array.FindAll(GetComponents<CinemachineExtension>(), e => e != null);
            var state = new CameraState { RawPosition = transform.position, RawOrientation = transform.rotation };

            if (Follow != null)
            {
                state.RawPosition = Follow.position + FollowOffset;
            }
            CallExtensions(extensions, CinemachineCore.Stage.Body, ref state, deltaTime);

            if (LookAt != null)
            {
                var direction = LookAt.position - state.RawPosition;
                if (direction.magnitude > 1e-4f)
                {
                    state.RawOrientation = Quaternion.LookRotation(direction);
                }
            }
            CallExtensions(extensions, CinemachineCore.Stage.Aim, ref state, deltaTime);

            // No noise profile: the Noise stage leaves the state as it is.
            CallExtensions(extensions, CinemachineCore.Stage.Noise, ref state, deltaTime);
            CallExtensions(extensions, CinemachineCore.Stage.Finalize, ref state, deltaTime);
            return state;
        }

        private void CallExtensions(CinemachineExtension[] extensions, CinemachineCore.Stage stage,
            ref CameraState state, float deltaTime)
        {
            foreach (var extension in extensions)
            {
                extension.InvokePostPipelineStageCallback(this, stage, ref state, deltaTime);
            }
        }
    }

    /// <summary>A virtual camera whose Body keeps <see cref="FollowOffset"/> from its Follow target.</summary>
    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
    }
}
