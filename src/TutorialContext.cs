/*
 * A pooled carrier for one tutorial, handed to condition computers and processors. Pool takes an
 * instance from the static pool and sets its tutorial. Dispose hands the instance back, so holders
 * must not keep using it afterwards.
 */
using System;
using Rentetor.Tools.Collection;
using UnityEngine;

namespace Rentetor.Tools.Tutorials
{
    public class TutorialContext : IPoolable, IDisposable
    {
        private Tutorial _tutorial;

        public Tutorial Tutorial
        {
            get => _tutorial;
            private set => _tutorial = value;
        }
        
        public static TutorialContext Pool(Tutorial tuto)
        {
            var context = StaticPooler<TutorialContext>.Get();
            context._tutorial = tuto;
            return context;
        }


        public override string ToString() => _tutorial?.UniqueId;

        public void Prepare()
        {}

        /// <summary>
        /// Clears the tutorial so a pooled instance does not keep the previous asset alive.
        /// </summary>
        public void ResetElement()
        {
            _tutorial = null;
        }

        public void Dispose()
        {
            StaticPooler.Free(this);
        }
    }
}
