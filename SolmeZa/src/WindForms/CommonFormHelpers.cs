/*
 * A base form that turns on debug logging in the user's application-data folder when constructed
 * and cleans it up when the application exits. It also formats version numbers according to their
 * revision tier.
 */
using System;
using System.Windows.Forms;
using SolmeZa;

namespace SolmeZa.WindForms
{	
	public class CommonFormHelpers : Form
	{
		public CommonFormHelpers()
		{
            DebugLogging.EnableLogging(Application.UserAppDataPath);
            Application.ApplicationExit += OnApplicationExit;
        }

        public static string WindowVersionString(Version myVersion, string appName)
        {
            return appName + " " + VersionString(myVersion);
        }

        public bool IsReleaseVersion(Version myVersion)
        {
            // Uses the same 3000 threshold that VersionString treats as a release.
            return myVersion.Revision >= 3000;
        }

        public static string VersionString(Version myVersion)
        {
            string status = "Alpha, Internal use only";
            bool isReleaseOrHigher = false;

            // Revisions of 3000 or more are releases, 2000 to 2999 are Beta, and anything lower
            // keeps the Alpha text.
            if (myVersion.Revision >= 3000)
            {                
                status = "";
                isReleaseOrHigher = true;
            }
            else if (myVersion.Revision >= 2000)
            {
                status = "Beta";
            }

            // For example, 1.2.3.2500 gives "1.2.3.2500 Beta", while 1.2.3.3100 gives "1.2.3" with
            // no revision or status.
            return myVersion.Major.ToString() + "." + myVersion.Minor.ToString() + "." + myVersion.Build.ToString() + (!isReleaseOrHigher ? "." + myVersion.MinorRevision.ToString() + " " + status : "" );
        }
		
        protected  void OnApplicationExit(object sender, EventArgs e)
        {
            DebugLogging.CleanUp();
        }
		
        public void Activate(bool restoreIfMinimized)
        {
            // A minimized window is set back to Normal before the base Activate runs.
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Normal;
            }
            
            base.Activate();
        }

	}
}
