/*
 * Keeps one pooled TutorialTooltipItem for each active TutorialConditionalTooltip. While enabled
 * it registers with the factory, which turns tooltips on and off through Spawn. A container
 * CanvasFade is snapped visible when an item is added and hidden once the pool has no items in
 * use.
 */
using System.Collections;
using System.Collections.Generic;
using Rentetor.Helpers.Coroutines;
using Rentetor.Tools.GUI;
using UnityEngine;

namespace Rentetor.Tools.Tutorials
{
    [AddComponentMenu("Rentetor/Tutorials/" + nameof(TutorialTooltipSpawner))]
    internal class TutorialTooltipSpawner : MonoBehaviour
    {
        [SerializeField] private TutorialFactory _factory;
        [SerializeField] private TutorialTooltipPooler _pooler;
        [SerializeField] private CanvasFade   _fade;
        /************************************************/

        private Dictionary<TutorialConditionalTooltip, TutorialTooltipItem> _items;
        /// <summary>
        /// Created on first access.
        /// </summary>
        private Dictionary<TutorialConditionalTooltip, TutorialTooltipItem> Items => _items ??= new Dictionary<TutorialConditionalTooltip, TutorialTooltipItem>();

        /************************************************/

        internal void Spawn(TutorialConditionalTooltip tooltip, bool toggle)
        {
            var activeItems = Items;
            var hasItem = activeItems.TryGetValue(tooltip, out var item);
            if (!toggle)
            {
                if (hasItem)
                {
                    // Removed from the map before the fade-out finishes, so a new Spawn for the
                    // same tooltip during the fade gets a fresh item.
                    activeItems.Remove(tooltip);
                    CoroutineHelper.StartCoroutine(FadeOutAndRelease(item));
                }
                return;
            }
            
            // Only a new item fades in; for an item already in the map, the calls below just
            // refresh it.
            if (!hasItem) 
            {
                item = _pooler.Get();
                activeItems.Add(tooltip, item);
                // The container is snapped visible at once, while the item fades in on its own.
                _fade.FadeImmediate(true);
                CoroutineHelper.StartCoroutine(item.Fade(true));
            }
            
            // For example, a prefab named "Item" and a tooltip named "Intro" give "Item (Instance)
            // Intro".
            var name = _pooler.Prefab.name + " (Instance) " + tooltip.name;
            item.SetValue(tooltip);
            item.name = name;
        }
        
        /************************************************/

        private void OnEnable()
        {
            Register(true);
        }

        /************************************************/

        private void OnDisable()
        {
            Register(false);
        }
        
        /************************************************/

        private void Register(bool toggle)
        {
            _factory.RegisterTooltipSpawner(this, toggle);
        }

        /************************************************/

        private IEnumerator FadeOutAndRelease(TutorialTooltipItem tooltip)
        {
            // Waits for the item's fade-out to finish before returning it to the pool.
            yield return tooltip.ReleaseTooltip();
            _pooler.Free(tooltip);
            // The container hides only when no pooled item remains in use.
            if (_pooler.UsedCount <= 0)
                _fade.FadeImmediate(false);
        }
        
        /************************************************/
        /************************************************/

        [System.Serializable]
        private class TutorialTooltipPooler : BehaviourPooler<TutorialTooltipItem>
        {
            
            /// <summary>
            /// Concrete subclass of BehaviourPooler, serialized as the _pooler field; initialCount
            /// is passed straight to the base.
            /// </summary>
            public TutorialTooltipPooler(int initialCount) : base(initialCount)
            {
            }
        }
    }
}
