/*
 * Base for a panel that shows a ScriptableObject element's name and description text;
 * SetSelectedElement does nothing unless a subclass overrides it.
 */
using UnityEngine;
using TMPro;

namespace UI.Common
{
    public class DetailControllerBase<T> : MonoBehaviour where T : ScriptableObject
    {
        [Header("References")]
        [SerializeField]
        protected TextMeshProUGUI elementNameText;
        [SerializeField]
        protected TextMeshProUGUI elementDescriptionText;
  
        public virtual void SetSelectedElement(T element)
        {
            
        }
    }
}
