/*
 * Declares an asset table type with Tutorial keys and FlowPostProcess values. It adds no members
 * of its own.
 */
using UnityEngine;
using Rentetor.Tools.Tables.Generic;
using Rentetor.Tools.FSM;
using Rentetor.Tools.Utils;

namespace Rentetor.Tools.Tutorials.Flow
{
    [CreateAssetMenu(fileName = "TutorialPerformFlowTable.table.asset", menuName = Tutorial.MenuName + "TutorialPerformFlowTable")]
    public class TutorialPerformFlowTable : AssetTable<Tutorial, FlowPostProcess>
    {}
}
