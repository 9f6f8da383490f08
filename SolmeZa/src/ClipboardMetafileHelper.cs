using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace SolmeZa
{
    /// <summary>
    /// Puts a chart drawn into an enhanced metafile on the clipboard, so that it pastes as a
    /// scalable picture. That needs the Win32 clipboard and GDI: elsewhere (Mono on Linux, whose
    /// metafiles can't be played back) nothing is copied, the log says so and the result is false.
    /// </summary>
    public static class ClipboardMetafileHelper
    {
        private const uint CF_ENHMETAFILE = 14;

        [DllImport("user32.dll")]
        private static extern bool OpenClipboard(IntPtr hWndNewOwner);

        [DllImport("user32.dll")]
        private static extern bool EmptyClipboard();

        [DllImport("user32.dll")]
        private static extern IntPtr SetClipboardData(uint uFormat, IntPtr hMem);

        [DllImport("user32.dll")]
        private static extern bool CloseClipboard();

        [DllImport("gdi32.dll")]
        private static extern IntPtr CopyEnhMetaFile(IntPtr hemfSrc, string lpszFile);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteEnhMetaFile(IntPtr hemf);

        /// <summary>
        /// True when the picture is on the clipboard, owned by the window hWnd.
        /// </summary>
        public static bool PutEnhMetafileOnClipboard(IntPtr hWnd, Metafile metafile)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                DebugAssertError.LogEvent(EventE.Warning, IssueLevelE.Warning, "No Win32 clipboard: the metafile was not copied");
                return false;
            }

            bool result = false;
            IntPtr hEmf = metafile.GetHenhmetafile();
            if (hEmf != IntPtr.Zero)
            {
                // The clipboard owns a copy; the handle taken from the metafile is freed here.
                IntPtr hEmfCopy = CopyEnhMetaFile(hEmf, null);
                if (hEmfCopy != IntPtr.Zero && OpenClipboard(hWnd))
                {
                    if (EmptyClipboard())
                    {
                        result = SetClipboardData(CF_ENHMETAFILE, hEmfCopy) == hEmfCopy;
                    }
                    CloseClipboard();
                }
                DeleteEnhMetaFile(hEmf);
            }
            return result;
        }
    }
}
