/*
 * Keeps the profiles opened or saved as sub-items of a menu entry, newest first and at most eight.
 * Clicking one passes its full path to the open callback. The entry stays disabled until the first
 * path is added.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace C4DProfilerV2
{
    /// <summary>
    /// File menu entry listing the profiles opened or saved in this session, newest first; an item
    /// opens its file again.
    /// </summary>
    public class RecentFilesMenuItem : ToolStripMenuItem
    {
        private const int MaxItems = 8;
        private readonly Action<string> mOpen;

        public RecentFilesMenuItem(Action<string> open) : base("Recent Files")
        {
            mOpen = open;
            Name = "RecentsToolStripMenuItem";
            Enabled = false;
        }

        public void AddRecentItem(string path)
        {
            if (string.IsNullOrEmpty(path))
                return;
            foreach (ToolStripItem old in DropDownItems)
            {
                // Tag holds the full path and == compares it exactly. The break is required
                // because the collection was just changed inside the foreach.
                if ((string)old.Tag == path)
                {
                    DropDownItems.Remove(old);
                    break;
                }
            }
            ToolStripMenuItem item = new ToolStripMenuItem(Path.GetFileName(path)) { Tag = path, ToolTipText = path };
            item.Click += (sender, e) => mOpen(path);
            DropDownItems.Insert(0, item);
            // A ninth path inserted at 0 pushes the oldest entry to index 8, which is then
            // removed.
            while (DropDownItems.Count > MaxItems)
                DropDownItems.RemoveAt(MaxItems);
            Enabled = true;
        }
    }
}
