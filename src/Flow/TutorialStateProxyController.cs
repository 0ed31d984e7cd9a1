/*
 * Runs the proxies attached to the current tutorial step. Activation loads the step's proxies from
 * a table, creates a pooled TutorialStateContext and activates each proxy; every update ticks
 * them; deactivation tears them down and returns the context. Proxies request validation through
 * the context, and the controller then checks every condition proxy before it asks for the next
 * state.
 */
using System;
using System.Collections.Generic;
using Rentetor.Tools.Condition;
using Rentetor.Tools.Extensions;
using Rentetor.Tools.FSM;
using Rentetor.Tools.References;
using UnityEngine;

namespace Rentetor.Tools.Tutorials.Flow
{
    internal class TutorialStateProxyController : StateController
    {
        [SerializeField]
        private TutorialFactory _factory;
        [SerializeField]
        private TutorialReference _step;

        [SerializeField]
        private TutorialStateProxyTable _table;
        
        private TutorialStateContext _context;

        private List<TutorialStateProxy> _proxies;
        private List<TutorialStateProxy> Proxies => _proxies ?? (_proxies = new List<TutorialStateProxy>());

        protected override void Activate()
        {
            Tutorial tutorial = _step.SafeGetObject();
            List<TutorialStateProxy> proxies = Proxies;
            _table.Fill(tutorial, proxies);
            
            // Without proxies or a tutorial context nothing is activated, and the list is emptied
            // so that later updates and deactivation skip it.
            if (proxies.IsNullOrEmpty() || !_factory.TryGetTutorialContext(tutorial, out TutorialContext tutoContext))
            {
                proxies.Clear();
                return;
            }

            // A context left from an earlier activation is freed before it is replaced.
            if (_context != null) StaticPooler.Free(_context);
            _context = TutorialStateContext.Pool(tutoContext);
            _context.RegisterOnValidate(OnRequestValidateCallback, true);

            foreach (TutorialStateProxy state in proxies)
            {
                state.OnStateActivated(_context);
            }
        }

        protected override void UpdateController()
        {
            base.UpdateController();
            if (_context == null || _proxies.IsNullOrEmpty()) return;
            for (int i = 0; i < _proxies.Count; i++)
            {
                _proxies[i].OnStateUpdate(_context);
            }
        }

        protected override void Deactivate()
        {
            if (_context == null) return;
            // The context and its tutorial context are disposed only when the block ends, so
            // proxies still receive a filled context in OnStateDeactivated.
            using (TutorialStateContext context = _context)
            using (context.Tutorial)
            {
                // The callback is unsubscribed and the field cleared first, so validation requests
                // raised while proxies deactivate do not reach the controller.
                _context.RegisterOnValidate(OnRequestValidateCallback, false);
                _context = null;
                
                if(_proxies.IsNullOrEmpty()) return;

                foreach (TutorialStateProxy state in _proxies)
                {
                    state.OnStateDeactivated(context);
                }
                _proxies.Clear();
            }
        }

        protected override void CleanUp()
        { }

        #region Validate

        private Action _onRequestValidateCallback;

        /// <summary>
        /// One cached delegate serves both subscribe and unsubscribe, without a new allocation each
        /// time.
        /// </summary>
        private Action OnRequestValidateCallback => _onRequestValidateCallback ?? (_onRequestValidateCallback = OnRequestValidate);
        
        private void OnRequestValidate() => TryRequestValidate();
        /// <summary>
        /// The next state is requested only when every condition proxy passes.
        /// </summary>
        private bool TryRequestValidate() => Evaluate() && TryRequestNextState();
        
        private bool Evaluate()
        {
            // Having no proxies or no context counts as passing.
            if (_proxies.IsNullOrEmpty() || _context == null) return true;
            foreach (TutorialStateProxy proxy in _proxies)
            {
                // Cases are tried in order, and the first interface a proxy implements decides how
                // it is evaluated; a proxy that implements none of them counts as passing.
                switch (proxy)
                {
                    case ICondition<TutorialStateContext> contextCondition:
                        if (!contextCondition.Evaluate(_context)) return false;
                        break;
                    case ICondition<TutorialContext> tutoContextCondition:
                        if (!tutoContextCondition.Evaluate(_context?.Tutorial)) return false;
                        break;
                    case ICondition<Tutorial> tutoCondition:
                        if (!tutoCondition.Evaluate(_context?.Tutorial?.Tutorial)) return false;
                        break;
                    default:
                        if (proxy is ICondition condition && !condition.Evaluate()) return false;
                        break;
                }
            }
            return true;
        }
        
        #endregion

    }
}
