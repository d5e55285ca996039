// Stand-in for DevExpress WinForms skins (DevExpress.BonusSkins and DevExpress.Utils, not served by any
// registry); only the members the project calls. Skins are a renderer: the chosen name is kept, nothing
// is drawn differently.

namespace DevExpress.UserSkins
{
    /// <summary>
    /// The bonus skin library.
    /// </summary>
    public static class BonusSkins
    {
        /// <summary>
        /// Makes the bonus skins available to SetSkinStyle; the stand-in has no skins to load.
        /// </summary>
        public static void Register()
        {
        }
    }
}

namespace DevExpress.LookAndFeel
{
    /// <summary>
    /// The look and feel that skinned controls follow.
    /// </summary>
    public class UserLookAndFeel
    {
        private static readonly UserLookAndFeel _default = new UserLookAndFeel();

        /// <summary>
        /// The application-wide look and feel.
        /// </summary>
        public static UserLookAndFeel Default
        {
            get
            {
                return _default;
            }
        }

        /// <summary>
        /// Gets the name of the skin in use.
        /// </summary>
        public string SkinName { get; private set; }

        /// <summary>
        /// Selects the skin with the given name.
        /// </summary>
        /// <param name="skinName">The skin name, e.g. "DevExpress Style".</param>
        public void SetSkinStyle(string skinName)
        {
            SkinName = skinName;
        }
    }
}
