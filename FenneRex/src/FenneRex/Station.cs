/*
 * Describes one station along a pipeline profile, plus helpers that turn an ordered list of
 * stations into analysis sections, plot lines and catalog lookups. A Station keeps user-edited
 * values (ID, distance, elevation, description, accessories, section settings) and calls its
 * Project's OnChanged whenever one of them changes. Analysis results such as head, running
 * distance, stat and debug text are written without notification and wiped by ClearAnalysis. Two
 * collection editors reshape the property-grid dialogs through reflection on non-public
 * CollectionForm members. The SectionProperty types carry per-section values such as a diameter or
 * a Hazen-Williams coefficient derived from pipe material and age.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;

namespace FenneRex
{
    /// <summary>
    /// Serialized together with its accessories and settings; the debug text is excluded and
    /// therefore comes back null after loading.
    /// </summary>
    [Serializable]
    public class Station
    {
        string id = "";
        /// <summary>
        /// Owner that every notifying setter and accessory-collection change reports to through
        /// OnChanged.
        /// </summary>
        Project project;
        ObservableCollection<Accessory> accessories;
        List<SectionProperty> settings;
        /// <summary>
        /// Two analysis values per station. GradeLine treats slot 0 as the head arriving at the
        /// station and slot 1 as the head leaving it, and a value of 0 there means no result.
        /// </summary>
        double[] head = new double[2];
        double distance;
        double elevation;
        double stat;
        string description = "";
        bool isfromanalisys;
        double runningdist;
        /// <summary>
        /// Skipped by serialization, so a loaded station starts with null here; AddDebug and
        /// DebugInfo both tolerate that.
        /// </summary>
        [NonSerialized]
        List<string> debugInfo = new List<string>();

        /// <summary>
        /// The project must not be null, because every notifying setter and the accessories change
        /// handler call project.OnChanged.
        /// </summary>
        public Station(Project project)
        {
            this.project = project;
        }

        [CustomerBrowsable()]
        public string StationID
        {
            get { return id; }
            // Assigning marks the project changed even when the new ID equals the old one.
            set { 
                id = value;
                project.OnChanged();
            }
        }
        
        /// <summary>
        /// Example: a station with ID "12" shows as "Station [12]".
        /// </summary>
        public override string ToString()
        {
            return String.Format("Station [{0}]",id);
        }
        [CustomerBrowsable()]
        [TypeConverter(typeof(NumberWithUnitsConverter))]
        public double Distance
        {
            get { return distance; }
            // Distance along the profile is the x coordinate used by GradeLine and StaticLine.
            set {
                distance = value;
                project.OnChanged();
            }
        }
        /// <summary>
        /// Filled in by analysis rather than by the user, so it neither shows in the grid nor
        /// notifies the project.
        /// </summary>
        [Browsable(false)]
        public double RunningDistance
        {
            get { return runningdist; }
            set
            {
                runningdist = value;
            }
        }
        /// <summary>
        /// Analysis value that StaticLine plots as the y coordinate at this station's distance.
        /// </summary>
        [Browsable(false)]
        public double Stat
        {
            get { return stat; }
            set
            {
                stat = value;
            }
        }
        [TypeConverter(typeof(NumberWithUnitsConverter))]
        [CustomerBrowsable()]
        public double Elevation
        {
            get { return elevation; }
            set {
                // Elevation is the base y value that GradeLine adds the converted head to.
                elevation = value;
                project.OnChanged();
            }
        }

        public bool IsFromAnalisys
        {
            get { return isfromanalisys; }
            set { isfromanalisys = value; }
        }

        [CustomerBrowsable()]
        public string Description
        {
            get { return description; }
            set {
                description = value;
                project.OnChanged();
            }
        }

        [Browsable(false)]
        public string LongDescription
        {
            get
            {
                // Numbers are fixed-point: two decimals for distance, elevation and running
                // distance, four for the incoming head and three for the outgoing head. Example:
                // ID "A", distance 100, elevation 12.5, running distance 100, heads 3 and 2.5
                // produce "Station: A\nDistance: 100.00\nElevation: 12.50\nRunning distance:
                // 100.00,\nHeading: 3.0000|2.500\n\n", followed by any debug lines.
                String result = string.Format("Station: {0}\nDistance: {1:F2}\nElevation: {2:F2}\nRunning distance: {3:F2},\nHeading: {4:F4}|{5:F3}\n\n", 
                    id,
                    distance,
                    elevation,
                    runningdist,
					Head(0),
					Head(1));
                result += this.DebugInfo;
                return result;
            }
        }

        /// <summary>
        /// Editor for the station's accessory list. It lets existing accessories be inspected and
        /// edited but hides the means of adding new ones.
        /// </summary>
        public class AccessoryCollectionEditor : CollectionEditor
        {
            public AccessoryCollectionEditor(Type type)
                : base(type)
            { }

            protected override CollectionForm CreateCollectionForm()
            {
                //ask the base form for its dialog
                CollectionForm formDialog = base.CreateCollectionForm();
                Type formType = formDialog.GetType();

                //We need to disable the ADD button so people don't insert pointless valves
                //because valves are allowed to be placed on Pipelines ONLY.
                FieldInfo fi = formType.GetField("addButton", BindingFlags.NonPublic | BindingFlags.Instance);
                // Each reflection lookup is guarded, so if the dialog has no member of that name
                // the tweak is skipped and the standard dialog is shown.
                if (fi != null)
                {
                    Button addbutton = (Button)fi.GetValue(formDialog);
                    addbutton.Enabled = false;
                    addbutton.Visible = false;
                }

                //turn on/off the toolbar of the property grid
                fi = formType.GetField("propertyBrowser", BindingFlags.NonPublic | BindingFlags.Instance);
                // Turns on the grid's toolbar and description pane, then themes the grid with a
                // professional renderer using TanColorTable.
                if (fi != null)
                {
                    PropertyGrid propGrid = (PropertyGrid)fi.GetValue(formDialog);
                    if (propGrid != null)
                    {
                        propGrid.ToolbarVisible = true;
                        propGrid.HelpVisible = true;

                        //theme the property grid
                        Type t = propGrid.GetType();
                        PropertyInfo renderer = t.GetProperty("ToolStripRenderer", BindingFlags.Instance | BindingFlags.NonPublic);
                        // ToolStripRenderer is a non-public property; if it is not found, the grid
                        // keeps its default look.
                        if (renderer != null)
                        {
                            renderer.SetValue(propGrid, new ToolStripProfessionalRenderer(new TanColorTable()), null);
                        }

                        // Only properties whose CustomerBrowsable flag is true are listed in this
                        // dialog's grid, so members marked CustomerBrowsable(false), such as
                        // PipeAge, stay hidden here.
                        propGrid.BrowsableAttributes = new AttributeCollection(new CustomerBrowsableAttribute(true));
                    }
                }
                return formDialog;
            }
        }

        [CustomerBrowsable()]
        [Editor(typeof(AccessoryCollectionEditor), typeof(UITypeEditor))]
        public ObservableCollection<Accessory> Accessories
        {
            get
            {
                // Created and subscribed on first read, so changes to the list reach
                // project.OnChanged from the start.
                if (accessories == null)
                {
                    accessories = new ObservableCollection<Accessory>();
                    accessories.CollectionChanged += accessories_CollectionChanged;
                }
                
                return accessories;
            }
            set
            {
                accessories = value;
                // Removing before adding keeps the handler attached exactly once, even when the
                // same collection is assigned again.
                accessories.CollectionChanged -= accessories_CollectionChanged;
                accessories.CollectionChanged += accessories_CollectionChanged;
            }
        }

        /// <summary>
        /// Any add, remove, replace, move or reset in the list marks the project changed.
        /// </summary>
        void accessories_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            project.OnChanged();
        }

        /// <summary>
        /// Runs after deserialization and reattaches the change handler to a loaded list, so edits
        /// to a loaded station still notify the project.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            if (accessories != null)
                accessories.CollectionChanged += accessories_CollectionChanged;
        }

        /// <summary>
        /// A string instead of a list of sectionproperty so we can be //Browsable(false).
        /// </summary>
        public string SectionDescription
        {
            get
            {
                // With no settings the result is the empty string.
                if (Settings.Count > 0)
                {
                    string result = "";
                    foreach (SectionProperty s in Settings)
                    {
                        // Each entry is the setting's name, ": ", its value and " ,". Example: a
                        // diameter of 0.3 and a coefficient of 145 give "Section Diameter: 0.3
                        // ,Pipe Material: 145 ," before trimming.
                        result += s.ToString() + ": " + s.Value + " ,";
                    }
                    // TrimEnd removes only the trailing comma, so the space before it remains:
                    // "Section Diameter: 0.3 ,Pipe Material: 145 ".
                    return result.TrimEnd(',');
                }
                else
                    return "";
            }
        }

        /// <summary>
        /// Editor for a station's section settings. Its Add button becomes a drop-down split
        /// button, and each kind of setting can be added once at most.
        /// </summary>
        public class SectionPropertyCollectionEditor : CollectionEditor
        {
            private ContextMenuStrip addDownMenu = null;
            private CollectionForm form;
            private ListBox listBox;

            public SectionPropertyCollectionEditor(Type type)
                : base(type)
            { }

            /// <summary>
            /// The order of these types fixes the order of the add drop-down items, and the
            /// renaming and enabling code below depends on index 0 being diameter, 1 the
            /// Hazen-Williams coefficient and 2 the maximum negative pressure.
            /// </summary>
            protected override Type[] CreateNewItemTypes()
            {
                return new Type[] {
                    typeof(DiameterProperty), 
                    typeof(HazenWilliamsCoefficientProperty),
                    typeof(MaximumNegativePressureProperty)};
            }

            protected override CollectionForm CreateCollectionForm()
            {
                // The created form is kept in a field, together with the menu and list box found
                // below, so the click handler can reach them; each call overwrites them.
                form = base.CreateCollectionForm();
                Type formType = form.GetType();

                //This is ugly and not elegant, but we need to know add down menu!
                FieldInfo fi = formType.GetField("addDownMenu", BindingFlags.NonPublic | BindingFlags.Instance);
                if (fi != null)
                {
                    addDownMenu = (ContextMenuStrip)fi.GetValue(form);
                    // Indices follow the order returned by CreateNewItemTypes.
                    addDownMenu.Items[0].Text = "Section Diameter";
                    addDownMenu.Items[1].Text = "Hazen Williams Coefficient";
                    addDownMenu.Items[2].Text = "Maximum Negative Pressure";
                }

                //This is ugly and not elegant, but we need to access listbox!
                fi = formType.GetField("listbox", BindingFlags.NonPublic | BindingFlags.Instance);
                // The list box is needed later to check which settings are already present.
                if (fi != null)
                {
                    listBox = (ListBox)fi.GetValue(form);
                }

                //now modify the ADD button so it becomes a split over two choices and can ONLY 
                //ADD options that are not added before.
                fi = formType.GetField("addButton", BindingFlags.NonPublic | BindingFlags.Instance);
                if (fi != null)
                {
                    Button addButton = (Button)fi.GetValue(form);
                    // The standard button is hidden rather than removed; the split button is
                    // placed over it with the same text, size and position.
                    addButton.Visible = false;

                    SplitButton sb = new SplitButton();
                    sb.Text = addButton.Text;
                    sb.Size = addButton.Size;
                    sb.Location = addButton.Location;
                    // AlwaysDropDown makes every click open the menu, so a setting is never added
                    // without first choosing its kind.
                    sb.AlwaysDropDown = true;
                    sb.ImageAlign = ContentAlignment.MiddleRight;

                    // The click handler runs sb_ButtonClick, which enables the menu items and
                    // shows the menu.
                    sb.Click += new EventHandler(sb_ButtonClick);
                    // Adding the split button to the hidden button's parent keeps it in the same
                    // layout container.
                    addButton.Parent.Controls.Add(sb);
                }

                return form;
            }

            /// <summary>
            /// Before the menu opens, each item is enabled only when no list entry starting with
            /// that setting's display name exists. The names match the _name values the
            /// SectionProperty types return from ToString, which the list box shows.
            /// </summary>
            void sb_ButtonClick(object sender, EventArgs e)
            {
                if (addDownMenu != null)
                {
                    addDownMenu.Items[0].Enabled = listBox.FindString("Section Diameter") == -1;
                    // The Hazen-Williams item is checked under "Pipe Material", the name that
                    // HazenWilliamsCoefficientProperty gives itself.
                    addDownMenu.Items[1].Enabled = listBox.FindString("Pipe Material") == -1;
                    addDownMenu.Items[2].Enabled = listBox.FindString("Maximum Negative Pressure") == -1;
                    // Opens the menu at offset (0, 24) from the split button's top-left corner.
                    addDownMenu.Show((Control) sender, new Point(0, 24));
                }
            }

            void addButton_Click(object sender, EventArgs e)
            {
                
            }
        }
       
        [CustomerBrowsable()]
        [Editor(typeof(SectionPropertyCollectionEditor), typeof(UITypeEditor))]
        public List<SectionProperty> Settings
        {
            get
            {
                // Created on first read, so the getter never returns null. Edits made through this
                // list do not call project.OnChanged.
                if (settings == null)
                {
                    settings = new List<SectionProperty>();
                }
                return settings;
            }
            set { }
        }

        public void SetHead(int index, double value)
        {
            // ClearAnalysis sets head to null, so writing a result after a clear recreates the two
            // slots.
            if (head == null)
			{
				// because we don't serialize the result of the analysis:
				head = new double[2];
			}
            // Only indices 0 and 1 exist; any other index throws IndexOutOfRangeException.
            head[index] = value;
        }

        public double Head(int index)
        {
			// After ClearAnalysis this returns 0 for both slots, which GradeLine reads as "no
			// result".
			if (head != null)
                return head[index];
            else
                return 0;
        }

        /// <summary>
        /// Base for one named numeric section setting. Subclasses set _name in their constructors
        /// and expose Value under a typed property name.
        /// </summary>
        [Serializable()]
        public class SectionProperty
        {
            protected string _name;
            private double _value;

            /// <summary>
            /// Hidden so the grid shows the subclass's typed property rather than the raw number
            /// behind it.
            /// </summary>
            [Browsable(false)]
            public double Value
            {
                get { return _value; }
                set { _value = value; }
            }

            /// <summary>
            /// The name doubles as the list-box text that SectionPropertyCollectionEditor searches
            /// with FindString.
            /// </summary>
            public override string ToString()
            {
                return _name;
            }
        }

        [Serializable()]
        public class DiameterProperty : SectionProperty
        {
            public DiameterProperty()
            {
                _name = "Section Diameter";
                // A newly added diameter starts at 0.
                Diameter = 0;
            }

            public DiameterProperty(double value)
            {
                _name = "Section Diameter";
                Diameter = value;
            }

            public double Diameter
            {
                get { return Value; }
                set { Value = value; }
            }
        }

        [Serializable()]
        public class MaximumNegativePressureProperty : SectionProperty
        {
            public MaximumNegativePressureProperty(double value)
            {
                _name = "Maximum Negative Pressure";
                Pressure = value;
            }

            public MaximumNegativePressureProperty()
            {
                _name = "Maximum Negative Pressure";
                // A newly added maximum negative pressure starts at 4.
                Pressure = 4;
            }

            public double Pressure
            {
                get { return Value; }
                set { Value = value; }
            }
        }

        [Serializable()]
        public class HazenWilliamsCoefficientProperty : SectionProperty
        {
            public HazenWilliamsCoefficientProperty(double value)
            {
                // This constructor sets the coefficient directly and leaves material and age at
                // their defaults, Steel and New.
                _name = "Pipe Material";
                Coefficient = value;
            }

            public HazenWilliamsCoefficientProperty()
            {
                _name = "Pipe Material";
                // 145 matches the default material and age: Steel with PipeAgeEnum.New maps to 145
                // in the PipeMaterial switch.
                Coefficient = 145;
            }

            public double Coefficient
            {
                get { return Value; }
                set { Value = value; }
            }

            public enum PipeAgeEnum
            {
                Old,
                New
            }

            /// <summary>
            /// Both defaults are read by the PipeMaterial setter, which picks the coefficient from
            /// material and age together.
            /// </summary>
            private PipeMaterials material = PipeMaterials.Steel;
            private PipeAgeEnum age = PipeAgeEnum.New;

            [DisplayName("Pipe age")]
            [CustomerBrowsable(false)]
            public PipeAgeEnum PipeAge
            {
                get { return age; }
                // Changing the age reapplies the current material, so the coefficient is
                // recomputed for the new age. Example: Steel switched from New to Old changes
                // Value from 145 to 130.
                set {
                    age = value;
                    PipeMaterial = material;
                }
            }

            /// <summary>
            /// The custom converter controls how these member names are displayed in the grid.
            /// </summary>
            [TypeConverter(typeof(Project.CustomEnumConverter))]
            public enum PipeMaterials
            {
                Asbestos_Cement,
                Concrete,
                Ductile_Iron,
                GRP,
                Plastic,
                Polyethylene,
                Steel,
                Steel_Cement_lined,
                Steel_Enamel_coated,
                Steel_welded,
                Cast_Iron,
                PVC
            }

            [DisplayName("Pipe Material")]
            public PipeMaterials PipeMaterial {
                get { return material; }
                set { 
                    material = value;
                    // Each material maps to one coefficient for old pipe and another for new pipe,
                    // chosen by the current PipeAge. Example: PVC gives 145 when Old and 155 when
                    // New. Every enum member has a case, so Value is always overwritten.
                    switch (value)
                    {
                        case PipeMaterials.Asbestos_Cement:
                            Value = PipeAge == PipeAgeEnum.Old ? 140 : 150;
                            break;
                        case PipeMaterials.Cast_Iron:
                            Value = PipeAge == PipeAgeEnum.Old ? 100 : 130;
                            break;
                        case PipeMaterials.Concrete:
                            Value = PipeAge == PipeAgeEnum.Old ? 100 : 140;
                            break;
                        case PipeMaterials.Ductile_Iron:
                            Value = PipeAge == PipeAgeEnum.Old ? 120 : 130;
                            break;
                        case PipeMaterials.GRP:
                            Value = PipeAge == PipeAgeEnum.Old ? 140 : 145;
                            break;
                        case PipeMaterials.Plastic:
                            Value = PipeAge == PipeAgeEnum.Old ? 140 : 150;
                            break;
                        case PipeMaterials.Polyethylene:
                            Value = PipeAge == PipeAgeEnum.Old ? 140 : 150;
                            break;
                        case PipeMaterials.PVC:
                            Value = PipeAge == PipeAgeEnum.Old ? 145 : 155;
                            break;
                        case PipeMaterials.Steel:
                            Value = PipeAge == PipeAgeEnum.Old ? 130 : 145;
                            break;
                        case PipeMaterials.Steel_Cement_lined:
                            Value = PipeAge == PipeAgeEnum.Old ? 130 : 150;
                            break;
                        case PipeMaterials.Steel_Enamel_coated:
                            Value = PipeAge == PipeAgeEnum.Old ? 130 : 150;
                            break;
                        case PipeMaterials.Steel_welded:
                            Value = PipeAge == PipeAgeEnum.Old ? 100 : 140;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Drops head and debug results before a new analysis; Sections calls it on every station
        /// it visits.
        /// </summary>
        internal void ClearAnalysis()
        {
            this.head = null;
            this.debugInfo = new List<string>();
        }

        public void AddDebug(string s)
        {
            // Needed after deserialization, when debugInfo is null.
            if (debugInfo == null)
            {
                debugInfo = new List<string>();
            }
            debugInfo.Add(s);
        }
        [Browsable(false)]
        public string DebugInfo
        {
            get
            {
                if (debugInfo != null)
                {
                    // Lines are joined with newlines and no trailing newline. Example: "a" and "b"
                    // become "a\nb".
                    return String.Join("\n", debugInfo.ToArray());
                }
                else
                {
                    return "";
                }
            }
        }
    }

    /// <summary>
    /// Extension helpers that turn an ordered sequence of stations into sections, plot points and
    /// accessory lists, plus unit and enum display conversions.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Creates an Enumerable of section operators sliding only one element of s and Enumerable
        /// </summary>
        /// <param name="source"></param>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IEnumerable<Section> Sections(this IEnumerable<Station> source, Project project)
        {
            // An empty source leaves current null and the loop below does nothing; a single
            // station has its analysis cleared but yields no section.
            var current = source.FirstOrDefault();
            current?.ClearAnalysis();
            Section previous = null;
            foreach (Station next in source.Skip(1))
            {
                // Stations are cleared lazily, one as each pair is reached, so stations past the
                // point where the consumer stops enumerating keep their old results.
                next.ClearAnalysis();
                // Each section joins the previous station to this one and receives the last kept
                // section as its predecessor.
                var s = new Section(current, next, previous, project);
                // Sections whose TrueDistance is 0.0001 or less are dropped. current still
                // advances below, so the next section starts at the end station of the dropped
                // one. Example: with stations at 0, 0 and 50, only one section, from the second
                // station to the third, is yielded.
                if (s.TrueDistance > 0.0001)
                {
                    yield return s;
                    // This link is made only when enumeration resumes after the yield, so a
                    // section's next is set only when the consumer asks for the following element.
                    // The last section's next is never assigned here.
                    if (previous != null)
                    {
                        previous.next = s;
                    }
                    previous = s;
                }
                
                current = next;
            }
        }

        /// <summary>
        /// Creates an Enumerable of accessories by joining all section accessories together.
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static IEnumerable<Accessory> Accessories(this IEnumerable<Station> source)
        {
            List<Accessory> result = new List<Accessory>();

            foreach (Station s in source)
            {
                // Accessories are concatenated in station order, and within each station in list
                // order. The list is built eagerly when the method is called.
                result.AddRange(s.Accessories);
            }

            return result;
        }

        /// <summary>
        /// determines if any element of the collection is true for any GenericEnum.
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool Has<TResult>(this ObservableCollection<Accessory> list)
        {
            // True as soon as one accessory is of type TResult or derives from it; an empty list
            // gives false.
            foreach (Accessory a in list)
            {
                if( a is TResult)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Generates a Grade Line based on base elevations and stations enumeration.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IEnumerable<System.Windows.Point> GradeLine (this IEnumerable<Station> source, Project project)
        {
            // Each station yields two points at its distance, one for the head arriving at it and
            // one for the head leaving it, so the line can step at stations. First and Last
            // re-enumerate the source on every pass and compare by reference.
            foreach (Station next in source)
            {
                if (next == source.First())
                {
                    yield return new System.Windows.Point(next.Distance, next.Elevation);
                }
                else
                {
                    // The first station has no incoming head and uses its bare elevation. For
                    // other stations a head of 0 plots at y = 0; otherwise the head is converted
                    // to the project's elevation units and added to the elevation.
                    yield return new System.Windows.Point(next.Distance, next.Head(0) == 0 ? 0 : 
                        next.Elevation + next.Head(0).ToMeasureUnit(project.ElevationUnits));
                }

                // The last station has no outgoing head and ends at its bare elevation. Example:
                // stations A (0 m, elevation 10, outgoing head 5) and B (100 m, elevation 12,
                // incoming head 4), with elevation units at factor 1, give (0,10), (0,15),
                // (100,16), (100,12).
                if (next == source.Last())
                {
                    yield return new System.Windows.Point(next.Distance, next.Elevation);              
                }
                else
                {
                    yield return new System.Windows.Point(next.Distance, next.Head(1) == 0 ? 0 :
                        next.Elevation + next.Head(1).ToMeasureUnit(project.ElevationUnits));
                }
            }
        }


        /// <summary>
        /// Generates a Static Line based on base elevations and stations enumeration.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IEnumerable<System.Windows.Point> StaticLine(this IEnumerable<Station> source, Project project)
        {
            foreach (Station next in source)
            {
                // One point per station, with y taken from the station's Stat value as last set by
                // analysis.
                yield return new System.Windows.Point(next.Distance, next.Stat);
            }
        }

        /// <summary>
        /// Divides this number by a measure unit to get the desired display format value.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static double FromMeasureUnit(this double source, Enum unit)
        {
            // Inverse of ToMeasureUnit: dividing by the unit's factor turns a display value back
            // into the base unit. Example: 6.5617 in DistanceUnits.Feet gives about 2 meters. A
            // unit missing from the table throws KeyNotFoundException.
            return source / Measurement.MeasureConvert.Units[unit];
        }

        /// <summary>
        /// Multiplies this number by a measure unit to get the desired display format value.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static double ToMeasureUnit(this double source, Enum unit)
        {
            // Multiplies by how many of that unit make one base unit. Example: 2 meters with
            // DistanceUnits.Feet gives 2 × 3.280839895 ≈ 6.5617.
            return source * Measurement.MeasureConvert.Units[unit];
        }

        /// <summary>
        /// Generic Where for Category function, returns all accessories that are placeholders for Valves.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static IEnumerable<Valve> Where(this Category source, Func<Valve, bool> predicate)
        {
            // Collects matching valves from this category first, then from each child category
            // recursively in order, so the result follows a depth-first walk. The list is built
            // eagerly.
            List<Valve> results = new List<Valve>();
            results.AddRange(source.Accessories.OfType<Valve>().Where(predicate));
            foreach (Category child in source.Categories)
            {
                results.AddRange(child.Where(predicate));
            }
            return results;
        }

        /// <summary>
        /// Generic AsValveElements function, converst valves to their valveDiameter based on predicate.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static IEnumerable<Section.ValveElement> AsValveElements(this IEnumerable<Valve> source, Func<ValveDiameter, bool> predicate)
        {
            List<Section.ValveElement> result = new List<Section.ValveElement>();
            foreach (Valve v in source)
            {
                // Produces one element for each valve and matching diameter pair; a valve with no
                // matching diameter adds nothing.
                foreach (ValveDiameter d in v.Diameters.Where(predicate))
                {
                    Section.ValveElement element = new Section.ValveElement();
                    element.valve = v;
                    element.diameter = d;
                    result.Add(element);
                }
            }

            return result;
        }

        /// <summary>
        /// Generates an Enumerable that goes from the back all the way to front.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <returns></returns>
        public static IEnumerable<T> GetReverse<T>(this IList<T> list)
        {
            // Count is read once at the start, and items are yielded lazily from the last index
            // down to 0; an empty list yields nothing.
            var count = list.Count;
            for (int i = count - 1; i >= 0; i--)
            {
                yield return list[i];
            }
        }

        /// <summary>
        /// Custom ToString for Enums that replaces certain characters for better display
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static string UnitToString(this Enum unit)
        {
            // Every '2' and '3' in the name becomes a superscript and every underscore a slash.
            // Example: Meters3_hour becomes "Meters³/hour" and Kilograms_Meter2 becomes
            // "Kilograms/Meter²".
            string result = unit.ToString().Replace('_', '/').Replace('2', '²').Replace('3', '³');
            return result;
        }

        /// <summary>
        /// Custom ToString for Enums that replaces certain characters for better display
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static string EnumToString(this Enum unit)
        {
            // Underscores become spaces and the words "percent" and "inch" become symbols.
            // Example: Steel_Cement_lined becomes "Steel Cement lined".
            string result = unit.ToString().Replace('_', ' ').Replace("percent", "%").Replace("inch", "\"");
            return result;
        }
    }
}
