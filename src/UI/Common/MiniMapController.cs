/*
 * Moves this object to follow the player on the X and Z axes each frame while keeping its own
 * height.
 */
using UnityEngine;

namespace UI.Common
{
    public class MiniMapController : MonoBehaviour
    {
        [SerializeField] 
        private GameObject player;

        private Transform playerTransform;

        private void Start()
        {
            playerTransform = player.transform;
        }

        /// <summary>
        /// LateUpdate runs after every Update, so the player's movement for this frame is already
        /// applied.
        /// </summary>
        private void LateUpdate()
        {
            transform.position = new Vector3
                (playerTransform.position.x, 
                    transform.position.y,
                    playerTransform.position.z);
        }
    }
}
