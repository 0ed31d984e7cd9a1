/*
 * Persists which tutorials have finished their first-time event, as a list of unique id strings
 * serialized with Unity's JsonUtility. A tutorial counts as valid for its first-time event only
 * while its id is absent from that list. The data object is created on first access, replaced with
 * an empty one by Clear, and replaced by Deserialize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rentetor.Tools.Tutorials
{
    [CreateAssetMenu(fileName = "TutorialSaveData", menuName = Tutorial.MenuName + "TutorialSaveData")]
    public class TutorialSaveData : RentetorScriptableObject, ISaveable
    {
        [Serializable]
        private class Data
        {
            [SerializeField]
            private List<string> _completedIds;

            /// <summary>
            /// Created lazily, so data deserialized from JSON without the field still gives a
            /// usable empty list.
            /// </summary>
            public List<string> CompletedTutos =>
                _completedIds ?? (_completedIds = new List<string>());
        }

        #region Data

        /// <summary>
        /// Kept out of the asset's own serialization, so completion state lives only in the JSON
        /// passed through Serialize and Deserialize.
        /// </summary>
        [NonSerialized]
        private Data _data;

        private Data SaveData => _data ?? (_data = new Data());

        #endregion Data


        #region FTE

        internal bool GetIsValidFTE(string uniqueId)
        {
            return !GetIsCompletedFTE(uniqueId);
        }

        internal bool GetIsCompletedFTE(string uniqueId)
        {
            return SaveData.CompletedTutos.Contains(uniqueId);
        }

        internal void SetCompletedFTE(string uniqueId)
        {
            SaveData.CompletedTutos.AddNotNullNoDuplicate(uniqueId);
        }

        #endregion - - - - FTE


        #region ISaveable implementation

        public void Clear()
        {
            _data = new Data();
        }

        public string Serialize()
        {
            return JsonUtility.ToJson(SaveData);
        }

        public void Deserialize(string json)
        {
            _data = JsonUtility.FromJson<Data>(json);
        }

        #endregion ISaveable implementation
    }
}
