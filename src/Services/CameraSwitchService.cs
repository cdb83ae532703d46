/*
 * Singleton asset that chooses which Cinemachine virtual camera is live by setting priorities. The
 * chosen camera gets 10 and each other registered camera gets 0, and Cinemachine makes the
 * highest-priority camera the live one. A main camera must be set through SetMainCamera before
 * SwitchToMainCamera can switch to it.
 */
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

namespace Services
{
    [CreateAssetMenu(fileName = "newCameraSwitchService", menuName = "Hitodama/Services/Camera Switch Service")]
    public class CameraSwitchService : ScriptableObjectSingleton<CameraSwitchService>
    {
        private CinemachineVirtualCamera activeCamera;
        private CinemachineVirtualCamera mainCamera;
        private List<CinemachineVirtualCamera> virtualCameras = new List<CinemachineVirtualCamera>();

        #region MonoBehaviour Calls

        public void RegisterCamera(CinemachineVirtualCamera virtualCamera)
        {
            virtualCameras.Add(virtualCamera);
        }
        public void UnregisterCamera(CinemachineVirtualCamera virtualCamera)
        {
            virtualCameras.Remove(virtualCamera);
        }
        public void SwitchToMainCamera()
        {
            SwitchCamera(mainCamera);
        }
        public void SwitchCamera(CinemachineVirtualCamera virtualCamera)
        {
            // The target is raised even if it was never registered, but only registered cameras
            // are lowered. A camera outside the list keeps whatever priority it had.
            virtualCamera.Priority = 10;
            activeCamera = virtualCamera;

            foreach (var camera in virtualCameras)
            {
                if(camera != virtualCamera)
                {
                    if (camera.Priority != 0) camera.Priority = 0;
                } 
            }
        }
        public void SwitchCamera(CinemachineVirtualCamera virtualCamera, Transform transformToFollow)
        {
            // Follow and LookAt are set before the priority switch, so the camera has its target
            // when it becomes live.
            virtualCamera.Follow = transformToFollow;
            virtualCamera.LookAt = transformToFollow;
            SwitchCamera(virtualCamera);
        }
        public bool IsActiveCamera(CinemachineVirtualCamera virtualCamera)
        {
            return activeCamera == virtualCamera;
        }
        #endregion MonoBehaviour Calls

        #region External Calls
        public void SetMainCamera(CinemachineVirtualCamera mainCamera)
        {
            this.mainCamera = mainCamera;
        }
        #endregion
    }
}
