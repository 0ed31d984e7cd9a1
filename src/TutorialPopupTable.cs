/*
 * Table asset that maps a Tutorial to its TutorialPopupAsset; all of its behaviour comes from the
 * generic AssetTable.
 */
using Rentetor.Tools;
using Rentetor.Tools.Localization;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Rentetor.Tools.Tutorials
{
    [CreateAssetMenu(fileName = nameof(TutorialPopupTable) + ".table.asset",
        menuName = "Rentetor/Tutorials/" + nameof(TutorialPopupTable))]
    public class TutorialPopupTable : Rentetor.Tools.Tables.Generic.AssetTable<Tutorial, TutorialPopupAsset> 
    { }
}
