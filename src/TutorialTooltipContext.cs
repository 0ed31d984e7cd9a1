/*
 * Keeps the factory's tooltip state in two lists: tooltips that are registered and tooltips that
 * are spawned. The registered list accepts repeated adds, so one tooltip can count several times.
 * Both lists are created lazily. Removals and queries go through the raw fields, so they allocate
 * nothing when nothing was ever added.
 */
using System.Collections.Generic;
using Rentetor.Tools.Collection;
using UnityEngine;

namespace Rentetor.Tools.Tutorials
{
    public class TutorialTooltipContext
    {
        private List<TutorialConditionalTooltip> _tooltips;
        private List<TutorialConditionalTooltip> _spawned;

        private List<TutorialConditionalTooltip> Tooltips => _tooltips ?? (_tooltips = new List<TutorialConditionalTooltip>());
        private List<TutorialConditionalTooltip> Spawned => _spawned ?? (_spawned = new List<TutorialConditionalTooltip>());

        
        /// <summary>
        /// Returns the live list rather than a copy, so callers see later changes.
        /// </summary>
        public IEnumerable<TutorialConditionalTooltip> GetTooltips()
        {
            return Tooltips;
        }
        
        /// <summary>
        /// Returns the live list rather than a copy. The factory iterates it while calling a
        /// spawner, so that spawner must not change the spawned state during the loop.
        /// </summary>
        public IEnumerable<TutorialConditionalTooltip> GetSpawned()
        {
            return Spawned;
        }

        public void Add(TutorialConditionalTooltip tooltip)
        {
            Tooltips.Add(tooltip);
        }

        /// <summary>
        /// Removes one occurrence only, so a tooltip added twice still passes Contains after one
        /// Remove.
        /// </summary>
        public void Remove(TutorialConditionalTooltip tooltip)
        {
            _tooltips?.Remove(tooltip);
        }
        /// <summary>
        /// Removes every entry at once.
        /// </summary>
        public void RemoveAll(TutorialConditionalTooltip tooltip)
        {
            _tooltips?.RemoveAll(tooltip);
        }

        public bool Contains(TutorialConditionalTooltip tooltip)
        {
            return _tooltips.SafeContains(tooltip);
        }
        
        /// <summary>
        /// True adds the tooltip to the spawned list, and false removes it. Removal on a list never
        /// created does nothing.
        /// </summary>
        public void Spawn(TutorialConditionalTooltip tooltip, bool toggle)
        {
            if (toggle)
            {
                Spawned.AddNotNullNoDuplicate(tooltip);
            }
            else
            {
                _spawned?.Remove(tooltip);
            }
        }

        public bool IsSpawned(TutorialConditionalTooltip tooltip)
        {
            return _spawned.SafeContains(tooltip);
        }
    }
}
