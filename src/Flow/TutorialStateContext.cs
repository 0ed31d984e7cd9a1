/*
 * Pooled per-activation context that ties a step to its TutorialContext and passes validation
 * requests on to registered callbacks. Pool takes an instance from StaticPooler and sets the
 * tutorial; Dispose frees it, and ResetElement clears both fields.
 */
using System;
using UnityEngine;

namespace Rentetor.Tools.Tutorials.Flow
{
    public class TutorialStateContext : IPoolable, IDisposable
    {
        private TutorialContext _tutorial;
        private Action _onRequestValidate;

        public TutorialContext Tutorial
        {
            get => _tutorial;
            private set => _tutorial = value;
        }

        public static TutorialStateContext Pool(TutorialContext tuto)
        {
            TutorialStateContext context = StaticPooler<TutorialStateContext>.Get();
            context._tutorial = tuto;
            return context;
        }

        /// <summary>
        /// Null when no tutorial context is set.
        /// </summary>
        public override string ToString() => _tutorial?.Tutorial.Safe()?.UniqueId;

        #region Validate

        /// <summary>
        /// Does nothing when no callback is registered.
        /// </summary>
        public void RequestValidate() => _onRequestValidate?.Invoke();

        internal void RegisterOnValidate(Action callback, bool toggle)
        {
            if (toggle)
            {
                _onRequestValidate += callback;
                return;
            }
            _onRequestValidate -= callback;
        }

        #endregion

        #region Pool

        public void Prepare()
        { }

        public void ResetElement()
        {
            // Clearing the callbacks stops a reused instance from invoking the subscribers of its
            // previous use.
            _tutorial = null;
            _onRequestValidate = null;
        }

        public void Dispose() => StaticPooler.Free(this);

        #endregion
    }
}
