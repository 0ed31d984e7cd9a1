/*
 * A collection asset listing tutorials. The first-time-event processor checks membership in it
 * before marking a tutorial complete.
 */
using Rentetor.Tools.Tables;
using UnityEngine;
using UnityEngine.Assertions;

namespace Rentetor.Tools.Tutorials
{
    [CreateAssetMenu(fileName = "TutorialTable.table.asset", menuName = Tutorial.MenuName + "TutorialTable")]
    public class TutorialTable : ListCollectionAsset<Tutorial>
    {}
}
