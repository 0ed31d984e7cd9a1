using System.Collections;
using UnityEngine;

namespace Rentetor.Tools.GUI
{
    /// <summary>
    /// Fades a canvas group in or out over the duration, one step each frame.
    /// </summary>
    public class CanvasFade : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _group;
        [SerializeField] private float _duration = 0.2f;

        private bool _visible;

        private float Target => _visible ? 1f : 0f;

        public void Fade(bool visible)
        {
            _visible = visible;
            _group.blocksRaycasts = visible;
            // Nothing steps the alpha while disabled, so the target is taken at once.
            if (_duration <= 0f || !isActiveAndEnabled) FadeImmediate(visible);
        }

        public void FadeImmediate(bool visible)
        {
            _visible = visible;
            _group.blocksRaycasts = visible;
            _group.alpha = Target;
        }

        /// <summary>
        /// Ends once the alpha reaches the target, or when another fade takes over.
        /// </summary>
        public IEnumerator FadeRoutine(bool visible)
        {
            Fade(visible);
            while (_visible == visible && _group.alpha != Target) yield return null;
        }

        private void Awake() => _visible = _group.alpha > 0f;

        private void Update() => _group.alpha = Mathf.MoveTowards(_group.alpha, Target, Time.deltaTime / _duration);
    }
}
