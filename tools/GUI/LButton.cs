using System;
using UnityEngine.UI;

namespace Rentetor.Tools.GUI
{
    /// <summary>
    /// A button whose clicks reach the listeners only while it is interactable.
    /// </summary>
    public class LButton : Button
    {
        private Action _onClick;

        public void ListenClick(Action callback, bool toggle)
        {
            if (toggle) _onClick += callback;
            else _onClick -= callback;
        }

        protected override void Awake()
        {
            base.Awake();
            onClick.AddListener(OnClick);
        }

        private void OnClick() => _onClick?.Invoke();
    }
}
