/*
 * While its tutorial step is active, swaps one navigable (the reference) for another (the
 * provider) inside the navigation context that holds it, and reverses the swap when the context is
 * released. Context registration, select and push events go through TryOverride, while changes to
 * either reference go through ForceOverride.
 */
using System;
using Rentetor.Tools.Navigation;
using UnityEngine;

namespace Rentetor.Tools.Tutorials.Flow
{
    [CreateAssetMenu(
        menuName = "Rentetor/Tutorials/" + nameof(TutorialOverrideNavigableState),
        fileName = "TutorialOverrideNavigableState.tuto.state.asset")]
    public class TutorialOverrideNavigableState : TutorialStateProxy, INavigationContextView, INavigationView, INavigableSelect, INavigableGroupPush
    {
        [SerializeField]
        private NavigationManager _manager;
        [SerializeField]
        private NavigableReference _reference;
        [SerializeField]
        private NavigableReference _provider;
        
        private Action _onChangeCallback;
        /// <summary>
        /// Cached so that listening and stopping use the same delegate instance, without a new
        /// allocation each time.
        /// </summary>
        private Action OnChangeCallback => _onChangeCallback ?? (_onChangeCallback = OnChange);

        protected override void Activate(TutorialStateContext context) => Register(true);
        protected override void Deactivate(TutorialStateContext context) => Register(false);

        #region FSM Flow

        /// <summary>
        /// Left empty because the override is driven by navigation callbacks and reference changes,
        /// not by per-frame updates.
        /// </summary>
        protected override void UpdateController(TutorialStateContext context)
        { }

        #endregion
        
        #region View

        public void RegisterContext(NavigationContext context)
        {
            TryOverride(context);
            context.RegisterView(this);
        }

        public void UnRegisterContext(NavigationContext context)
        {
            context.UnRegisterView(this);
            // Restoring pops the provider and selects the reference again, which reverses the swap
            // made in TryOverride.
            TryRestore(context);
        }
        
        public void OnSelect(NavigationContext context) => TryOverride(context);
        public void OnPush(NavigationContext context) => TryOverride(context);

        #endregion

        #region Utils

        private void Register(bool toggle)
        {
            _manager.Register(this, toggle);

            _reference.Listen(this, OnChangeCallback, toggle);
            _provider.Listen(this, OnChangeCallback, toggle);
        }

        private void OnChange() => ForceOverride();

        private void TryOverride(NavigationContext context) => TryOverride(context, _reference.SafeGetObject(), _provider.SafeGetObject());
        private void TryRestore(NavigationContext context)
        {
            context.Pop(_provider.SafeGetObject());
            context.Select(_reference.SafeGetObject());
        }

        private void TryOverride(NavigationContext context, ANavigable reference, ANavigable overrider)
        {
            // When the reference is absent and the provider is not yet present, the provider is
            // slipped beneath the current entries: everything is drained into temp, the provider
            // is pushed, then temp is pushed back from its end. Example: draining yields C, B, A,
            // so the pushes are provider, A, B, C.
            if (!context.Contains(reference))
            {
                // If the provider is already in the context, the swap has already been made, so
                // nothing is pushed.
                if (context.Contains(overrider)) return;
                using (PoolableList<INavigable>.Pool(out var temp))
                {
                    context.Pop(out INavigable last);
                    while (last.SafeIsNotNull())
                    {
                        temp.Add(last);
                        context.Pop(out last);
                    }
            
                    context.Push(overrider);
                    
                    for (int i = temp.Count - 1; i >= 0; i--)
                    {
                        context.Push(temp[i]);
                    }
                }
                return;
            }
            context.Pop(reference);
            context.Select(overrider);
        }

        private void ForceOverride()
        {
            ANavigable reference = _reference.SafeGetObject();
            ANavigable overrider = _provider.SafeGetObject();

            if (reference == overrider) return;
            
            // First looks for a manager context that holds the reference; if none does, a context
            // that already holds the provider means the swap stands.
            if (_manager.TryGetContext(reference, out NavigationContext context))
            {
                context.Pop(reference);
                context.Select(overrider);
                return;
            }
            if (_manager.TryGetContext(overrider, out context)) return;
            if (context == null)
            {
                Debug.LogError($"[{name}]You try to override the navigable {reference.GetName()} with {overrider.GetName()} but you can't found a proper context.", this);
                return;
            }
            context.Select(overrider);
        }
        
        #endregion
    }
}
