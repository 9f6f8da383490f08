// Stand-in for the outside SoftwareUpdateLibrary, whose update server can't be had. It reads a
// version feed (a plist whose <key> is the product id and whose next <string> is the newest
// version, an optional second <string> the download address) from the file or http address on
// this machine that the environment setting SOFTWARE_UPDATE_FEED gives; with no setting there is
// no feed, and the address the program names is never called. It tells whether a newer version
// is there; it downloads and installs nothing.
using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using System.Xml;

namespace SoftwareUpdateLibrary
{
    public enum CheckFrequency { Daily = 0, Weekly = 1, Monthly = 2 }

    public class CheckForUpDatesParameters
    {
        public bool CheckForUpdates { get; set; }
        public DateTime LastCheckedDate { get; set; }
        public CheckFrequency Frequency2Check { get; set; }

        public CheckForUpDatesParameters(bool checkForUpdates, DateTime lastChecked, int frequency)
        {
            CheckForUpdates = checkForUpdates;
            LastCheckedDate = lastChecked;
            Frequency2Check = (CheckFrequency)frequency;
        }
    }

    public interface SoftwareUpdateI
    {
        CheckForUpDatesParameters UpdateParameterI();
        void ShowPreferenceWindow(Form owner);
        void CheckForUpdate(Form owner, bool userAsked);
        bool TimeToCheckForUpdates(Form owner);
    }

    public class SoftwareUpdate : SoftwareUpdateI
    {
        public const string FeedSetting = "SOFTWARE_UPDATE_FEED";
        readonly string mProduct;
        readonly Version mVersion;
        readonly CheckForUpDatesParameters mParameters;
        readonly Icon mIcon;

        /// <summary>
        /// url is the maker's feed address; the stand-in reads the feed that FeedSetting names instead.
        /// </summary>
        public SoftwareUpdate(string productId, string version, string url, CheckForUpDatesParameters p, Icon icon, string language)
        {
            mProduct = productId;
            mVersion = new Version(version);
            mParameters = p;
            mIcon = icon;
        }

        public CheckForUpDatesParameters UpdateParameterI() { return mParameters; }

        public bool TimeToCheckForUpdates(Form owner)
        {
            if (!mParameters.CheckForUpdates)
                return false;
            DateTime last = mParameters.LastCheckedDate;
            DateTime next = mParameters.Frequency2Check == CheckFrequency.Daily ? last.AddDays(1)
                : mParameters.Frequency2Check == CheckFrequency.Weekly ? last.AddDays(7) : last.AddMonths(1);
            return DateTime.Now >= next;
        }

        /// <summary>
        /// Returns the newest version the feed lists for this product and its download address,
        /// or null when the feed does not list the product.
        /// </summary>
        private Version NewestVersion(string feed, out string download)
        {
            download = null;
            var doc = new XmlDocument();
            if (feed.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                using (var client = new WebClient())
                    doc.LoadXml(client.DownloadString(feed));
            else
                doc.Load(feed);
            foreach (XmlNode key in doc.GetElementsByTagName("key"))
            {
                if (key.InnerText.Trim() != mProduct)
                    continue;
                XmlNode value = key.NextSibling;
                XmlNode link = value == null ? null : value.NextSibling;
                if (link != null && link.Name == "string")
                    download = link.InnerText.Trim();
                return value == null ? null : new Version(value.InnerText.Trim());
            }
            return null;
        }

        /// <summary>
        /// A check the user asked for always answers; an automatic one speaks only of a newer version.
        /// </summary>
        public void CheckForUpdate(Form owner, bool userAsked)
        {
            string feed = Environment.GetEnvironmentVariable(FeedSetting);
            string message;
            try
            {
                if (string.IsNullOrEmpty(feed))
                {
                    message = "No update feed is set (" + FeedSetting + ").";
                }
                else
                {
                    string download;
                    Version newest = NewestVersion(feed, out download);
                    mParameters.LastCheckedDate = DateTime.Now;
                    if (newest != null && newest > mVersion)
                    {
                        MessageBox.Show(owner, "Version " + newest + " is available (you have " + mVersion + ")."
                            + (download == null ? "" : "\n" + download), "Software update", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    message = "You have the latest version (" + mVersion + ").";
                }
            }
            catch (Exception ex)
            {
                message = "The update feed could not be read:\n" + ex.Message;
            }
            if (userAsked)
                MessageBox.Show(owner, message, "Software update", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public void ShowPreferenceWindow(Form owner)
        {
            using (var dlg = new UpdatePreferences(mParameters, mIcon))
            {
                dlg.ShowDialog(owner);
            }
        }
    }
}
