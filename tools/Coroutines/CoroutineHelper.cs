using System.Collections;
using UnityEngine;

namespace Rentetor.Helpers.Coroutines
{
    /// <summary>
    /// Runs routines for code that has no MonoBehaviour of its own, on a hidden one made on first
    /// use and kept across scene loads.
    /// </summary>
    public static class CoroutineHelper
    {
        private static Runner _runner;

        /// <summary>
        /// A routine that ends at once.
        /// </summary>
        public static IEnumerator Null
        {
            get { yield break; }
        }

        private static Runner Instance
        {
            get
            {
                if (_runner != null) return _runner;
                var host = new GameObject(nameof(CoroutineHelper));
                Object.DontDestroyOnLoad(host);
                return _runner = host.AddComponent<Runner>();
            }
        }

        public static Coroutine StartCoroutine(IEnumerator routine) => Instance.StartCoroutine(routine);

        private class Runner : MonoBehaviour { }
    }
}
