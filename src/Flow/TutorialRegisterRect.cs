using Rentetor.Tools.GUI;
using Rentetor.Tools.References;
using Sirenix.OdinInspector;
using UnityEngine;


namespace Rentetor.Tools.Tutorials.Flow
{    
    /// <summary>
    /// Menu and file names match TutorialStateProxyTable, so this asset shows under that menu
    /// entry.
    /// </summary>
    [CreateAssetMenu(
        menuName = "Rentetor/Tutorials/" + nameof(TutorialStateProxyTable),
        fileName = "TutorialStateProxyTable.table.asset")]
    public class TutorialRegisterRect : TutorialStateProxy
    {
        [SerializeField]
        private RectProviderReference _reference;
        [SerializeReference]
        private IRectProvider _provider;
        
        protected override void Activate(TutorialStateContext context) => Register(true);
        protected override void Deactivate(TutorialStateContext context) => Register(false);
        protected override void UpdateController(TutorialStateContext context)
        { }

        private void Register(bool toggle) => _reference.RegisterObject(_provider, toggle);
    }
}
