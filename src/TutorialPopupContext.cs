/*
 * A pooled holder for the list of popups shown in one popup run. The list is created on first
 * access, and ResetElement clears it. Dispose returns the instance to the static pool.
 */
using System;
using System.Collections.Generic;
using Rentetor.Tools.Collection;
using UnityEngine;

namespace Rentetor.Tools.Tutorials
{
    public class TutorialPopupContext : IPoolable, IDisposable
    {
        private List<TutorialPopupAsset> _popups;
        
        public List<TutorialPopupAsset> Popups => _popups ?? (_popups = new List<TutorialPopupAsset>());

        public static TutorialPopupContext Pool(Tutorial tuto)
        {
            var context = StaticPooler<TutorialPopupContext>.Get();
            return context;
        }
        
        public void Prepare()
        {
        }

        public void ResetElement()
        {
            Popups.Clear();
        }

        public void Dispose()
        {
            StaticPooler.Free(this);
        }
    }
}
