using System.Collections;

namespace Rentetor.Tools.Extensions
{
    public static class EnumeratorExtensions
    {
        /// <summary>
        /// A routine running first, then next; a null first gives next itself.
        /// </summary>
        public static IEnumerator Append(this IEnumerator first, IEnumerator next) => first == null ? next : Sequence(first, next);

        private static IEnumerator Sequence(IEnumerator first, IEnumerator next)
        {
            yield return first;
            yield return next;
        }
    }
}
