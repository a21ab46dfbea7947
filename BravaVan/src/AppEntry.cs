/*
 * Loads the ARIAVCAD partial menu customization when AutoCAD initializes this extension; Terminate
 * needs no cleanup.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace BravaVan
{
    class AppEntry : IExtensionApplication
    {
        public void Initialize ()
        {
            string cuiName = "ARIAVCAD";
            Application.LoadPartialMenu(cuiName);
        }

        public void Terminate ()
        {
        }
    }
}
