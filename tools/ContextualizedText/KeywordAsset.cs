namespace Rentetor.Tools.ContextualizedText
{
    /// <summary>
    /// A keyword of the contextualized texts; its id is what a text's link names.
    /// </summary>
    public class KeywordAsset : RentetorScriptableObject, IUniqueId
    {
        public string UniqueId => name;
    }
}
