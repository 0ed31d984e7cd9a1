/*
 * A reference asset type holding a Tutorial, used by flow steps to share the current chain step.
 */
using Rentetor.Tools.References;
using UnityEngine;
using UnityEngine.Assertions;

namespace Rentetor.Tools.Tutorials
{
    [CreateAssetMenu(fileName = "TutorialReference.tuto.ref.asset", menuName = Tutorial.MenuName + "TutorialReference")]
    public class TutorialReference : Reference<Tutorial>
    {}
}
