/*
 * Turns cursor bytes into a Cursor by writing them to a temporary file, loading that file through
 * the native user32 call, then deleting the file.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;

namespace PelcoPlugin.Objects
{
    public static class CursorHelper
    {
        [DllImport("user32.dll")]
        private static extern System.IntPtr LoadCursorFromFile(string fileName);

        public static Cursor Load(byte[] cursorResource)
        {
            var fileName = Path.GetTempFileName();
            File.WriteAllBytes(fileName, cursorResource);
            var cursor = new Cursor(LoadCursorFromFile(fileName));
            File.Delete(fileName);
            return cursor;
        }

    }
}
