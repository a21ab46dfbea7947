/*
 * Exercises the pipeline library without any window. A catalog and a three-station project are
 * built in code, and the project's stations are cut into sections. Each section is analysed with
 * Analize, then given catalog valves with Process, and the tests check the resulting flows, heads
 * and accessories. Every test runs Analize on all sections before any Process call. Further tests
 * cover performance curves, cloning, catalog files read back through GZip and BinaryFormatter, the
 * property-grid converters, range checks on project ratios and the unit tables.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using FenneRex;
using Xunit;

namespace Tests
{
    public class LibraryTests
    {
        /// <summary>A catalog of two air valves, one of them non-slam, built in code.</summary>
        public static Category TestCatalog()
        {
            var cat = new Category { Name = "Catalog" };
            var air = new Category { Name = "Air valves" };
            cat.Categories.Add(air);
            var small = new Valve { Name = "Small", LIBID = "AV-1" };
            // KIF runs from 400 at -0.5 down to 0 at 0, so beyond -0.5 it stays flat at 400; FKDF
            // rises from 0 at 0 to 300 at 1.
            small.Diameters.Add(new ValveDiameter { Name = "2\"", Cost = 100, PressureRating = 16, KIF = new PerformanceCurve(-0.5, 400, 0, 0), FKDF = new PerformanceCurve(0, 0, 1, 300) });
            var large = new Valve { Name = "Large", LIBID = "AV-2" };
            var d = new ValveDiameter { Name = "6\"", Cost = 500, PressureRating = 16, KIF = new PerformanceCurve(-0.5, 3000, 0, 0), FKDF = new PerformanceCurve(0, 0, 1, 2000) };
            // Only the large valve's diameter carries the NS option, which the file test filters
            // on.
            d.Options.Add("NS");
            large.Diameters.Add(d);
            air.Accessories.Add(small);
            air.Accessories.Add(large);
            // The pump sits at the top level while the valves sit inside the Air valves
            // subcategory, so name and id lookups must search both levels.
            cat.Accessories.Add(new Pump { Name = "Pump", LIBID = "P-1" });
            return cat;
        }

        /// <summary>A 500 mm pipe over a peak: 100 m up 20 m, then 500 m down 30 m.</summary>
        public static Project PeakProject(Project p = null)
        {
            // Passing a project lets the caller preset options, such as feet for elevations,
            // before the stations are added.
            p = p ?? new Project(null);
            var a = new Station(p) { StationID = "A", Distance = 0, Elevation = 100 };
            // Only station A carries settings: a 500 mm diameter and a maximum negative pressure
            // of 4, which matches the -4 at which valve curves are read later.
            a.Settings.Add(new Station.DiameterProperty(500));
            a.Settings.Add(new Station.MaximumNegativePressureProperty(4));
            p.Stations.Add(a);
            // B is the peak: 20 above A and 30 above C, with 500 of distance on each side.
            p.Stations.Add(new Station(p) { StationID = "B", Distance = 500, Elevation = 120 });
            p.Stations.Add(new Station(p) { StationID = "C", Distance = 1000, Elevation = 90 });
            return p;
        }

        [Fact]
        public void PeakGetsValvesCoveringItsRuptureFlow()
        {
            var p = PeakProject();
            // An empty station list yields no sections.
            Assert.Empty(new Project(null).Stations.Sections(p));
            // Both predicates accept everything, so every valve diameter in the catalog becomes a
            // candidate element.
            var elements = TestCatalog().Where(v => true).AsValveElements(d => true).ToList();
            var sections = p.Stations.Sections(p).ToList();
            foreach (var s in sections) s.Analize(p, true);
            foreach (var s in sections) s.Process(p, elements, true);

            Assert.Equal(2, sections.Count);
            // Three stations give two sections, linked in order through next.
            Assert.Same(sections[1], sections[0].next);
            // Half the cross-section of a 0.5 m pipe: 0.5 × π × 0.25² ≈ 0.0982.
            Assert.Equal(0.5 * Math.PI * 0.25 * 0.25, sections[0].QFill, 6);
            // The rupture flow scales with the square root of the section's elevation change: the
            // 20 m rise gives about 0.210, and the 30 m drop on the next line gives about 0.257.
            Assert.Equal(2.086971255 * 0.15 * 0.15 * Math.Sqrt(20), sections[0].QAnalysis.Rupture, 6);
            Assert.Equal(2.086971255 * 0.15 * 0.15 * Math.Sqrt(30), sections[1].QAnalysis.Rupture, 6);
            // The second section's flow analysis text begins with Rupture.
            Assert.StartsWith("Rupture", sections[1].QAnalysis.ToString());

            // Valves go only to the peak station B; stations A and C must stay empty.
            var valves = p.Stations[1].Accessories.OfType<Valve>().ToList();
            Assert.NotEmpty(valves);
            Assert.All(valves, v => { Assert.True(v.IsFromAnalysis); Assert.NotNull(v.SelectedDiameter); });
            // Each KIF is read at -4, past its -0.5 end, so it is flat: 400/3600 ≈ 0.111 for the
            // small valve and 3000/3600 ≈ 0.833 for the large one, and the chosen valves together
            // must reach the 0.257 rupture flow.
            Assert.True(valves.Sum(v => v.SelectedDiameter.KIF.Evaluate(-4) / 3600) >= sections[1].QAnalysis.Rupture);
            Assert.Empty(p.Stations[0].Accessories);
            Assert.Empty(p.Stations[2].Accessories);
            // The first valve's debug log mentions Intake.
            Assert.Contains("Intake", valves[0].Debug);
        }

        [Fact]
        public void PumpAddsFlowAndHeadAndGetsDischargeValves()
        {
            var p = PeakProject();
            // The pump's flow of 100 becomes 0.1 in QOperating, and its pressure of 5 becomes 5 /
            // 0.0980665 ≈ 50.99 of head.
            p.Stations[0].Accessories.Add(new Pump { Name = "Pump", FlowRate = 100, Pressure = 5 });
            // The tower's level of 150 over B's elevation of 120 gives the second section its 30
            // of head.
            p.Stations[1].Accessories.Add(new WaterTower { Name = "Tower", WaterLevel = 150 });
            var elements = TestCatalog().Where(v => true).AsValveElements(d => true).ToList();
            var sections = p.Stations.Sections(p).ToList();
            foreach (var s in sections) s.Analize(p, false);

            Assert.Equal(0.1, sections[0].QOperating, 6);
            Assert.Equal(5 / 0.0980665, sections[0].Head, 6);
            Assert.Equal(30, sections[1].Head, 6);
            Assert.True(sections[0].VelocityHeadLoss > 0);

            // Only the first section, which holds the pump, is processed; it places a special
            // valve directly after the pump in station A's accessory list.
            sections[0].Process(p, elements, false);
            var pumpIndex = p.Stations[0].Accessories.IndexOf(p.Stations[0].Accessories.OfType<Pump>().Single());
            var valve = Assert.IsType<Valve>(p.Stations[0].Accessories[pumpIndex + 1]);
            Assert.True(valve.IsSpecial);
        }

        [Fact]
        public void DrainageValveAndIsolatingValveSetTheirFlows()
        {
            var p = PeakProject();
            // Rupture analysis is off, so only the drainage and water column separation flows are
            // checked.
            p.AnalysisTypes.Rupture = false;
            // A 100 mm drain gives 2.086971255 × 0.1² × √20 ≈ 0.0933, the same form as the rupture
            // flow with 0.1 in place of 0.15.
            p.Stations[0].Accessories.Add(new DrainageValve { Name = "Drain", Diameter = 100 });
            // The pump's flow of 50 appears as 0.05 for water column separation; with no pump
            // pressure and a gate of coefficient 0.2, the first section's head ends below zero.
            p.Stations[0].Accessories.Add(new Pump { Name = "Pump", FlowRate = 50 });
            p.Stations[0].Accessories.Add(new IsolatingValve { Name = "Gate", HeadLossCoefficient = 0.2 });
            var sections = p.Stations.Sections(p).ToList();
            foreach (var s in sections) s.Analize(p, false);

            Assert.Equal(2.086971255 * 0.1 * 0.1 * Math.Sqrt(20), sections[0].QAnalysis.Drainage, 6);
            Assert.Equal(0.05, sections[0].QAnalysis.WaterColumnSeparation, 6);
            Assert.True(sections[0].Head < 0);
        }

        [Fact]
        public void DrainageAndRuptureFlowsAreTheSameWithElevationsInFeet()
        {
            var metric = PeakProject();
            // Same geometry, but this project reads its elevations as feet.
            var feet = PeakProject(new Project(null) { ElevationUnits = Measurement.DistanceUnits.Feet });
            foreach (var p in new[] { metric, feet })
            {
                p.Stations[0].Accessories.Add(new DrainageValve { Name = "Upstream drain", Diameter = 100 });
                p.Stations[2].Accessories.Add(new DrainageValve { Name = "Downstream drain", Diameter = 100 });
            }
            // Multiplying by 3.280839895 turns each metre elevation into feet, so both projects
            // describe the same pipe.
            foreach (var s in feet.Stations)
                s.Elevation *= 3.280839895;
            var inMeters = metric.Stations.Sections(metric).ToList();
            var inFeet = feet.Stations.Sections(feet).ToList();
            foreach (var s in inMeters) s.Analize(metric, false);
            foreach (var s in inFeet) s.Analize(feet, false);

            // With drains at A and C, both sections have a drainage flow, and the feet project
            // must convert back to match the metric flows to six places.
            for (int i = 0; i < 2; i++)
            {
                Assert.True(inMeters[i].QAnalysis.Drainage > 0);
                Assert.Equal(inMeters[i].QAnalysis.Drainage, inFeet[i].QAnalysis.Drainage, 6);
                Assert.Equal(inMeters[i].QAnalysis.Rupture, inFeet[i].QAnalysis.Rupture, 6);
            }
        }

        [Fact]
        public void NoCandidateLeavesAPlaceholderWithItsIcon()
        {
            var p = PeakProject();
            var sections = p.Stations.Sections(p).ToList();
            foreach (var s in sections) s.Analize(p, false);
            // An empty candidate list still leaves exactly one valve at the peak: a not-found
            // placeholder that carries an icon.
            sections[0].Process(p, new Section.ValveElement[0], false);
            var v = Assert.IsType<Valve>(p.Stations[1].Accessories.Single());
            Assert.Equal("No sutable valve was found", v.Name);
            Assert.NotNull(v.Icon);
        }

        [Fact]
        public void CloneSharesNoAnalysisState()
        {
            var v = new Valve { Name = "V" };
            // The clone gets its own debug log and flag, so changing them must leave the
            // original's Debug empty and IsFromAnalysis false.
            var c = (Valve)v.Clone();
            c.AddDebug("x");
            c.IsFromAnalysis = true;
            Assert.Equal("", v.Debug);
            Assert.False(v.IsFromAnalysis);
            // DisplayText shows the library id in brackets after the name.
            Assert.Equal("V [L]", new Accessory { Name = "V", LIBID = "L" }.DisplayText);
        }

        [Fact]
        public void CurveInterpolatesBetweenPointsAndIsFlatPastThem()
        {
            // The points are (1, 100) and (0, 0): halfway gives 50, and beyond either end the
            // nearer point's value holds.
            var c = new PerformanceCurve(1, 100, 0, 0);
            Assert.Equal(50, c.Evaluate(0.5), 6);
            Assert.Equal(0, c.Evaluate(-3));
            Assert.Equal(100, c.Evaluate(4));
        }

        [Fact]
        public void CategoryLoadsFromGZipFileWithProgress()
        {
            string path = Path.GetTempFileName();
            try
            {
                // The catalog file is a BinaryFormatter graph inside a GZip stream; disposing the
                // stream closes the file before it is read back.
                using (var gz = new GZipStream(File.Create(path), CompressionMode.Compress))
                    new BinaryFormatter().Serialize(gz, TestCatalog());
                int last = -1;
                object state = null;
                // The callback keeps only the last report, which must be 100, with the loading
                // message as its user state.
                var cat = Category.FromFile(path, (s, e) => { last = e.ProgressPercentage; state = e.UserState; });
                Assert.NotNull(cat);
                Assert.Equal(100, last);
                Assert.Equal("Loading catalog file...", state);
                // The lookups reach valves inside the Air valves subcategory as well as the
                // top-level pump, and an unknown name gives null.
                Assert.IsType<Valve>(cat.FindByLibId("AV-2"));
                Assert.Equal("AV-1", cat.FindByName("Small").LIBID);
                Assert.Equal("P-1", cat.FindByName("Pump").LIBID);
                Assert.Null(cat.FindByName("None"));
                // Only the large valve's 6" diameter has the NS option, so exactly one element
                // results, and its FKDF at 1 is the curve's end value, 2000.
                Assert.Equal(2000, cat.Where(v => v.Name == "Large").AsValveElements(d => d.HasOption("NS")).Single().diameter.FKDF.Evaluate(1));

                // A catalog that holds an accessory type from this test assembly is refused with
                // null.
                var foreign = TestCatalog();
                foreign.Accessories.Add(new ForeignAccessory());
                using (var gz = new GZipStream(File.Create(path), CompressionMode.Compress))
                    new BinaryFormatter().Serialize(gz, foreign);
                // A null progress callback is accepted.
                Assert.Null(Category.FromFile(path, null));

                // Plain text and a missing file both give null, not an exception.
                File.WriteAllText(path, "not a catalog");
                Assert.Null(Category.FromFile(path, null));
                Assert.Null(Category.FromFile(path + ".missing", null));
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void ConvertersShowAndReadBackTheirText()
        {
            // Each converter must turn its value into display text and read that same text back.
            var yesNo = new FenneRex.DataBase.YesNoTypeConverter();
            Assert.Equal("Yes", yesNo.ConvertToString(true));
            Assert.Equal(false, yesNo.ConvertFromString("No"));

            var units = new Measurement.UnitsConverter(typeof(Measurement.FlowUnits));
            Assert.Equal("Meters³/hour", units.ConvertToString(Measurement.FlowUnits.Meters3_hour));
            Assert.Equal(Measurement.FlowUnits.Meters3_hour, units.ConvertFromString("Meters³/hour"));

            // The enum converter shows Flanged_2inch as Flanged 2".
            var enums = new Project.CustomEnumConverter(typeof(Project.ProjectPreferences.ConnectionSizes));
            Assert.Equal("Flanged 2\"", enums.ConvertToString(Project.ProjectPreferences.ConnectionSizes.Flanged_2inch));
            Assert.Equal(Project.ProjectPreferences.ConnectionSizes.Flanged_2inch, enums.ConvertFromString("Flanged 2\""));

            var p = new Project(null);
            // MaxSpacing's converter is given a context carrying the project, and it formats 500
            // with two decimals and the unit name; reading back needs no context and accepts a
            // number followed by an abbreviation.
            var spacing = TypeDescriptor.GetProperties(p)["MaxSpacing"];
            Assert.Equal("500.00 Meter", spacing.Converter.ConvertTo(new Context(p, spacing), null, 500.0, typeof(string)));
            Assert.Equal(12.5, spacing.Converter.ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, "12.5 m"));
        }

        /// <summary>
        /// Declared here so that the catalog reader meets an Accessory subclass from outside the
        /// library.
        /// </summary>
        [Serializable]
        class ForeignAccessory : Accessory { }

        /// <summary>
        /// A minimal ITypeDescriptorContext that supplies only the instance and the property;
        /// services and change notifications do nothing.
        /// </summary>
        class Context : ITypeDescriptorContext
        {
            public Context(object instance, PropertyDescriptor pd) { Instance = instance; PropertyDescriptor = pd; }
            public IContainer Container => null;
            public object Instance { get; }
            public PropertyDescriptor PropertyDescriptor { get; }
            public object GetService(Type serviceType) => null;
            public bool OnComponentChanging() => true;
            public void OnComponentChanged() { }
        }

        [Fact]
        public void ProjectRatiosRejectValuesOutOfRangeAndKeepTheOld()
        {
            int changes = 0;
            // The callback counts change notifications.
            var p = new Project(s => changes++);
            // A rejected value throws, keeps the old value (50 for BurstRatio) and sends no
            // notification; 100 lies inside RuptureRatio's range, so it notifies once and marks
            // the project dirty.
            Assert.Throws<ArgumentOutOfRangeException>(() => p.BurstRatio = 0);
            Assert.Throws<ArgumentOutOfRangeException>(() => p.RuptureRatio = 101);
            Assert.Equal(50, p.BurstRatio);
            Assert.Equal(0, changes);
            p.RuptureRatio = 100;
            Assert.Equal(1, changes);
            Assert.True(p.IsDirty);
            // All four analysis types are on by default and print as a flags list.
            Assert.Equal("FillRate, Drainage, Rupture, WaterColumnSeparation", p.AnalysisTypes.ToString());
        }

        [Fact]
        public void MeasureTablesAgreeWithTheConverterUnits()
        {
            // Nine distance units are listed, with Feet abbreviated as ft.
            Assert.Equal(9, Measurement.Measure.Distance.Count);
            Assert.Equal("ft", Measurement.Measure.Distance["Feet"].Abbreviation);
            // The Measure tables must agree with MeasureConvert.Units: feet share one multiplier,
            // and the flow table's Meters3/hour is the converter's factor divided by 1000.
            Assert.Equal(Measurement.MeasureConvert.Units[Measurement.DistanceUnits.Feet], Measurement.Measure.Distance["Feet"].Multiplier);
            Assert.Equal(Measurement.MeasureConvert.Units[Measurement.FlowUnits.Meters3_hour] / 1000, Measurement.Measure.Flow["Meters3/hour"].Multiplier, 6);
            // Converting to inches and back returns the input.
            Assert.Equal(2.5, 2.5.ToMeasureUnit(Measurement.DiameterUnits.Inch).FromMeasureUnit(Measurement.DiameterUnits.Inch), 9);
            // The pressure factors chain: the Pascal factor times the table's Kilograms/Meter2
            // multiplier equals the converter's Kilograms_Meter2 factor.
            Assert.Equal(Measurement.MeasureConvert.Units[Measurement.PressureUnits.Pascal] * Measurement.Measure.Pressure["Kilograms/Meter2"].Multiplier, Measurement.MeasureConvert.Units[Measurement.PressureUnits.Kilograms_Meter2], 3);
            // Joules/Centimeter is one hundredth of Joules/Meter.
            Assert.Equal(Measurement.Measure.Force["Joules/Meter"].Multiplier / 100, Measurement.Measure.Force["Joules/Centimeter"].Multiplier, 9);
            var flow = Measurement.Measure.Flow.Values;
            // Flow units must have unique codes and unique abbreviations.
            Assert.Equal(flow.Count, flow.Select(u => u.Code).Distinct().Count());
            Assert.Equal(flow.Count, flow.Select(u => u.Abbreviation).Distinct().Count());
        }
    }
}
