// Stand-in for the Autodesk.AutoCAD.Runtime namespace of AutoCAD's .NET API (AutoCAD itself can't
// run here): the extension entry point and the command attribute a host looks for.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>Implemented by a plug-in; the host calls Initialize when it loads the plug-in.</summary>
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    [Flags]
    public enum CommandFlags
    {
        Modal = 0,
        Session = 0x200000,
    }

    /// <summary>Marks a static method as a command that the host registers under its name.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName, CommandFlags flags)
        {
            GlobalName = globalName;
            Flags = flags;
        }

        public string GlobalName { get; private set; }
        public CommandFlags Flags { get; private set; }
    }
}

namespace Autodesk.AutoCAD.Windows
{
    // Stand-in: AutoCAD's Windows namespace, imported by the plug-in; nothing of it is used, and
    // this type only makes the namespace exist.
    static class NamespaceMarker
    {
    }
}
