/*
 * Tab control whose tab strip is hidden at run time, while the designer still shows tabs for
 * editing pages.
 */
using System;
using System.Windows.Forms;

namespace Radius.Service.UI {
    internal class TabControlEx : TabControl {
        protected override void WndProc(ref Message m) {
            if (m.Msg == 0x1328 && !DesignMode) { // Hide tabs outside design mode -> TCM_ADJUSTRECT == 0x1328
                m.Result = (IntPtr)1;
                return;
            }

            // All other messages, and every message in design mode, get the standard handling.
            base.WndProc(ref m);
        }
    }
}
