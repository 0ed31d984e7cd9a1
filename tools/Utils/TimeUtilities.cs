/*
 * Chooses between Unity's scaled and unscaled frame time; any value but UnscaledDeltaTime yields
 * the scaled one.
 */
using UnityEngine;

namespace Rentetor.Tools.Utils
{
    public enum EDeltaTime
    {
        DeltaTime,
        UnscaledDeltaTime,
    }

    public static class TimeUtilities
    {
        public static float DeltaTime(EDeltaTime deltaTime) =>
            deltaTime == EDeltaTime.UnscaledDeltaTime ? Time.unscaledDeltaTime : Time.deltaTime;
    }
}
