/*
 * Provides the ariavcad command, which shows one shared modeless MainForm inside AutoCAD. It
 * reuses that form across calls and recreates it only after it has been disposed.
 */
using System;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;

namespace BravaVan
{
    class Commands
    {
        public static MainForm mainform = new MainForm();

        [CommandMethod("ariavcad",
            CommandFlags.Session)]
        public static void ariavcad()
        {
            try
            {
                if (mainform.IsDisposed)
                    mainform = new MainForm();
                if (!mainform.Visible)
                {
                    Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(mainform);
                }
                else
                {
                    // A form that is already visible may be minimized, so it is restored rather
                    // than shown again. Any exception appears as an alert dialog.
                    mainform.WindowState = FormWindowState.Normal;
                }
            }
            catch (System.Exception err)
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.
                    ShowAlertDialog(err.Message);
            }
        }

    }
}
