/*
 * A serializable value reference over Tutorial, backed by TutorialReference. The chain step uses
 * it to read the previous step.
 */
using Rentetor.Tools.Values;

namespace Rentetor.Tools.Tutorials
{
    [System.Serializable]
    public class TutorialValueRef : ValueReference<Tutorial, TutorialReference>
    {
        public TutorialValueRef(Tutorial value) : base(value)
        {
        }
    }
}
