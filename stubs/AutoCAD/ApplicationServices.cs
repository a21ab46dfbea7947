// Stand-in for the Autodesk.AutoCAD.ApplicationServices namespaces of AutoCAD's .NET API: the
// application, its documents and their locks. A modeless dialog runs until it closes; alerts and
// messages go to the console.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public enum DocumentLockMode
    {
        NotLocked = 0,
        Write = 1,
        ProtectedAutoWrite = 2,
        Read = 4,
        ExclusiveWrite = 8,
        AutoWrite = 16,
    }

    /// <summary>Nothing else writes to the stand-in's drawings, so a lock holds nothing.</summary>
    public class DocumentLock : IDisposable
    {
        internal DocumentLock()
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>An open drawing with its command line editor.</summary>
    public class Document
    {
        public Document(Database database)
        {
            Database = database;
            Editor = new Editor();
        }

        public Database Database { get; }
        public Editor Editor { get; }
        public DocumentLock LockDocument(DocumentLockMode lockMode, string globalCommandName, string localCommandName, bool promptIfFails)
        {
            return new DocumentLock();
        }
    }

    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; set; }
    }

    public static class Application
    {
        /// <summary>The partial menus loaded, by name.</summary>
        public static readonly List<string> PartialMenus = new List<string>();

        public static void LoadPartialMenu(string fileName)
        {
            PartialMenus.Add(fileName);
        }

        public static void ShowModelessDialog(Form formToShow)
        {
            System.Windows.Forms.Application.Run(formToShow);
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        static readonly DocumentCollection documents = new DocumentCollection();

        public static DocumentCollection DocumentManager { get { return documents; } }

        public static void ShowAlertDialog(string message)
        {
            Console.WriteLine(message);
        }
    }
}
