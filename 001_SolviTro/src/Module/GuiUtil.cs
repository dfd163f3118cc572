/*
 * Turns painting of a WinForms control off and back on through WM_SETREDRAW, so that many changes
 * to it draw only once.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SolviTro.Module
{
    public static class GuiUtil
    {
        public const int WM_SETREDRAW = 0x000B;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        public static void BeginUpdate(Control control)
        {
            SendMessage(control.Handle, WM_SETREDRAW, 0, 0);
        }

        public static void EndUpdate(Control control)
        {
            SendMessage(control.Handle, WM_SETREDRAW, 1, 0);
            // Redraw was off, so changes made in the meantime were never painted; Refresh repaints
            // the control at once.
            control.Refresh();
        }
    }
}
