/*
 * Null-checked helpers that skip the call when the fade or button is missing, a destroyed Unity
 * object included.
 */
namespace Rentetor.Tools.GUI
{
    public static class GuiExtensions
    {
        public static void SafeFade(this CanvasFade fade, bool visible)
        {
            if (fade != null) fade.Fade(visible);
        }

        public static void SafeSetInteractable(this LButton button, bool interactable)
        {
            if (button != null) button.interactable = interactable;
        }
    }
}
