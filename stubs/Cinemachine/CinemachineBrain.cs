// Stand-in for Cinemachine: CinemachineBrain, which puts the main camera where the live virtual camera says.
using UnityEngine;

namespace Cinemachine
{
    /// <summary>
    /// Sits on the main camera. Each LateUpdate it takes the highest-priority active
    /// virtual camera, runs its pipeline and writes the final position and orientation into this
    /// transform.
    /// </summary>
    public class CinemachineBrain : MonoBehaviour
    {
        private void LateUpdate()
        {
            CinemachineVirtualCameraBase.All.RemoveAll(vcam => vcam == null);
            CinemachineVirtualCameraBase live = null;
            foreach (var vcam in CinemachineVirtualCameraBase.All)
            {
                if (!vcam.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (live == null || vcam.Priority > live.Priority
                    || (vcam.Priority == live.Priority && vcam.EnableOrder > live.EnableOrder))
                {
                    live = vcam;
                }
            }
            if (live == null)
            {
                return;
            }

            var state = live.ComputeState(Time.deltaTime);
            transform.position = state.RawPosition;
            transform.rotation = state.RawOrientation;
        }
    }
}
