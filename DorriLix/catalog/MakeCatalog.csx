// Writes Catalog.cat, the catalog that ships with the program, in the format Category.FromFile
// reads: a GZip-compressed BinaryFormatter of a Category.
// Run from this folder after a build: csharp MakeCatalog.csx
LoadAssembly("../bin/Debug/net48/FenneRex.dll");
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;
using FenneRex;

static class Make
{
public static ValveDiameter Diameter(string name, double intake, double discharge, double cost, double rating, params string[] options)
{
    // Air flow in m3/h against pressure differential in bar: intake under vacuum, discharge under pressure.
    var d = new ValveDiameter { Name = name, Cost = cost, PressureRating = rating,
        KIF = new PerformanceCurve(-0.5, intake, -0.1, intake * 0.6, 0, 0),
        FKDF = new PerformanceCurve(0, 0, 0.1, discharge * 0.5, 1, discharge) };
    d.Options.AddRange(options);
    return d;
}
}

var catalog = new Category { Name = "Catalog", Status = CategoryStatus.Open };
var air = new Category { Name = "Air valves", Status = CategoryStatus.Open };
var combination = new Valve { Name = "Combination air valve", LIBID = "AV-C" };
combination.Diameters.Add(Make.Diameter("2\"", 600, 400, 300, 16, "Combination", "Threaded_2inch", "Composite", "Nominal", "Short_version"));
combination.Diameters.Add(Make.Diameter("3\"", 1500, 900, 450, 16, "Combination", "Flanged_3inch", "Iron", "Nominal", "Long_version", "NS"));
combination.Diameters.Add(Make.Diameter("4\"", 3000, 1800, 700, 25, "Combination", "Flanged_4inch", "Iron", "Non_nominal", "D040", "Underground", "NS", "Dynamic"));
var release = new Valve { Name = "Air release valve", LIBID = "AV-R" };
release.Diameters.Add(Make.Diameter("1\"", 60, 60, 120, 16, "Air_Release", "Threaded_2inch", "Stainless_Steel", "Nominal"));
release.Diameters.Add(Make.Diameter("2\"", 250, 200, 200, 40, "Air_Release", "Flanged_2inch", "Stainless_Steel_and_Composite", "Nominal"));
var breaker = new Valve { Name = "Vacuum breaker", LIBID = "VB-6" };
breaker.Diameters.Add(Make.Diameter("6\"", 6000, 50, 900, 16, "VB", "Flanged_6inch", "Cast_Covered_Composite"));
air.Accessories.Add(combination);
air.Accessories.Add(release);
air.Accessories.Add(breaker);

var accessories = new Category { Name = "Accessories", Status = CategoryStatus.Open };
accessories.Accessories.Add(new Pump { Name = "Pump", LIBID = "PMP", FlowRate = 100, Pressure = 5,
    Drawing = System.Text.Encoding.ASCII.GetBytes("POLYLINE 0,0 2,0 2,2 0,2 0,0\nPOLYLINE 0,0 2,2\n") });
accessories.Accessories.Add(new WaterTower { Name = "Water tower", LIBID = "WT", WaterLevel = 150 });
accessories.Accessories.Add(new IsolatingValve { Name = "Isolating valve", LIBID = "IV", HeadLossCoefficient = 0.2 });
accessories.Accessories.Add(new CheckValve { Name = "Check valve", LIBID = "CV", HeadLossCoefficient = 1.5 });
accessories.Accessories.Add(new DrainageValve { Name = "Drainage valve", LIBID = "DV", Diameter = 100 });

catalog.Categories.Add(air);
catalog.Categories.Add(accessories);

using (var gz = new GZipStream(File.Create("../Catalog.cat"), CompressionMode.Compress))
    new BinaryFormatter().Serialize(gz, catalog);
Console.WriteLine("Catalog.cat written");
