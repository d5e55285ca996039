/*
 * Starts the Windows Forms application: enables visual styles, registers the DevExpress bonus
 * skins and applies a default skin, then runs Form1 on the STA thread until it closes.
 */
using System;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.UserSkins;


namespace AuroraConfig
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            BonusSkins.Register();
            UserLookAndFeel.Default.SetSkinStyle("DevExpress Style");

            // Only Windows version 6.2 switches to the Metropolis skin.
            if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 2)
            {
                UserLookAndFeel.Default.SetSkinStyle("Metropolis");
            }
            

            Application.Run(new Form1());
        }
    }
}
