/*
 * Passes when the referenced BoolValue currently equals the configured required value, so one
 * asset can require a flag to be either set or cleared.
 */
using Rentetor.Tools;
using Rentetor.Tools.Tables;
using Sirenix.OdinInspector;
using UnityEngine;
using Values;

namespace Rentetor.Tools.Tutorials
{
    [CreateAssetMenu(fileName = "BoolValueTutorialCondition.condition.asset",
        menuName = "Rentetor/Tutorials/BoolValueTutorialCondition")]
    public class BoolValueTutorialCondition : TutorialCondition
    {
        [SerializeField] private BoolValue _value;
        /// <summary>
        /// Defaults to true; set it to false to pass while the flag is off.
        /// </summary>
        [SerializeField] private bool _requiredValue = true;

        protected override bool Compute()
        {
            return _value.SafeGetValue() == _requiredValue;
        }
    }
}
