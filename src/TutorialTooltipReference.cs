/*
 * Reference asset pointing at a TutorialTooltipAsset; TutorialTooltipValueRef names it as its
 * reference type, and all of its behaviour comes from Reference.
 */
using Rentetor.Tools.Tables;
using Rentetor.Tools.Tables.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using Values;

namespace Rentetor.Tools.Tutorials
{
    [CreateAssetMenu(fileName = nameof(TutorialTooltipReference) + ".reference.asset",
        menuName = "Rentetor/Tutorials/" + nameof(TutorialTooltipReference))]
    internal class TutorialTooltipReference : Rentetor.Tools.References.Reference<TutorialTooltipAsset> { }
}
