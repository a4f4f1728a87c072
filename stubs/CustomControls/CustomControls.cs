// Stand-in for the host's CustomControls namespace: IfxCtl, the host's control library set-up
// that the designer window calls before it builds its controls.
namespace CustomControls
{
    public static class IfxCtl
    {
        /// <summary>The folder the host's programs and libraries run from.</summary>
        public static string PlatformPath { get; set; }

        /// <summary>
        /// Registers the control library's icons with the host. The stand-in has no icons (they are
        /// blank placeholders), so there is nothing to register.
        /// </summary>
        public static void RegisterIcons()
        {
        }
    }
}
