/*
 * Turns the value held by a reference into a tutorial step condition and keeps the last accepted
 * value in Registered. When locked, a rejected change is written back so the reference keeps the
 * accepted value. The concrete class accepts values by membership in a list.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Rentetor.Tools.Extensions;
using Rentetor.Tools.GUI;
using Rentetor.Tools.References;
using UnityEngine;

namespace Rentetor.Tools.Tutorials.Flow
{
    internal abstract class ATutorialReferenceCondition<T, TReference> : TutorialValidatorCondition
        where TReference : Object, IReference<T>
    {
        [SerializeField]
        private TReference _reference;
        [SerializeField]
        private bool _lockReference;
        
        protected abstract bool Evaluate(T value);
        
        protected T Registered { get; private set; }

        protected override void UpdateController(TutorialStateContext context)
        {
            _reference.TryGetValue(out T current);
            if (current.SafeEquals(Registered)) return;

            // A registered value that no longer passes is dropped. Then a first passing value is
            // adopted and validation is requested, an unlocked change is adopted without
            // validation, and a locked change is reverted on the reference before validation is
            // requested.
            if (!Evaluate(Registered)) Registered = default;
            if (Registered.SafeEquals(default) && Evaluate(current))
            {
                Registered = current;
                CallUpdateFSM();
                context.RequestValidate();
                return;
            }
            if (!_lockReference)
            {
                Registered = current;
                CallUpdateFSM();
                return;
            }
            _reference.SafeSetValue(Registered);
            CallUpdateFSM();
            context.RequestValidate();
        }
        
        protected override void Activate(TutorialStateContext context)
        {
            Registered = _reference.SafeGetValue();
            // With the lock on, a starting value that fails is cleared on the reference as well.
            if (_lockReference && !Evaluate(Registered))
            {
                Registered = default;
                _reference.SafeSetValue(Registered);
            }
            
            base.Activate(context);
        }

        public sealed override bool Evaluate()
        {
            return Evaluate(_reference.SafeGetValue());
        }

        protected override void Deactivate(TutorialStateContext context)
        {
            base.Deactivate(context);
            Registered = default;
        }
    }
    
    internal class TutorialReferenceCondition<T, TReference> : ATutorialReferenceCondition<T, TReference>
        where TReference : Reference<T>
    {
        [SerializeField]
        private List<T> _entries;
        [SerializeField]
        private bool _include = true;

        protected override bool Evaluate(T value)
        {
            // Example: with entries {2, 5} and value 5, the result is true when _include is set
            // and false when it is cleared.
            return _entries.Contains(value) == _include;
        }
    }
}
