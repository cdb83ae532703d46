using System.Collections;
using UnityEngine;

namespace Utility
{
    /// <summary>
    /// Runs an enumerator as a coroutine from the moment it is created, and can be stopped.
    /// </summary>
    public class Task
    {
        /// <summary>
        /// manual is true when the task was stopped, false when the enumerator ran out.
        /// </summary>
        public delegate void FinishedHandler(bool manual);

        public event FinishedHandler Finished;

        private readonly IEnumerator coroutine;
        private bool stopped;

        public Task(IEnumerator coroutine)
        {
            this.coroutine = coroutine;
            MonoBehaviourSingleton<TaskManager>.Instance.StartCoroutine(CallWrapper());
        }

        /// <summary>
        /// The wrapper ends the next time it resumes, and then Finished is raised.
        /// </summary>
        public void Stop()
        {
            stopped = true;
        }

        private IEnumerator CallWrapper()
        {
            while (!stopped && coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }

            Finished?.Invoke(stopped);
        }
    }

    /// <summary>
    /// Runs the coroutines of every Task.
    /// </summary>
    public class TaskManager : MonoBehaviourSingleton<TaskManager>
    {
    }
}
