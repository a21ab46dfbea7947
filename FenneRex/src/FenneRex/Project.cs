/*
 * Holds one project's saved settings and station list, laid out for editing in a property grid and
 * serialized through the standard formatter attributes. Top-level setters other than the two dates
 * and IsDirty store their value and then call OnChanged, which sets the dirty flag and raises
 * Changed; edits to the Stations collection raise BeforeChanged and then Changed. Event handlers
 * are not serialized, so after loading, OnDeserialized restores the collection subscription and
 * outside listeners must subscribe again. Nested settings objects are created on first read and
 * summarize themselves through ToString for their grid rows, while CustomEnumConverter turns enum
 * member names into display text and back.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using FenneRex.DataBase;
using System.Windows.Forms;

namespace FenneRex
{
    /// <summary>
    /// Formatter serialization writes every field not marked NonSerialized, including stations,
    /// isdirty, preferences and analysisSettings, and restores them without running the constructor
    /// or field initializers.
    /// </summary>
    [Serializable()]
    public class Project
    {
        /// <summary>
        /// After loading, this is null, so a loaded project raises Changed to nobody until
        /// listeners subscribe again through the Changed event.
        /// </summary>
        [NonSerialized]
        private ChangedEventHandler changedHandler;//we don't save event handlers with the file
        public delegate void ChangedEventHandler(object sender);
        [NonSerialized]
        private BeforeChangedEventHandler beforeChangedHandler;
        public delegate void BeforeChangedEventHandler(object sender);
        /// <summary>
        /// OptionalField lets files saved without this field still load; the field then keeps the
        /// default DateTime value, because deserialization runs neither the constructor nor
        /// initializers.
        /// </summary>
        [OptionalField]
        private DateTime creationdate;//the project a date
        /// <summary>
        /// Within this class it is assigned only through the AnalisysDate setter.
        /// </summary>
        [OptionalField]
        private DateTime analisysdate;//the date of the analysis, remains the same if the project does not change

        //Create a new project with the following changed event handler
        public Project(ChangedEventHandler handler)
        {
            // The handler may be null, since OnChanged checks before invoking; construction itself
            // raises no Changed event.
            changedHandler = handler;
            // Only a constructed project gets the current time here; a deserialized one keeps the
            // saved value.
            creationdate = DateTime.Now;
        }

        /// <summary>
        /// Leading tab characters sort names and categories ahead of plain ones in an alphabetical
        /// grid listing, and more tabs sort earlier, so Title (three tabs) precedes Description and
        /// Author (two), which precede Creation Date (one).
        /// </summary>
        [DisplayName("\tCreation Date")]
        [CustomerBrowsable()]
        [Category("\tGeneral")]
        public DateTime CreationDate
        {
            get { return creationdate; }
            // Assigning the date does not call OnChanged, so it leaves IsDirty and Changed
            // listeners untouched.
            set { creationdate = value; }
        }
        public event ChangedEventHandler Changed
        {
            // Synchronized makes add and remove lock on this instance, so two threads subscribing
            // at once do not drop each other's handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { changedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { changedHandler -= value; }
        }
        public event BeforeChangedEventHandler BeforeChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { beforeChangedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { beforeChangedHandler -= value; }
        }
        /// <summary>
        /// The dirty flag is set before listeners run, so a listener reading IsDirty already sees
        /// true; nothing in this class sets it back to false.
        /// </summary>
        public void OnChanged()
        {
            isdirty = true;
            if (changedHandler != null)
                changedHandler(this);
        }
        /// <summary>
        /// Within this class only stations_CollectionChanged calls this, and unlike OnChanged it
        /// does not touch IsDirty.
        /// </summary>
        public void OnBeforeChanged()
        {
            if (beforeChangedHandler != null)
                beforeChangedHandler(this);
        }

        /// <summary>
        /// CustomEnumConverter gives the members their grid text, for example
        /// Manifold_Surcharge_25percent shows as "Manifold Surcharge 25%".
        /// </summary>
        [Serializable()]
        [TypeConverter(typeof(CustomEnumConverter))]
        [DefaultValue(ManifoldUsage.Manifold_Surcharge_10percent)]
        public enum ManifoldUsage
        {
            Avoid_Manifold_Usage, No_Additional_Charge, Manifold_Surcharge_10percent, Manifold_Surcharge_25percent, Manifold_Surcharge_50percent, Manifold_Surcharge_75percent, Manifold_Surcharge_100percent, Manifold_Surcharge_200percent, 
        }

        /// <summary>
        /// The DefaultValue matches the field initializer, so the grid shows the starting value in
        /// normal weight and offers a reset back to it.
        /// </summary>
        [DefaultValue(ManifoldUsage.Manifold_Surcharge_10percent)]
        [Category("Preferences")]
        [DisplayName("Manifold Usage")]
        [CustomerBrowsable()]
        public ManifoldUsage ManifoldMultiplier
        {
            set { manifoldUsage = value; OnChanged(); }
            get { return manifoldUsage; }
        }
        /// <summary>
        /// Like every initializer here, this runs only for constructed projects; deserialization
        /// restores the saved value instead.
        /// </summary>
        private ManifoldUsage manifoldUsage = ManifoldUsage.Manifold_Surcharge_10percent;

        /// <summary>
        /// ReadOnly only stops editing in the grid; code can still assign through the setter, which
        /// does not call OnChanged.
        /// </summary>
        [CustomerBrowsable()]
        [ReadOnly(true)]
        [DisplayName("Analysis Date")]
        [Category("\tGeneral")]
        public DateTime AnalisysDate
        {
            get { return analisysdate; }
            set { analisysdate = value; }
        }

        ObservableCollection<Station> stations;
        public ObservableCollection<Station> Stations
        {
            // The collection is created on first access and subscribed then, or when it is loaded
            // from a file, so the CollectionChanged handler is attached once per collection.
            get { if (stations == null) { stations = new ObservableCollection<Station>(); stations.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(stations_CollectionChanged); } return stations; }
        }

        /// <summary>
        /// CollectionChanged is raised after the edit, so both BeforeChanged and Changed reach
        /// listeners with the stations already updated; every add, remove, replace, move or reset
        /// marks the project dirty.
        /// </summary>
        void stations_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnBeforeChanged();
            OnChanged();
        }

        /// <summary>
        /// The collection's handlers are not saved with the file, so the loaded one is subscribed again.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            // A project saved before Stations was ever read has a null field here; the getter will
            // then create and subscribe a fresh collection, so the null check avoids subscribing
            // twice or dereferencing null.
            if (stations != null)
                stations.CollectionChanged += stations_CollectionChanged;
        }

        /// <summary>
        /// Serialized with the project, so a file saved while this is true loads as dirty; only the
        /// IsDirty setter returns it to false.
        /// </summary>
        private bool isdirty;
        public bool IsDirty { get { return isdirty; } set { isdirty = value; } }

        private string title;
        private string description;
        private string author;

        [DisplayName("\t\t\tTitle")]
        [Category("\tGeneral")]
        [CustomerBrowsable()]
        public string Title
        {
            get { return title; }
            set { title = value; OnChanged(); }
        }
        [DisplayName("\t\tDescription")]
        [Category("\tGeneral")]
        [CustomerBrowsable()]
        public string Description
        {
            get { return description; }
            set
            {
                description = value; OnChanged();
            }
        }
        [DisplayName("\t\tAuthor")]
        [Category("\tGeneral")]
        [CustomerBrowsable()]
        public string Author
        {
            get { return author; }
            set { author = value; OnChanged(); }
        }

        #region Analisys

        //The fill rate
        private double fillrate = 0.500;
        /// <summary>
        /// NumberWithUnitsConverter handles this value's grid text; the setter's warning check
        /// passes the stored number with VelocityUnits to Extensions.FromMeasureUnit and compares
        /// the result with 0.5.
        /// </summary>
        [DisplayName("Filling velocity")]
        [Category("Analysis")]
        [CustomerBrowsable()]
        [TypeConverter(typeof(NumberWithUnitsConverter))]
        public double FillRate
        {
            get
            {
                return fillrate;
            }
            set
            {
                // The value is stored and reported before the check, so a rate that triggers the
                // warning is still kept and the warning is only advisory.
                fillrate = value;
                OnChanged();

                // The check runs on every assignment through this setter, including ones from
                // code, and the message box blocks until the user dismisses it.
                if (Extensions.FromMeasureUnit(fillrate, VelocityUnits) > 0.5)
                {
                    MessageBox.Show("Warning! Filling velocity too high, chance of water hammer effect.", "Filling velocity too high", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
        //The burst ratio
        private double burstratio = 50;
        [DisplayName("Burst Ratio")]
        [Category("Analysis")]
        [CustomerBrowsable()]
        [TypeConverter(typeof(NumberWithUnitsConverter))]
        public double BurstRatio
        {
            get
            {
                return burstratio;
            }
            set
            {
                // Accepts values above 0 up to and including 100: 0 or -5 throw, while 0.5 and 100
                // are stored. A rejected value leaves the old ratio in place and raises no change
                // event.
                if (value <= 0 || value > 100)
                { throw new ArgumentOutOfRangeException("Burst Ratio", value, "The value should be between 1 to 100"); }
                burstratio = value;
                OnChanged();
            }
        }
        //The rupture ratio
        private double ruptureratio = 30.000;
        [DisplayName("Rupture Ratio")]
        [Category("Analysis")]
        [CustomerBrowsable()]
        [TypeConverter(typeof(NumberWithUnitsConverter))]
        public double RuptureRatio
        {
            get
            {
                return ruptureratio;
            }
            set
            {
                // Same range rule as BurstRatio: anything not above 0 or above 100 throws before
                // the field or listeners are touched.
                if (value <= 0 || value > 100)
                { throw new ArgumentOutOfRangeException("Rupture Ratio", value, "The value should be between 1 to 100"); }
                ruptureratio = value;
                OnChanged();
            }
        }

        //The maximum distance between air valves
        private double maxspacing = 500.00;
        [DisplayName("Maximum Air Valve Spacing")]
        [Category("Analysis")]
        [CustomerBrowsable()]
        [TypeConverter(typeof(NumberWithUnitsConverter))]
        public double MaxSpacing
        {
            get
            {
                
                return maxspacing;
            }
            // No range check: zero or negative spacing is stored and reported like any other
            // value.
            set
            { maxspacing = value; OnChanged(); }
        }
        //Variables included in the analysis
        [Serializable]
        public class AnalysisType
        {
            /// <summary>
            /// The expandable grid row shows this text. Each public property is cast to bool, so
            /// every property added to this class must be bool or this throws. It lists property
            /// names, not display names, in reflection order; with the defaults it yields FillRate,
            /// Drainage, Rupture and WaterColumnSeparation joined by ", ", and an empty string when
            /// no flag is set.
            /// </summary>
            public override string ToString()
            {
                string retString = "";
                foreach (System.Reflection.PropertyInfo it in this.GetType().GetProperties())
                {
                    if ((bool)it.GetValue(this, null))
                    {
                        retString += it.Name + ", ";
                    }
                }
                // Removes the trailing ", " left after the last listed name.
                retString = retString.TrimEnd(new char[] { ',', ' ' });
                return retString;
            }

            /// <summary>
            /// None of these setters notify the project, so toggling a flag in the grid neither
            /// sets IsDirty nor raises Changed.
            /// </summary>
            private bool _FillRate = true;
            [DisplayName("Fill Rate")]
            [CustomerBrowsable()]
            [TypeConverter(typeof(YesNoTypeConverter))]
            [Editor(typeof(CheckBoxInPropertyGridEditor), typeof(UITypeEditor))]
            public bool FillRate
            {
                get
                {
                    return _FillRate;
                }
                set
                {
                    _FillRate = value;
                }
            }
            private bool _Drainage = true;
            [CustomerBrowsable()]
            [Editor(typeof(CheckBoxInPropertyGridEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(YesNoTypeConverter))]
            public bool Drainage
            {
                get
                {
                    return _Drainage;
                }
                set
                {
                    _Drainage = value;
                }
            }
            /// <summary>
            /// No initializer, so Burst is the only flag here that starts off.
            /// </summary>
            private bool _Burst;
            [CustomerBrowsable()]
            [Editor(typeof(CheckBoxInPropertyGridEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(YesNoTypeConverter))]
            public bool Burst
            {
                get
                {
                    return _Burst;
                }
                set
                {
                    _Burst = value;
                }
            }
            private bool _Rupture = true;
            [CustomerBrowsable()]
            [Editor(typeof(CheckBoxInPropertyGridEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(YesNoTypeConverter))]
            public bool Rupture
            {
                get
                {
                    return _Rupture;
                }
                set
                {
                    _Rupture = value;
                }
            }
            private bool _WaterColumnSeparation = true;
            [DisplayName("Water Column Separation")]
            [CustomerBrowsable()]
            [Editor(typeof(CheckBoxInPropertyGridEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(YesNoTypeConverter))]
            public bool WaterColumnSeparation
            {
                get
                {
                    return _WaterColumnSeparation;
                }
                set
                {
                    _WaterColumnSeparation = value;
                }
            }
        }
        /// <summary>
        /// Unit fields without an initializer start at their enum's zero member in a new project.
        /// </summary>
        Measurement.DistanceUnits distance_units;

        [DisplayName("Distance units")]
        [Category("\tUnits")]
        [CustomerBrowsable()]
        [TypeConverter(typeof(Measurement.UnitsConverter))]
        public Measurement.DistanceUnits DistanceUnits
        {
            set { distance_units = value; OnChanged(); }
            get { return distance_units; }
        }

        Measurement.VelocityUnits velocity_units;
        [DisplayName("Filling velocity units")]
        [Category("Analysis")]
        [CustomerBrowsable()]
        [TypeConverter(typeof(Measurement.UnitsConverter))]
        public Measurement.VelocityUnits VelocityUnits
        {
            // Changing the units does not rescale FillRate: the stored number is kept, and the
            // next FillRate check passes it to FromMeasureUnit with the new units.
            set { velocity_units = value; OnChanged(); }
            get { return velocity_units; }
        }

        Measurement.DistanceUnits elevation_units;
        [DisplayName("Elevation units")]
        [CustomerBrowsable()]
        [Category("\tUnits")]
        [TypeConverter(typeof(Measurement.UnitsConverter))]
        public Measurement.DistanceUnits ElevationUnits
        {
            set { elevation_units = value; OnChanged(); }
            get { return elevation_units; }
        }

        Measurement.DiameterUnits diameter_units;
        [DisplayName("Diameter units")]
        [CustomerBrowsable()]
        [TypeConverter(typeof(Measurement.UnitsConverter))]
        [Category("\tUnits")]
        public Measurement.DiameterUnits DiameterUnits
        {
            set { diameter_units = value; OnChanged(); }
            get { return diameter_units; }
        }
        /// <summary>
        /// The only unit field with an explicit starting value.
        /// </summary>
        Measurement.FlowUnits flow_units = Measurement.FlowUnits.Litres_second;
        [DisplayName("Flow rate units")]
        [Category("\tUnits")]
        [CustomerBrowsable()]
        [TypeConverter(typeof(Measurement.UnitsConverter))]
        public Measurement.FlowUnits FlowUnits
        {
            set { flow_units = value; OnChanged(); }
            get { return flow_units; }
        }

        Measurement.PressureUnits pressure_units;
        [DisplayName("Pressure units")]
        [Category("\tUnits")]
        [CustomerBrowsable()]
        [TypeConverter(typeof(Measurement.UnitsConverter))]
        public Measurement.PressureUnits PressureUnits
        {
            set { pressure_units = value; OnChanged(); }
            get { return pressure_units; }
        }

        private AnalysisType analysisSettings;
        [DisplayName("Analysis Types")]
        [Category("Analysis")]
        [CustomerBrowsable()]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalysisType AnalysisTypes
        {
            // Created on first read, so a new project or a file saved before it existed gets
            // defaults; with no setter, the grid edits this object in place and those edits do not
            // call OnChanged.
            get
            {
                if (analysisSettings == null)
                { analysisSettings = new AnalysisType(); }
                return analysisSettings;
            }
        }
        #endregion
        #region Type Converter
        /// <summary>
        /// Maps enum member names to display text by replacing underscores with spaces, "percent"
        /// with % and "inch" with a double quote, and maps display text back the reverse way before
        /// the base EnumConverter parses it.
        /// </summary>
        public class CustomEnumConverter
            : EnumConverter
        {
            public CustomEnumConverter(Type type)
                : base(type)
            {
            }

            public override object ConvertTo(
               ITypeDescriptorContext context,
               System.Globalization.CultureInfo culture,
               object value,
               Type destinationType)
            {
                try
                {
                    // Example: Flanged_2inch becomes Flanged 2" and Manifold_Surcharge_10percent
                    // becomes Manifold Surcharge 10%; results for other destination types pass
                    // through unchanged.
                    object result = base.ConvertTo(context, culture, value, destinationType);
                    if (destinationType == typeof(string))
                    {
                        result = result.ToString().Replace('_', ' ').Replace("percent", "%").Replace("inch", "\"");
                    }
                    return result;
                }
                catch (Exception)
                {
                    // Any failure in the base conversion or the text rewrite yields an empty
                    // string instead of an exception, whatever the destination type.
                    return "";
                }

            }

            public override object ConvertFrom(
               ITypeDescriptorContext context,
               System.Globalization.CultureInfo culture,
               object value)
            {
                // The value must not be null, since GetType is called on it first. Example:
                // "Manifold Surcharge 10%" becomes Manifold_Surcharge_10percent. The round trip
                // holds because no member name contains a real space, % or double quote.
                if (value.GetType() == typeof(string))
                {
                    value = value.ToString().Replace(' ', '_').Replace("%", "percent").Replace("\"", "inch");
                }
                // Non-string values reach the base converter unchanged.
                return base.ConvertFrom(context, culture, value);
            }
        }
        #endregion
        #region Specification
        [Serializable()]
        [TypeConverter(typeof(CustomEnumConverter))]
        public enum Applications
        {
            Municipal, Agriculture, Industrial, Mining
        }
        /// <summary>
        /// No initializer, so a new project's application is the first member, Municipal.
        /// </summary>
        private Applications application;
        [Category("\tSpecification")]
        [CustomerBrowsable()]
        public Applications Application
        {
            get { return application; }
            set { application = value; OnChanged(); }
        }
        [Serializable()]
        [TypeConverter(typeof(CustomEnumConverter))]
        public enum Fluids
        {
            Water, Wastewater
        }
        /// <summary>
        /// Likewise starts at the first member, Water.
        /// </summary>
        private Fluids fluid;
        [Category("\tSpecification")]
        [CustomerBrowsable()]
        public Fluids Fluid
        {
            get { return fluid; }
            set { fluid = value; OnChanged(); }
        }
        #endregion
        #region Preferences
        /// <summary>
        /// Edited in place through the expandable Preferences row; none of its setters notify the
        /// project, so only replacing the whole object through Project.Preferences marks the
        /// project dirty.
        /// </summary>
        [Serializable]
        public class ProjectPreferences
        {
            [Serializable()]
            [DefaultValue(PressureClasses.Automatic)]
            [TypeConverter(typeof(CustomEnumConverter))]
            public enum PressureClasses
            {
                /// <summary>
                /// Automatic is 0, so the uninitialized _PressureClass starts at the same value the
                /// DefaultValue names.
                /// </summary>
                Automatic = 0,
                PN10_150psi = 10,
                PN16_250psi = 16,
                PN25_362psi = 25,
                PN40_580psi = 40
            }
            private PressureClasses _PressureClass;
            [DisplayName("Pressure class")]
            [DefaultValue(PressureClasses.Automatic)]
            [CustomerBrowsable()]
            public PressureClasses PressureClass
            {
                get { return _PressureClass; }
                set { _PressureClass = value; }
            }

            [Serializable()]
            [DefaultValue(ConnectionSizes.Any)]
            [TypeConverter(typeof(CustomEnumConverter))]
            public enum ConnectionSizes
            {
                /// <summary>
                /// Any is 0, so _ConnectionSize starts at its DefaultValue without an initializer.
                /// </summary>
                Any = 0,
                Threaded_2inch = 1,
                Threaded_3inch = 2,
                Flanged_2inch = 3,
                Flanged_3inch = 4,
                Flanged_4inch = 5,
                Flanged_6inch = 6,
                Flanged_8inch = 7,
                Flanged_10inch = 8,
                Flanged_12inch = 9,
            }
            private ConnectionSizes _ConnectionSize;
            [DisplayName("Connection size")]
            [DefaultValue(ConnectionSizes.Any)]
            [CustomerBrowsable()]
            public ConnectionSizes ConnectionSize
            {
                get { return _ConnectionSize; }
                set { _ConnectionSize = value; }
            }

            [Serializable()]
            public class Materials
            {
                [CustomerBrowsable()]
                public override string ToString()
                {
                    // All five flags set gives "All"; otherwise the set flags are listed in fixed
                    // order with Iron shown as "Metal epoxy coated", and none set gives "Any".
                    // Example: Composite and Iron give "Composite, Metal epoxy coated".
                    string retString = "";
                    if (Composite && Cast_Covered_Composite && Iron && Stainless_Steel_and_Composite && Stainless_Steel)
                    {
                        retString = "All";
                    }
                    else
                    {
                        if (Composite) retString += "Composite, ";
                        if (Cast_Covered_Composite) retString += "Cast Covered Composite, ";
                        if (Iron) retString += "Metal epoxy coated, ";
                        if (Stainless_Steel) retString += "Stainless Steel, ";
                        if (Stainless_Steel_and_Composite) retString += "Stainless Steel and Composite Steel, ";

                        // Strips the separator after the last entry; the EndsWith test skips
                        // trimming when nothing was added.
                        if (retString.EndsWith(", ")) { retString = retString.TrimEnd(new char[] { ' ', ',' }); }
                        if (retString == "") retString = "Any";
                    }
                    return retString;
                }


                /// <summary>
                /// Every material flag starts false, which ToString reports as Any.
                /// </summary>
                private bool _Composite;
                [TypeConverter(typeof(YesNoTypeConverter))]
                [Editor(typeof(CheckBoxInPropertyGridEditor), typeof(UITypeEditor))]
                [CustomerBrowsable()]
                public bool Composite
                {
                    get { return _Composite; }
                    set { _Composite = value; }
                }
                private bool _Cast_Covered_Composite;
                [TypeConverter(typeof(YesNoTypeConverter))]
                [Editor(typeof(CheckBoxInPropertyGridEditor), typeof(UITypeEditor))]
                [CustomerBrowsable()]
                public bool Cast_Covered_Composite
                {
                    get { return _Cast_Covered_Composite; }
                    set { _Cast_Covered_Composite = value; }
                }
                private bool _Iron;
                [Editor(typeof(CheckBoxInPropertyGridEditor), typeof(UITypeEditor))]
                [TypeConverter(typeof(YesNoTypeConverter))]
                [DisplayName("Metal epoxy coated")]
                [CustomerBrowsable()]
                public bool Iron
                {
                    get { return _Iron; }
                    set { _Iron = value; }
                }
                private bool _Stainless_Steel_and_Composite;
                [Editor(typeof(CheckBoxInPropertyGridEditor), typeof(UITypeEditor))]
                [TypeConverter(typeof(YesNoTypeConverter))]
                [CustomerBrowsable()]
                public bool Stainless_Steel_and_Composite
                {
                    get { return _Stainless_Steel_and_Composite; }
                    set { _Stainless_Steel_and_Composite = value; }
                }
                private bool _Stainless_Steel;
                [Editor(typeof(CheckBoxInPropertyGridEditor), typeof(UITypeEditor))]
                [TypeConverter(typeof(YesNoTypeConverter))]
                [CustomerBrowsable()]
                public bool Stainless_Steel
                {
                    get { return _Stainless_Steel; }
                    set { _Stainless_Steel = value; }
                }
            }
            /// <summary>
            /// Created by an initializer rather than lazily like Group; Material is expected to be
            /// non-null because ProjectPreferences.ToString calls ToString on it.
            /// </summary>
            private Materials _Material = new Materials();
            [CustomerBrowsable()]
            [TypeConverter(typeof(ExpandableObjectConverter))]
            public Materials Material
            {
                get { return _Material; }
                set { _Material = value; }
            }

            [Serializable]
            public class ValveGroup
            {
                [Serializable()]
                [DefaultValue(Versions.Any)]
                [TypeConverter(typeof(CustomEnumConverter))]
                public enum Nominals
                {
                    Any = 0,
                    Nominal = 1,
                    Non_nominal = 2
                }

                [Serializable()]
                [DefaultValue(Versions.Any)]
                [TypeConverter(typeof(CustomEnumConverter))]
                public enum Versions
                {
                    Any = 0,
                    Short_version = 1,
                    Long_version = 2
                }

                /// <summary>
                /// Nominal and Version start at Any, their zero member.
                /// </summary>
                private Nominals _Nominal;
                [CustomerBrowsable()]
                [DisplayName("Nominal/Non nominal")]
                [DefaultValue(Nominals.Any)]
                public Nominals Nominal
                {
                    get { return _Nominal; }
                    set { _Nominal = value; }
                }

                private Versions _Version;
                [CustomerBrowsable()]
                [DisplayName("Wastewater version")]
                [DefaultValue(Versions.Any)]
                public Versions Version
                {
                    get { return _Version; }
                    set { _Version = value; }
                }

                private bool _D040 = false;
                [CustomerBrowsable()]
                [DefaultValue(false)]
                [TypeConverter(typeof(YesNoTypeConverter))]
                [Editor(typeof(CheckBoxInPropertyGridEditor), typeof(UITypeEditor))]
                public bool D040
                {
                    get { return _D040; }
                    set { _D040 = value; }
                }

                private bool _Non_slam = false;
                [CustomerBrowsable()]
                [DefaultValue(false)]
                [DisplayName("Non slam")]
                [TypeConverter(typeof(YesNoTypeConverter))]
                [Editor(typeof(CheckBoxInPropertyGridEditor), typeof(UITypeEditor))]
                public bool Non_slam
                {
                    get { return _Non_slam; }
                    set { _Non_slam = value; }
                }

                /// <summary>
                /// UseDynamic and UseVB are the only valve-group flags that start on.
                /// </summary>
                private bool _UseDynamic = true;
                [CustomerBrowsable()]
                [TypeConverter(typeof(YesNoTypeConverter))]
                [Editor(typeof(CheckBoxInPropertyGridEditor), typeof(UITypeEditor))]
                [DefaultValue(true)]
                [DisplayName("Use Dynamic Valves")]
                public bool UseDynamic
                {
                    get { return _UseDynamic; }
                    set { _UseDynamic = value; }
                }

                private bool _UseVB = true;
                [CustomerBrowsable()]
                [TypeConverter(typeof(YesNoTypeConverter))]
                [Editor(typeof(CheckBoxInPropertyGridEditor), typeof(UITypeEditor))]
                [DefaultValue(true)]
                [DisplayName("Use Vacuum Breakers")]
                public bool UseVB
                {
                    get { return _UseVB; }
                    set { _UseVB = value; }
                }



                private bool _Underground = false;
                [CustomerBrowsable()]
                [TypeConverter(typeof(YesNoTypeConverter))]
                [Editor(typeof(CheckBoxInPropertyGridEditor), typeof(UITypeEditor))]
                [DefaultValue(false)]
                public bool Underground
                {
                    get { return _Underground; }
                    set { _Underground = value; }
                }

                /// <summary>
                /// Lists true bool properties by name and every other property as Name:value, using
                /// the enum's raw member name rather than the converter's display text, in
                /// reflection order; with defaults it gives Nominal:Any, Version:Any, UseDynamic
                /// and UseVB joined by ", ".
                /// </summary>
                public override string ToString()
                {
                    string retString = "";
                    foreach (System.Reflection.PropertyInfo it in this.GetType().GetProperties())
                    {
                        if (it.PropertyType == typeof(bool))
                        {
                            if ((bool)it.GetValue(this, null))
                            {
                                retString += it.Name + ", ";
                            }
                        }
                        else
                        {
                            retString += it.Name + ":" + it.GetValue(this, null).ToString() + ", ";
                        }
                    }
                    retString = retString.TrimEnd(new char[] { ',', ' ' });
                    return retString;
                }
            }

            private ValveGroup valveGroup;
            [CustomerBrowsable()]
            [DisplayName("Prefered valve group")]
            [TypeConverter(typeof(ExpandableObjectConverter))]
            public ValveGroup Group
            {
                get 
                {
                    // Created on first read, so a preferences object saved without a group, or one
                    // whose group was set to null, still returns a default group.
                    if (valveGroup == null)
                    { valveGroup = new ValveGroup(); }
                    return valveGroup; 
                }
                set { valveGroup = value; }
            }

            [Serializable()]
            [DefaultValue(SpacingValve.Combination)]
            [TypeConverter(typeof(CustomEnumConverter))]
            public enum SpacingValve
            {
                None,
                Air_Release,
                Combination
            }
            /// <summary>
            /// The initializer matches the DefaultValue; unlike the other enums here, Combination
            /// is not the zero member, so the initializer is what sets it.
            /// </summary>
            private SpacingValve _SpacingValve = SpacingValve.Combination;
            [DisplayName("Valve type for spacing")]
            [CustomerBrowsable()]
            [DefaultValue(SpacingValve.Combination)]
            public SpacingValve SpacingValveType
            {
                get { return _SpacingValve; }
                set { _SpacingValve = value; }
            }

            /// <summary>
            /// Same pattern as ValveGroup.ToString, but every property here is non-bool, so each
            /// appears as Name:value and Material and Group embed their own ToString output, e.g.
            /// Material:Any and Group:Nominal:Any, Version:Any, UseDynamic, UseVB; reading Group
            /// creates it if missing.
            /// </summary>
            public override string ToString()
            {
                string retString = "";
                foreach (System.Reflection.PropertyInfo it in this.GetType().GetProperties())
                {
                    if (it.PropertyType == typeof(bool))
                    {
                        if ((bool)it.GetValue(this, null))
                        {
                            retString += it.Name + ", ";
                        }
                    }
                    else
                    {
                        retString += it.Name + ":" + it.GetValue(this, null).ToString() + ", ";
                    }
                }
                retString = retString.TrimEnd(new char[] { ',', ' ' });
                return retString;
            }
        }
        private ProjectPreferences preferences;
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [CustomerBrowsable()]
        [Category("Preferences")]
        [DisplayName("\tPreferences")]

        public ProjectPreferences Preferences
        {
            get
            {
                // Created lazily like AnalysisTypes; the setter is the only preferences change
                // that calls OnChanged, and assigning null makes the next read create fresh
                // defaults.
                if (preferences == null)
                { preferences = new ProjectPreferences(); }
                return preferences;
            }
            set { preferences = value; OnChanged(); }
        }
        #endregion
    }
}
