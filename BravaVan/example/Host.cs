// The example host: does AutoCAD's part for the plug-in with the stand-in API. It loads the
// plug-in, calls Initialize of its IExtensionApplication, registers its [CommandMethod] methods by
// name, opens the drawing named on its command line, then reads commands from standard input: a
// command's name runs it, LIST prints the model-space entities, QUIT ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace Host
{
    public static class Program
    {
        /// <summary>Initializes the plug-in and returns its commands by name.</summary>
        public static Dictionary<string, MethodInfo> Load(string pluginPath)
        {
            Assembly plugin = Assembly.LoadFrom(pluginPath);
            foreach (Type t in plugin.GetTypes().Where(t => typeof(IExtensionApplication).IsAssignableFrom(t) && !t.IsAbstract))
                ((IExtensionApplication)Activator.CreateInstance(t, true)).Initialize();
            return plugin.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                .Where(m => m.GetCustomAttribute<CommandMethodAttribute>() != null)
                .ToDictionary(m => m.GetCustomAttribute<CommandMethodAttribute>().GlobalName, m => m, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>Opens a drawing as the working database of the active document.</summary>
        public static void Open(string drawing)
        {
            var db = new Database(false, true);
            db.ReadDwgFile(Path.GetFullPath(drawing), FileShare.ReadWrite, false, "");
            HostApplicationServices.WorkingDatabase = db;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument = new Document(db);
        }

        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: Host.exe drawing [plug-in.dll]");
                return 2;
            }
            string plugin = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BravaVan.dll");
            var commands = Load(plugin);
            Open(args[0]);
            Console.WriteLine("Commands: " + String.Join(", ", commands.Keys) + ", LIST, QUIT");
            while (true)
            {
                Console.Write("Command: ");
                string line = Console.In.ReadLine();
                if (line == null || line.Trim().Equals("QUIT", StringComparison.OrdinalIgnoreCase))
                    return 0;
                line = line.Trim();
                Console.WriteLine(line);
                MethodInfo command;
                if (line.Equals("LIST", StringComparison.OrdinalIgnoreCase))
                    foreach (string entity in HostApplicationServices.WorkingDatabase.List())
                        Console.WriteLine(entity);
                else if (commands.TryGetValue(line, out command))
                    command.Invoke(null, null);
                else if (line.Length > 0)
                    Console.WriteLine("Unknown command: " + line);
            }
        }
    }
}
