using System.Drawing;

namespace SolmeZa.WindForms
{
    /// <summary>
    /// What the welcome center shows and the two choices it writes back: whether it opens at
    /// start-up, and the project home folder whose files it lists.
    /// </summary>
    public class WelComeCenterSettings
    {
        /// <param name="appIcon">the window's icon</param>
        /// <param name="fileIcon">shown beside each project file</param>
        /// <param name="fileExtension">project files' extension, without the dot</param>
        public WelComeCenterSettings(Icon appIcon, Icon fileIcon, string fileExtension,
                                     bool showWelcomeCenterOnStartUp, string welcomeCenterProjectHome)
        {
            AppIcon = appIcon;
            FileIcon = fileIcon;
            FileExtension = fileExtension;
            ShowWelcomeCenterOnStartUp = showWelcomeCenterOnStartUp;
            WelcomeCenterProjectHome = welcomeCenterProjectHome;
        }

        internal Icon AppIcon { get; private set; }
        internal Icon FileIcon { get; private set; }
        internal string FileExtension { get; private set; }

        public bool ShowWelcomeCenterOnStartUp { get; set; }
        public string WelcomeCenterProjectHome { get; set; }
    }
}
