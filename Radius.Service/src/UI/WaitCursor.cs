/*
 * Shows a wait cursor for the lifetime of an instance, usually a using block, and puts the earlier
 * cursor back on dispose.
 */
using System;
using System.Windows.Forms;

namespace Radius.Service.UI {
    internal class WaitCursor : IDisposable {
        private readonly Cursor oldCursor;

        public WaitCursor() {
            oldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            // Turns on the wait cursor for every open form of the application, not only the
            // current cursor value.
            Application.UseWaitCursor = true;
        }
        public void Dispose() {
            Cursor.Current = oldCursor;
            Application.UseWaitCursor = false;
        }
    }
}
