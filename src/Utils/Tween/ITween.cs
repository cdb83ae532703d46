/*
 * Declares a tween that callers can start and stop.
 */
using UnityEngine;

namespace Utils.Tween
{
    public interface ITween
    {
        void StartTween();
        void StopTween();
    }
}
