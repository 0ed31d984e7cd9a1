/*
 * A tutorial asset whose unique id, string form and editor name are all its asset name, so that
 * name is the key written to save data.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace Rentetor.Tools.Tutorials
{
    [CreateAssetMenu(fileName = "Tutorial.tuto.asset", menuName = MenuName + "Tutorial")]
    public class Tutorial : RentetorScriptableObject, IUniqueId
    {
        public const string MenuName = "Rentetor/Tutorials/";
        
        public string UniqueId => name;
        public override string ToString() => UniqueId;
        public override string EditorName => UniqueId;
    }
}
