using System.Collections.Generic;
using Rentetor.Tools.References;
using UnityEngine;

namespace Rentetor.Tools.Navigation
{
    public interface INavigable { }

    public abstract class ANavigable : MonoBehaviour, INavigable { }

    public class NavigableReference : Reference<ANavigable> { }

    /// <summary>
    /// A view of a navigation context: it hears the pushes and selections it takes.
    /// </summary>
    public interface INavigationView { }

    public interface INavigableSelect
    {
        void OnSelect(NavigationContext context);
    }

    public interface INavigableGroupPush
    {
        void OnPush(NavigationContext context);
    }

    public interface INavigationContextView
    {
        void RegisterContext(NavigationContext context);
        void UnRegisterContext(NavigationContext context);
    }

    /// <summary>
    /// A stack of navigables; the top one is selected.
    /// </summary>
    public class NavigationContext
    {
        private readonly List<INavigable> _stack = new List<INavigable>();
        private readonly List<INavigationView> _views = new List<INavigationView>();

        private INavigable Current => _stack.Count > 0 ? _stack[^1] : null;

        public bool Contains(INavigable navigable) => navigable != null && _stack.Contains(navigable);

        public void Push(INavigable navigable)
        {
            if (!MoveOnTop(navigable)) return;
            foreach (var view in _views.ToArray()) (view as INavigableGroupPush)?.OnPush(this);
        }

        public void Pop(INavigable navigable)
        {
            if (navigable != null) _stack.Remove(navigable);
        }

        /// <summary>
        /// Takes the top off; top is null when the stack is empty.
        /// </summary>
        public void Pop(out INavigable top)
        {
            top = Current;
            if (top != null) _stack.RemoveAt(_stack.Count - 1);
        }

        /// <summary>
        /// Puts navigable on top, adding it when missing, and selects it.
        /// </summary>
        public void Select(INavigable navigable)
        {
            if (!MoveOnTop(navigable)) return;
            foreach (var view in _views.ToArray()) (view as INavigableSelect)?.OnSelect(this);
        }

        public void RegisterView(INavigationView view) => _views.AddNotNullNoDuplicate(view);

        public void UnRegisterView(INavigationView view) => _views.Remove(view);

        private bool MoveOnTop(INavigable navigable)
        {
            if (navigable == null) return false;
            _stack.Remove(navigable);
            _stack.Add(navigable);
            return true;
        }
    }

    /// <summary>
    /// Keeps the contexts the game registers and introduces every context view to them.
    /// </summary>
    public class NavigationManager : RentetorScriptableObject
    {
        private readonly List<NavigationContext> _contexts = new List<NavigationContext>();
        private readonly List<INavigationContextView> _views = new List<INavigationContextView>();

        public void RegisterContext(NavigationContext context, bool toggle)
        {
            if (toggle) _contexts.AddNotNullNoDuplicate(context);
            else _contexts.Remove(context);
            foreach (var view in _views.ToArray())
            {
                if (toggle) view.RegisterContext(context);
                else view.UnRegisterContext(context);
            }
        }

        public void Register(INavigationContextView view, bool toggle)
        {
            if (toggle) _views.AddNotNullNoDuplicate(view);
            else _views.Remove(view);
            foreach (var context in _contexts.ToArray())
            {
                if (toggle) view.RegisterContext(context);
                else view.UnRegisterContext(context);
            }
        }

        /// <summary>
        /// True with the latest context holding navigable; else false with the latest context,
        /// null when there is none.
        /// </summary>
        public bool TryGetContext(INavigable navigable, out NavigationContext context)
        {
            context = _contexts.FindLast(c => c.Contains(navigable));
            if (context != null) return true;
            context = _contexts.SafeGet(_contexts.Count - 1);
            return false;
        }
    }
}
