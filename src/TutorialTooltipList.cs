/*
 * ScriptableObject list value that holds TutorialConditionalTooltip entries; all of its behaviour
 * comes from ListValue.
 */
using Rentetor.Tools.Localization;
using Sirenix.OdinInspector;
using UnityEngine;
using Values;

namespace Rentetor.Tools.Tutorials
{
    [CreateAssetMenu(fileName = nameof(TutorialTooltipList) + ".list.asset", 
         menuName = "Rentetor/Tutorials/" + nameof(TutorialTooltipList))]
    public class TutorialTooltipList : ListValue<TutorialConditionalTooltip> { }
}
