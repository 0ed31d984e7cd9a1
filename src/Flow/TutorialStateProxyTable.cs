/*
 * Asset table keyed by Tutorial with TutorialStateProxy values, from which the proxy controller
 * fills a step's proxies.
 */
using Rentetor.Tools.Tables.Generic;
using UnityEngine;

namespace Rentetor.Tools.Tutorials.Flow
{
    [CreateAssetMenu(
        menuName = "Rentetor/Tutorials/" + nameof(TutorialStateProxyTable),
        fileName = "TutorialStateProxyTable.table.asset")]
    public class TutorialStateProxyTable : AssetListTable<Tutorial, TutorialStateProxy>
    { }
}
