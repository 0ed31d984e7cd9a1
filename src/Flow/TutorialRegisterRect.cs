/*
 * Activate and Deactivate both go through one toggled RegisterObject call on the reference, and
 * there is no per-update work.
 */
using Rentetor.Tools.GUI;
using Rentetor.Tools.References;
using Sirenix.OdinInspector;
using UnityEngine;


namespace Rentetor.Tools.Tutorials.Flow
{    
    /// <summary>
    /// Registers its rect provider on the reference while its step is active.
    /// </summary>
    [CreateAssetMenu(
        menuName = "Rentetor/Tutorials/" + nameof(TutorialRegisterRect),
        fileName = "TutorialRegisterRect.tuto.state.asset")]
    public class TutorialRegisterRect : TutorialStateProxy
    {
        [SerializeField]
        private RectProviderReference _reference;
        /// <summary>
        /// SerializeReference lets the inspector store any concrete IRectProvider implementation in
        /// this interface-typed field.
        /// </summary>
        [SerializeReference]
        private IRectProvider _provider;
        
        protected override void Activate(TutorialStateContext context) => Register(true);
        protected override void Deactivate(TutorialStateContext context) => Register(false);
        /// <summary>
        /// Nothing happens per update; the registration alone is the step's effect.
        /// </summary>
        protected override void UpdateController(TutorialStateContext context)
        { }

        private void Register(bool toggle) => _reference.RegisterObject(_provider, toggle);
    }
}
