/*
 * Base for menu screens. On Start it fetches the scene loading service, selects the first button
 * and stops that button's navigate sound. On quit it removes all listeners from each button's
 * submit event. Subclasses extend Initialize and Terminate.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Services;
using Utility;

namespace UI.Common.MenuUI
{
    public abstract class MenuControllerBase : MonoBehaviour
    {
        [SerializeField] protected List<UISelectableButtonElement> uiButtons;
        protected SceneLoadingService sceneLoadingService;
        private void Start()
        {
            Initialize();
        }
        private void OnApplicationQuit()
        {
            Terminate();
        }
        protected virtual void Initialize()
        {
            sceneLoadingService = ScriptableObjectSingleton<SceneLoadingService>.Instance;
            
            // First throws on an empty list, so uiButtons must hold at least one button.
            var firstButton = uiButtons.First();
            firstButton.Select();
            
            MonoBehaviourSingleton<SoundSystem.AudioManager>.Instance.StopSound(firstButton.NavigateSound!.Id);
        }
        protected virtual void Terminate()
        {
            foreach (var uiButton in uiButtons)
            {
                uiButton.SubmitEvent.RemoveAllListeners();
            }
        }
    }
}
