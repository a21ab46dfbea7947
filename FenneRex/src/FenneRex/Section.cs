/*
 * Models one pipe run between a left and a right station and chooses air valves for it. The
 * constructor needs the previous section already built: it derives geometry, pipe properties and
 * operating flow, inherits unset properties from the previous section, and carries the hydraulic
 * head forward by writing the left station's outgoing head and the right station's incoming head.
 * Analize fills an AnalysisResult with one required flow per enabled analysis type, walking the
 * previous/next links to find peaks, so next must be linked before it runs. Process reads those
 * results, picks the largest, and calls SupplyValves on the station it belongs to. SupplyValves
 * filters the candidates, uses dfs to find the cheapest set covering the intake and discharge
 * demands, and inserts cloned valves into that station's accessories, with bestCost, solution and
 * stack shared between the two for one search at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace FenneRex
{
    public class Section
    {
        /// <summary>
        /// Holds the required flow for each analysis type, written by Analize; Process compares
        /// each field with Max() to decide which one drives valve selection.
        /// </summary>
        AnalysisResult q_analysis = new AnalysisResult();
        /// <summary>
        /// Messages from the constructor, Analize and SupplyValves, exposed as is by Log and joined
        /// by LogString.
        /// </summary>
        List<String> log = new List<String>();
        /// <summary>
        /// Slope tolerance for the peak scans in Analize: a neighbouring section sloping the other
        /// way by no more than this (0.5%) is passed over instead of ending the scan.
        /// </summary>
        private const double skipval = 0.005;
        // Made once: an icon from FromHandle does not own its handle, so one made per placeholder leaks.
        private static readonly System.Drawing.Icon placeholderIcon = System.Drawing.Icon.FromHandle(Properties.Resources.exclamation.GetHicon());
        /// <summary>
        /// Cheapest complete set found so far by dfs, including the per-valve manifold charge;
        /// SupplyValves resets it to MaxValue before each search so an earlier station's result
        /// cannot prune the new one.
        /// </summary>
        private double bestCost = Double.MaxValue;
        /// <summary>
        /// Valve elements chosen for the station being supplied; replaced by dfs whenever a cheaper
        /// complete set is found, or filled directly by SupplyValves in the single-valve case.
        /// </summary>
        private List<ValveElement> solution = new List<ValveElement>();

        /// <summary>
        /// Left station
        /// </summary>
        private Station left;
        /// <summary>
        /// Right station
        /// </summary>
        private Station right;
        private Project project;
        /// <summary>
        /// Horizontal run, sloped length and rise from left to right, all converted to base units
        /// in the constructor.
        /// </summary>
        private double h_distance;
        private double t_distance;
        private double d_elevation;
        private double slope;
        private double diameter;
        private double area;
        private double hwc;
        /// <summary>
        /// q_fill is fill velocity times area, q_operating the flow carried in from the previous
        /// section as changed by the left station's accessories, and q_section the gravity flow
        /// that the Burst analysis scales.
        /// </summary>
        private double q_fill;
        private double q_operating;
        private double q_section;

        /// <summary>
        /// Head after the left station's accessories, and the friction loss along the section that
        /// is subtracted to get the right station's incoming head.
        /// </summary>
        private double head;
        private double velocityHeadLoss;
        private double negativePressure;
        /// <summary>
        /// Factor on the 100-per-valve charge that dfs adds to a set's cost; the value 100 also
        /// makes SupplyValves first look for one valve covering both demands.
        /// </summary>
        private double manifoldMult;

        /// <summary>
        /// previous is set by the constructor, next is assigned outside this class; the downstream
        /// scans in Analize and the peak test in Process read next.
        /// </summary>
        public Section previous;
        public Section next;

        /// <summary>
        /// Counts dfs calls in the current search; SupplyValves resets it to 0 before starting one.
        /// </summary>
        private int stack;

        /// <summary>
        /// One candidate pairing of a valve and one of its diameters. Process writes KIF and FKDF,
        /// the intake and discharge capacity at this section's negative pressure divided by 3600,
        /// and efficiency, which is KIF per unit of diameter cost.
        /// </summary>
        public class ValveElement
        {
            public Valve valve;
            public ValveDiameter diameter;
            public double KIF;
            public double FKDF;
            public double efficiency;

            public override string ToString()
            {
                // Besides display, this text is part of the equality key in ValveElementComparer,
                // where the F3 rounding is backed up by an exact comparison of KIF and FKDF.
                return String.Format("{0} {1}: {2:F3}|{3:F3}", valve.Name, diameter.Name, KIF, FKDF);
            }
        }

        /// <summary>
        /// Equality used by Distinct in SupplyValves so the same valve, diameter and capacities
        /// appear only once among the candidates.
        /// </summary>
        private class ValveElementComparer : IEqualityComparer<ValveElement>
        {
            /**
             * We do not include efficiency when comparing the classes since they are the same valve element but with different efficiency. 
             * **/
            public bool Equals(ValveElement x, ValveElement y)
            {
                // Check whether the compared objects reference the same data.
                if (Object.ReferenceEquals(x, y)) return true;

                // Check whether any of the compared objects is null.
                if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
                    return false;

                // Check whether the ValveElements' properties are equal.
                return x.ToString() == y.ToString() && x.KIF == y.KIF && x.FKDF == y.FKDF;
            }

            /// <summary>
            /// Hash built from the diameter name and the two capacities, all of which also enter
            /// Equals.
            /// </summary>
            public int GetHashCode(ValveElement element)
            {
                // Check whether the object is null
                if (Object.ReferenceEquals(element, null)) return 0;

                int hashElementCode = element.diameter.Name.GetHashCode();
                int hashElementKIF = element.KIF.GetHashCode();
                int hashElementFKDF = element.FKDF.GetHashCode();

                // Calculate the hash code.
                return hashElementCode ^ hashElementKIF ^ hashElementFKDF;
            }
        }

        /// <summary>
        /// With either station null every derived value stays 0 and no station head is written.
        /// Otherwise unset diameter, area, coefficient and negative pressure, and always the
        /// operating flow, are copied from previous, so sections must be built from left to right.
        /// </summary>
        public Section(Station l, Station r, Section previous, Project project)
        {
            left = l;
            right = r;
            this.previous = previous;
            this.project = project;

            // Each surcharge sets the multiplier on the per-valve charge in dfs: 25% gives 1.25,
            // so a set of three valves carries 3 × 100 × 1.25 = 375 on top of the diameter costs.
            // Avoid uses 100, which SupplyValves also tests for.
            switch (project.ManifoldMultiplier)
            {
                case Project.ManifoldUsage.Avoid_Manifold_Usage:
                    manifoldMult = 100;
                    break;
                case Project.ManifoldUsage.Manifold_Surcharge_10percent:
                    manifoldMult = 1.1;
                    break;
                case Project.ManifoldUsage.Manifold_Surcharge_25percent:
                    manifoldMult = 1.25;
                    break;
                case Project.ManifoldUsage.Manifold_Surcharge_50percent:
                    manifoldMult = 1.5;
                    break;
                case Project.ManifoldUsage.Manifold_Surcharge_75percent:
                    manifoldMult = 1.75;
                    break;
                case Project.ManifoldUsage.Manifold_Surcharge_100percent:
                    manifoldMult = 2;
                    break;
                case Project.ManifoldUsage.Manifold_Surcharge_200percent:
                    manifoldMult = 3;
                    break;
            }

            if (left != null && right != null)
            {
                d_elevation = (right.Elevation - left.Elevation).FromMeasureUnit(project.ElevationUnits);
                h_distance = (right.Distance - left.Distance).FromMeasureUnit(project.DistanceUnits);
                // Sloped length by Pythagoras: a rise of 3 over a run of 4 gives 5.
                t_distance = Math.Sqrt(d_elevation * d_elevation + h_distance * h_distance);

                // A section with no horizontal run has no finite slope, so it gets 2 if it rises
                // and -2 otherwise; zero rise over zero run therefore also gets -2.
                if(h_distance != 0)
                {
                    slope = d_elevation / h_distance;
                }
                else
                {
                    if(d_elevation > 0)
                    {
                        slope = 2;
                    }
                    else
                    {
                        slope = -2;
                    }
                }

                // Pipe properties come only from the left station's settings; if a kind appears
                // more than once, the last one wins. Area follows diameter: 0.2 gives π × 0.04 / 4
                // ≈ 0.0314.
                foreach (var s in left.Settings)
                {
                    if (s is Station.DiameterProperty)
                    {
                        diameter = s.Value.FromMeasureUnit(project.DiameterUnits);
                        area = (Math.PI * (diameter * diameter)) / 4.0;
                    }
                    if (s is Station.HazenWilliamsCoefficientProperty)
                    {
                        hwc = s.Value;
                    }
                    if(s is Station.MaximumNegativePressureProperty)
                    {
                        // Converted to base pressure units and then scaled by the Bars entry of
                        // MeasureConvert.Units, the same factor SupplyValves applies to station
                        // head, so the two compare on one scale.
                        negativePressure = s.Value.FromMeasureUnit(project.PressureUnits) * Measurement.MeasureConvert.Units[Measurement.PressureUnits.Bars];
                    }
                }

                // A zero value counts as unset, so the previous section's value carries over; a
                // setting entered as 0 is treated the same way.
                if (previous != null)
                {
                    if (diameter == 0)
                    {
                        diameter = previous.diameter;
                    }
                    if (area == 0)
                    {
                        area = previous.area;
                    }
                    if (hwc == 0)
                    {
                        hwc = previous.hwc;
                    }
                    if (negativePressure == 0)
                    {
                        negativePressure = previous.negativePressure;
                    }

                    q_operating = previous.q_operating;
                }
                else
                {
                    // On the first section a missing diameter is only logged and stays 0, which
                    // also leaves area and q_fill at 0; a missing coefficient is replaced by 145.
                    if (diameter == 0)
                    {
                        log.Add("Diameter must be defined at the first section.");
                    }
                    if (hwc == 0)
                    {
                        hwc = 145;
                        log.Add("Hazen Williams coefficient is not defined, using a default of 145");
                    }
                }

                // Fill velocity times cross-section gives a flow: 0.3 over an area of 0.0314 gives
                // about 0.0094.
                q_fill = project.FillRate.FromMeasureUnit(project.VelocityUnits) * area;
                // Hazen-Williams form with |rise / length| as the gradient: hwc 145, diameter 0.2
                // and gradient 0.1 give 0.278 × 145 × 0.0145 × 0.288 ≈ 0.169.
                q_section = 0.278 * hwc * Math.Pow(diameter, 2.63) * Math.Pow(Math.Abs(d_elevation / t_distance), 0.54);

                // Starts from the head the left station received at index 0, which the previous
                // section's constructor wrote if it shares this station, and applies the left
                // station's accessories in list order, so their order changes the result.
                head = left.Head(0);

                foreach (var a in left.Accessories)
                {   
                    if (a is FlowAffectingAccessory)
                    {
                        var acc = a as FlowAffectingAccessory;
                        var afr = acc.FlowRate.FromMeasureUnit(project.FlowUnits);
                        // The changed operating flow is inherited by the next section built, so
                        // flow changes accumulate along the chain.
                        q_operating = acc.FlowRateChange(q_operating, afr);
                    }

                    if (a is HeadAffectingAccessory)
                    {
                        var acc = a as HeadAffectingAccessory;
                        var pressure = acc.Pressure.FromMeasureUnit(project.PressureUnits);
                        var waterlevel = acc.WaterLevel.FromMeasureUnit(project.ElevationUnits);
                        var elevation = left.Elevation.FromMeasureUnit(project.ElevationUnits);
                        
                        head = acc.HeadChange(head, elevation, pressure, waterlevel);    
                    }

                    if (a is InlineAccessory)
                    {
                        var acc = a as InlineAccessory;
                        // Inline loss grows with Q² / D⁴ and uses q_operating as already changed
                        // by accessories earlier in the list.
                        head -= acc.HeadLossCoefficient * (0.0827 * (Math.Pow(q_operating, 2) / Math.Pow(diameter, 4)));
                    }
                }

                // Index 1 holds the head leaving the left station; SupplyValves reads it to set
                // the pressure rating that candidate valves must meet.
                left.SetHead(1, head);
                // Friction loss in Hazen-Williams form: length 100, flow 0.02, hwc 145 and
                // diameter 0.2 give 10.7 × 100 × 0.000713 / (10064 × 0.000394) ≈ 0.19.
                velocityHeadLoss = (10.7 * t_distance * Math.Pow(q_operating, 1.852)) / (Math.Pow(hwc, 1.852) * Math.Pow(diameter, 4.87));
                // Incoming head at the right station is the leaving head minus friction plus the
                // elevation drop, so a section falling 5 adds 5 to it.
                right.SetHead(0, head - velocityHeadLoss + (left.Elevation - right.Elevation).FromMeasureUnit(project.ElevationUnits));
            }
        }

        public string LogString
        {
            // A blank line separates entries.
            get { return String.Join("\n\n", log.ToArray()); }
        }

        public Station LeftStation { get { return left; } }
        public Station RightStation { get { return right; } }
        public double HorisontalDistance { get { return h_distance; } }
        public double TrueDistance { get { return t_distance; } }
        public double ElevationDelta { get { return d_elevation; } }
        public double Diameter { get { return diameter; } }
        public double Slope { get { return slope; } }
        public double Area { get { return area; } }
        public double HazenWilliamsCoefficient { get { return hwc; } }
        public AnalysisResult QAnalysis { get { return q_analysis; } }
        public double QOperating { get { return q_operating; } }
        public double QFill { get { return q_fill; } }
        public double QSection { get { return q_section; } }
        public double Head { get { return head; } }
        public double VelocityHeadLoss { get { return velocityHeadLoss; } }

        public List<String> Log { get { return log; } }

        public override string ToString()
        {
            // Needs both stations to be non-null.
            return "Section: " + LeftStation.ToString() + "==>" + RightStation.ToString();
        }

        /// <summary>
        /// Each enabled analysis writes one field of q_analysis. FillRate and Burst are assigned,
        /// while WaterColumnSeparation, Drainage and Rupture only rise, so a repeated call keeps
        /// earlier maxima for those three. Logged flows are multiplied by 3600, undoing the
        /// division applied when valve curves are evaluated.
        /// </summary>
        public void Analize(Project project, bool logging)
        {
            if (project.AnalysisTypes.FillRate)
            {
                q_analysis.FillRate = q_fill;
                if (logging)
                {
                    // The adjusted value and the QFill value are the same number here.
                    log.Add(String.Format("{0}: Adjusted discharge to {1:N5} due to QFill of {2:N5}", "FillRate", q_analysis.FillRate * 3600, q_fill * 3600));
                }
            }
            
            if (project.AnalysisTypes.Burst)
            {
                // Burst only applies to a falling section that is first or follows a rising one,
                // the downhill leg right after a peak.
                if (slope < 0)
                {
                    if (this.previous == null || this.previous.slope > 0)
                    {
                        // With BurstRatio 10, q_section 0.169 gives 0.0169; the rising previous
                        // section's value is computed the same way and the larger is kept.
                        double q = q_section * (project.BurstRatio / 100.0);
                        Double last_q = 0;
                        string reason = "Section is right leg of peak";

                        if (this.previous != null && this.previous.slope > 0)
                        {
                            last_q = this.previous.q_section * (project.BurstRatio / 100.0);
                        }

                        q_analysis.Burst = Math.Max(q, last_q);

                        if (logging)
                        {
                            log.Add(String.Format("{0}: Adjusted intake to {1:N5} due to BurstRatio of {2}, Reason: {3}", "Burst", q_analysis.Burst * 3600, project.BurstRatio, reason));
                        }
                    }
                }
            }
            
            // Each matching valve raises the field to at least q_operating, so several matches
            // give the same result as one.
            if(project.AnalysisTypes.WaterColumnSeparation)
            {
                if(left.Accessories.OfType<IsolatingValve>().Count() > 0)
                {
                    q_analysis.WaterColumnSeparation = Math.Max(q_analysis.WaterColumnSeparation, q_operating);

                    if (logging)
                    {
                        log.Add(String.Format("{0}: Adjusted intake to {1:N5} due to QOperating of {2:N5} , Reason: Isolating Valve on left", "WaterColumnSeparation", q_analysis.WaterColumnSeparation * 3600, q_operating * 3600));
                    }   
                }
                if(left.Accessories.OfType<CheckValve>().Count() > 0)
                {
                    q_analysis.WaterColumnSeparation = Math.Max(q_analysis.WaterColumnSeparation, q_operating);

                    if (logging)
                    {
                        log.Add(String.Format("{0}: Adjusted intake to {1:N5} due to QOperating of {2:N5} , Reason: Check Valve on left", "WaterColumnSeparation", q_analysis.WaterColumnSeparation * 3600, q_operating * 3600));
                    }
                }
                if (right.Accessories.OfType<IsolatingValve>().Count() > 0)
                {
                    q_analysis.WaterColumnSeparation = Math.Max(q_analysis.WaterColumnSeparation, q_operating);

                    if (logging)
                    {
                        log.Add(String.Format("{0}: Adjusted intake to {1:N5} due to QOperating of {2:N5} , Reason: Isolating Valve on right (bounce)", "WaterColumnSeparation", q_analysis.WaterColumnSeparation * 3600, q_operating * 3600));
                    }
                }
            }

            if(project.AnalysisTypes.Drainage)
            {
                Section cur = null;
                double dElevation = 0;
                double valveDiameter = 0;
                double efficiency = 0;
                // For a rising section, scan downstream: a section falling by more than skipval
                // confirms that this section ends at a peak, while a rising section met first
                // cancels the analysis here. Flat or barely falling sections are passed over, and
                // reaching the end of the chain keeps cur.
                if (slope > 0)
                {
                    cur = this; 

                    for (var s = this.next; s != null; s = s.next)
                    {
                        if(s.slope < -skipval)
                        {
                            break;
                        }
                        else if(s.slope > 0)
                        {
                            cur = null;
                            break;
                        }
                    }          

                    // Walk upstream from this section, reading each section's left station, until
                    // a station is higher than this section's right station, which is the peak, or
                    // the chain starts.
                    while (true)
                    {   
                        if (cur == null)
                        {
                            break;
                        }

                        if (cur.left.Elevation > right.Elevation)
                        {
                            if (logging)
                            {
                                log.Add(String.Format("{0}: Stopped itteration at station {1} (climbed higher than the originating station going downstream)", "Drainage", cur.left.StationID));
                            }
                            break;
                        }

                        var drainVal = cur.left.Accessories.FirstOrDefault(a => a is DrainageValve);

                        if (drainVal != null)
                        {
                            DrainageValve dval = drainVal as DrainageValve;
                            // Height of the peak above the valve, in base units; the stop test
                            // above compares the raw elevations instead.
                            dElevation = (right.Elevation - cur.left.Elevation).FromMeasureUnit(project.ElevationUnits);
                            valveDiameter = dval.Diameter.FromMeasureUnit(project.DiameterUnits);
                            // Valves wider than 30% of this section's diameter get a correction: a
                            // ratio of 0.5 gives sqrt(1 / (1 − 0.0625)) ≈ 1.033, narrower valves
                            // use 1. This section's diameter is used for every valve on the walk.
                            efficiency = valveDiameter > diameter * 0.3 ? Math.Sqrt(1 / (1 - Math.Pow((valveDiameter / diameter), 4))) : 1;

                            // Flow grows with the valve diameter squared and the square root of
                            // the height below the peak; only the largest over all valves on the
                            // walk is kept.
                            q_analysis.Drainage = Math.Max(q_analysis.Drainage, AnalysisConstants.CQD * efficiency * (valveDiameter * valveDiameter) * Math.Sqrt(dElevation));
                            if (logging)
                            {
                                log.Add(String.Format("{0}: Adjusted intake to {1:N5} due to drainage valve of diameter {2:N5} at station: {3}", "Drainage", q_analysis.Drainage * 3600, valveDiameter, cur.left.StationID));
                            }                           
                        }

                        cur = cur.previous;
                    }
                }
                else if (slope < 0)
                {
                    // Mirror case for a falling section: scan upstream, passing over sections
                    // rising by up to skipval and cancelling on a falling one, then walk
                    // downstream reading right stations against this section's left station.
                    cur = this;

                    for (var s = this.previous; s != null; s = s.previous)
                    {
                        if (s.slope > skipval)
                        {
                            break;
                        }
                        else if (s.slope < 0)
                        {
                            cur = null;
                            break;
                        }
                    }  

                    while (true)
                    {
                        
                        if (cur == null)
                        {
                            break;
                        }

                        if (cur.right.Elevation > left.Elevation)
                        {
                            if (logging)
                            {
                                log.Add(String.Format("{0}: Stopped itteration at station {1} (climbed higher than the originating station going upstream)", "Drainage", cur.right.StationID));
                            }   
                            break;
                        }

                        var drainVal = cur.right.Accessories.FirstOrDefault(a => a is DrainageValve);

                        if (drainVal != null)
                        {
                            DrainageValve dval = drainVal as DrainageValve;
                            dElevation = (left.Elevation - cur.right.Elevation).FromMeasureUnit(project.ElevationUnits);
                            valveDiameter = dval.Diameter.FromMeasureUnit(project.DiameterUnits);
                            efficiency = valveDiameter > diameter * 0.3 ? Math.Sqrt(1 / (1 - Math.Pow((valveDiameter / diameter), 4))) : 1;

                            q_analysis.Drainage = Math.Max(q_analysis.Drainage, AnalysisConstants.CQD * efficiency * (valveDiameter * valveDiameter) * Math.Sqrt(dElevation));
                            if (logging)
                            {
                                log.Add(String.Format("{0}: Adjusted intake to {1:N5} due to drainage valve of diameter {2:N5} at station: {3}", "Drainage", q_analysis.Drainage * 3600, valveDiameter, cur.right.StationID));
                            }
                        }

                        cur = cur.next;
                    }                    
                }    
            }

            if (project.AnalysisTypes.Rupture)
            {
                // Hole diameter as a percentage of the pipe: RuptureRatio 50 on diameter 0.2 gives
                // 0.1, ratio 0.5, efficiency about 1.033.
                double rupture_diamater = diameter * (project.RuptureRatio / 100);
                double efficiency = rupture_diamater > diameter * 0.3 ? Math.Sqrt(1 / (1 - Math.Pow((rupture_diamater / diameter), 4))) : 1;
                double dElevation = 0;
                double new_drainageQ = q_analysis.Rupture;

                Section cur = null;
                Station ruptStation = null;

                // Same scan and walk as Drainage, but every station on the walk counts as a
                // possible rupture point, and the station giving the largest flow is kept for the
                // log.
                if (slope > 0)
                {
                    cur = this;

                    for (var s = this.next; s != null; s = s.next)
                    {
                        if (s.slope < -skipval)
                        {
                            break;
                        }
                        else if(s.slope > 0)
                        {
                            cur = null;
                            break;
                        }
                    }  

                    ruptStation = null;
                    while (true)
                    {   
                        if (cur == null)
                        {
                            break;
                        }

                        if (cur.left.Elevation > right.Elevation)
                        {
                            if (logging)
                            {
                                log.Add(String.Format("{0}: Stopped itteration at station {1} (climbed higher than the originating station going downstream)", "Rupture", cur.left.StationID));
                            }
                            break;
                        }

                        dElevation = (right.Elevation - cur.left.Elevation).FromMeasureUnit(project.ElevationUnits);
                        new_drainageQ = AnalysisConstants.CQD * efficiency * (rupture_diamater * rupture_diamater) * Math.Sqrt(dElevation);

                        if (new_drainageQ > q_analysis.Rupture)
                        {
                            q_analysis.Rupture = new_drainageQ;
                            ruptStation = cur.left;
                        }

                        cur = cur.previous;
                    }

                    if (ruptStation != null)
                    {
                        if (logging)
                        {
                            log.Add(String.Format("{0}: Adjusted intake to {1:N5} due to calculated drainage Q at station: {2}", "Rupture", q_analysis.Rupture * 3600, ruptStation.StationID));
                        }
                    }
                }
                // Not an else branch, so level sections shorter than 50 are handled here too. The
                // scan is stricter than Drainage's: any upstream section with slope of zero or
                // below, met before one rising by more than skipval, cancels it.
                if (slope < 0 || (slope == 0 && t_distance < 50))
                {
                    cur = this;

                    for (var s = this.previous; s != null; s = s.previous)
                    {
                        if (s.slope > skipval)
                        {
                            break;
                        }
                        else if(s.slope <= 0)
                        {
                            cur = null;
                            break;
                        }
                    }  

                    ruptStation = null;
                    while (true)
                    {
                        if (cur == null)
                        {
                            break;
                        }

                        // Elevations are rounded to one decimal and compared with >=, so a station
                        // level with this section's left station within that rounding also ends
                        // the walk.
                        if (Math.Round(cur.right.Elevation,1) >= Math.Round(left.Elevation,1))
                        {
                            if (logging)
                            {
                                log.Add(String.Format("{0}: Stopped itteration at station {1} (climbed higher than the originating station going upstream)", "Rupture", cur.right.StationID));
                            }
                            break;
                        }

                        dElevation = (left.Elevation - cur.right.Elevation).FromMeasureUnit(project.ElevationUnits);
                        new_drainageQ = AnalysisConstants.CQD * efficiency * (rupture_diamater * rupture_diamater) * Math.Sqrt(dElevation);

                        if (new_drainageQ > q_analysis.Rupture)
                        {
                            q_analysis.Rupture = new_drainageQ;
                            ruptStation = cur.right;
                        }

                        cur = cur.next;
                    }

                    if (ruptStation != null)
                    {
                        if (logging)
                        {
                            log.Add(String.Format("{0}: Adjusted intake to {1:N5} due to calculated drainage Q at station: {2}", "Rupture", q_analysis.Rupture * 3600, ruptStation.StationID));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search over the candidates: at index i it either takes element i again,
        /// staying at i so one element can repeat, or moves to i + 1. A set is complete once
        /// remaining intake qi and discharge qd are both zero or below, and it replaces solution
        /// when its cost plus 100 × manifoldMult per valve is below bestCost.
        /// </summary>
        private void dfs(ValveElement[] elements, List<ValveElement> s, int i, int level, double qi, double qd, double cost)
        {
            stack++;
            try
            {
                var ecost = cost + s.Count * 100 * manifoldMult;
                if (qi <= 0 && qd <= 0)
                {
                    if (ecost < bestCost)
                    {
                        bestCost = ecost;
                        solution = new List<ValveElement>(s);
                    }
                    return;
                }

                // Stops a branch when candidates run out, the set already holds 10 valves, or its
                // charged cost exceeds the best found.
                if (i >= elements.Count() || s.Count >= 10 || ecost > bestCost)
                {
                    return;
                }
                
                // Also stops when the cost so far plus the remaining intake times this element's
                // efficiency exceeds bestCost.
                if (cost + qi * elements[i].efficiency > bestCost)
                {
                    return;
                }
                
                // An element is taken only if it covers more than 10% of each remaining demand:
                // with qi 0.2 an element with KIF 0.015 is rejected. Once a demand is met the
                // threshold is zero or negative, and the positive-capacity filter in SupplyValves
                // makes that side always pass.
                if (elements[i].KIF > qi * 0.1 && elements[i].FKDF > qd * 0.1)
                {
                    // The set is copied so the skip branch below keeps s as it was.
                    List<ValveElement> k = new List<ValveElement>(s);
                    k.Add(elements[i]);
                    dfs(elements, k, i, level + 1, qi - elements[i].KIF, qd - elements[i].FKDF, cost + elements[i].diameter.Cost);
                }

                dfs(elements, s, i + 1, level, qi, qd, cost);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// qi and qd are the intake and discharge demands, index is the insert position in the
        /// station's accessories, with a negative value meaning append, and ignoreExisting skips
        /// counting the valves already on the station.
        /// </summary>
        private void SupplyValves(Station station, IEnumerable<ValveElement> valve_elements, double qi, double qd, int index, bool ignoreExisting, bool logging)
        {
            try
            {   
                // Cleared first so an early return leaves no solution from another station behind.
                solution = new List<ValveElement>();

                // For wastewater, a section without a next section gets no valves.
                if (project.Fluid == Project.Fluids.Wastewater)
                {
                    if (next == null)
                    {
                        return;
                    }
                }

                // Head leaving the station on the same scale as negativePressure; candidates must
                // be rated at least this high.
                double pressureNeeded = station.Head(1) * Measurement.MeasureConvert.Units[Measurement.PressureUnits.Bars];

                var comparer = new ValveElementComparer();
                // Deferred query, so it is re-run by Count, the foreach and ToArray. Ordering by
                // rating before Distinct keeps the lowest-rated copy of each duplicate.
                var ve = valve_elements.Where(e => e.diameter.PressureRating >= pressureNeeded && e.KIF > 0 && e.FKDF > 0).OrderBy(e => e.diameter.PressureRating).Distinct(comparer);

                log.Add(String.Format("Total diameters after filtering for pressure rating of {0:N5}: {1}", pressureNeeded, ve.Count()));

                double qfill = 0;   //Intake
                double qdrain = 0; //Discharge
                double qfill_ca = 0;
                double qdrain_ca = 0;
               
                // Existing capacity is split into valves placed by an earlier analysis (qfill,
                // qdrain) and all others (the _ca sums), with curves evaluated as in Process.
                if (!ignoreExisting)
                {
                    foreach (var v in station.Accessories.OfType<Valve>())
                    {
                        if (v.SelectedDiameter != null)
                        {
                            if (v.IsFromAnalysis)
                            {
                                if (v.SelectedDiameter.KIF != null)
                                {
                                    qfill += Math.Abs(v.SelectedDiameter.KIF.Evaluate(-negativePressure) / 3600);
                                }

                                if (v.SelectedDiameter.FKDF != null)
                                {
                                    qdrain += Math.Abs(v.SelectedDiameter.FKDF.Evaluate(negativePressure) / 3600);
                                }
                            }
                            else
                            {
                                if (v.SelectedDiameter.KIF != null)
                                {
                                    qfill_ca += Math.Abs(v.SelectedDiameter.KIF.Evaluate(-negativePressure) / 3600);
                                }

                                if (v.SelectedDiameter.FKDF != null)
                                {
                                    qdrain_ca += Math.Abs(v.SelectedDiameter.FKDF.Evaluate(negativePressure) / 3600);
                                }
                            }
                        }
                    }
                }

                // The station is left unchanged when existing valves already exceed both demands.
                if(qd < qdrain_ca + qdrain && qi < qfill_ca + qfill)
                {
                    return;
                }

                // Otherwise valves placed by an earlier analysis, except special ones, are removed
                // and replaced, and their capacity is not subtracted from the demand. Only the
                // other valves reduce it: intake 0.05 with 0.02 from them leaves 0.03 to cover.
                if (qdrain != 0 || qfill != 0)
                {
                    Valve[] vs = station.Accessories.OfType<Valve>().Where(v => v.IsFromAnalysis).ToArray();

                    for (var i = 0; i < vs.Length; i++)
                    {
                        if (!vs[i].IsSpecial)
                        {
                            station.Accessories.Remove(vs[i]);
                        }
                    }
                }

                qd -= qdrain_ca;
                qi -= qfill_ca;

                ValveElement best = null;

                // In avoid-manifold mode the cheapest single candidate exceeding both demands is
                // used; if none exists, dfs runs with a charge of 10000 per valve.
                if (manifoldMult == 100)
                {
                    foreach (var p in ve)
                    {
                        if (p.KIF > qi && p.FKDF > qd)
                        {
                            if (best == null || best.diameter.Cost > p.diameter.Cost)
                            {
                                best = p;
                            }
                        }
                    }
                }

                if (best != null)
                {
                    solution.Add(best);
                }
                else
                {   
                    stack = 0;
                    bestCost = Double.MaxValue;
                    // Candidates go to dfs by descending efficiency, so the most intake per cost
                    // is tried first.
                    dfs(ve.OrderByDescending(e => e.efficiency).ToArray(), new List<ValveElement>(), 0, 0, qi, qd, 0);
                }

                if (solution.Count > 0)
                {

                    // A found solution is dropped when the station is the project's last, carries
                    // a water tower, and sits above that tower's water level.
                    if (project.Stations.Last() == station && station.Accessories.Has<WaterTower>() && station.Elevation > station.Accessories.OfType<WaterTower>().First().WaterLevel)
                    {
                        return;
                    }

                    for (var i = 0; i < solution.Count; i++)
                    {
                        // The candidate valve is cloned so the shared template is not changed; the
                        // chosen diameter and the analysis flag are set on the copy.
                        var valve = (Valve)solution[i].valve.Clone();
                        valve.SelectedDiameter = solution[i].diameter;
                        valve.IsFromAnalysis = true;

                        if (logging)
                        {
                            valve.AddDebug(String.Format("Intake: {0:F2} {2}\nDischarge : {1:F2} {2}", solution[i].KIF.ToMeasureUnit(project.FlowUnits), solution[i].FKDF.ToMeasureUnit(project.FlowUnits), project.FlowUnits.UnitToString()));
                        }

                        // Inserting each clone at the same index puts later entries before earlier
                        // ones: [A, B] inserted at 0 gives B, A.
                        if (index < 0)
                        {
                            station.Accessories.Add(valve);
                        }
                        else
                        {
                            station.Accessories.Insert(index, valve);
                        }
                    }
                }
                else
                {
                    // A named placeholder with the shared icon marks a station where no candidate
                    // set met the demands.
                    var valve = new Valve() { Name = "No sutable valve was found", Icon = placeholderIcon };
                    valve.IsFromAnalysis = true;

                    if (index < 0)
                    {
                        station.Accessories.Add(valve);
                    }
                    else
                    {
                        station.Accessories.Insert(index, valve);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Reads the flows Analize stored, so it runs after Analize. Candidate capacities are
        /// recomputed for the first section or when negative pressure differs from the previous
        /// section's; otherwise the values already stored on the elements are used.
        /// </summary>
        public void Process(Project project, IEnumerable<ValveElement> valve_elements, bool logging)
        {
            if (logging)
            {
                log.Add(String.Format("Total diameters before filtering: {0}", valve_elements.Count()));
            }

            if (previous == null || previous.negativePressure != negativePressure)
            {
                foreach (var p in valve_elements)
                {
                    if (p.diameter.KIF != null)
                    {
                        // Intake is read from the curve at the negated pressure and discharge at
                        // the positive one; both are made positive and divided by 3600.
                        p.KIF = Math.Abs(p.diameter.KIF.Evaluate(-negativePressure) / 3600);
                    }

                    if (p.diameter.FKDF != null)
                    {
                        p.FKDF = Math.Abs(p.diameter.FKDF.Evaluate(negativePressure) / 3600);
                    }

                    if (p.diameter.HasOption("NS"))
                    {
                        p.FKDF *= 5;
                    }

                    // Efficiency is intake per unit of cost, taken after the NS scaling, which
                    // only touches discharge: KIF 0.05 at cost 200 gives 0.00025.
                    p.efficiency = p.KIF / p.diameter.Cost;
                }

                valve_elements.OrderBy(el => el.efficiency);
            }

            double qfill_left = 0; 
            // Fill flow becomes a discharge demand only when this section rises or is level and
            // the next one falls, so the right station is a peak.
            if (d_elevation >= 0 && next != null && next.d_elevation < 0)
            {
                qfill_left = q_analysis.FillRate;
            }

            // If no Valve follows the first pump in the left station's list, valves for intake 0
            // and discharge of half the area (0.0157 for area 0.0314) are inserted right after it,
            // ignoring existing valves. Every valve on the left station is then marked special so
            // later calls do not remove it.
            if (left.Accessories.OfType<Pump>().Count() > 0)
            {
                if (left.Accessories.Skip(left.Accessories.IndexOf(left.Accessories.OfType<Pump>().First())).OfType<Valve>().Count() == 0)
                {
                    SupplyValves(left, valve_elements, 0, 0.5 * area, left.Accessories.IndexOf(left.Accessories.OfType<Pump>().First()) + 1, true, logging);
                    if (logging)
                    {
                        left.AddDebug(String.Format("Adding valves due to pump - RS\nCalculated intake: {0:F2} {2}\nCalculated discharge: {1:F2} {2}", 0, (0.5 * area).ToMeasureUnit(project.FlowUnits), project.FlowUnits.UnitToString()));
                    }
                }

                foreach (var o in left.Accessories.OfType<Valve>())
                {
                    o.IsSpecial = true;
                }
            }            

            // Only the largest analysis value drives valve placement; on a tie the order Burst,
            // WaterColumnSeparation, Drainage, Rupture decides.
            if (q_analysis.Max() != 0)
            {
                if (q_analysis.Burst == q_analysis.Max())
                {
                    // A rising section gets valves at the front of the right station's list, a
                    // falling one appended on the left; a level section gets none from Burst.
                    if (slope > 0)
                    {
                        if (logging)
                        {
                            log.Add(String.Format("Supplying valves due to burst value of {0} and slope of {1}", q_analysis.Burst, slope));
                        }
                        SupplyValves(right, valve_elements, q_analysis.Burst, qfill_left, 0, false, logging);
                        if (logging)
                        {
                            right.AddDebug(String.Format("Adding valves due to burst analysis - LS\nCalculated intake: {0:F2} {2}\nCalculated discharge: {1:F2} {2}\n", q_analysis.Burst.ToMeasureUnit(project.FlowUnits), qfill_left.ToMeasureUnit(project.FlowUnits), project.FlowUnits.UnitToString()));
                        }
                    }
                    else if (slope < 0)
                    {   
                        if (logging)
                        {
                            log.Add(String.Format("Supplying valves due to burst value of {0} and slope of {1}", q_analysis.Burst, slope));
                        }
                        SupplyValves(left, valve_elements, q_analysis.Burst, qfill_left, -1, false, logging);
                        if (logging)
                        {
                            left.AddDebug(String.Format("Adding valves due to burst analysis - RS\nCalculated intake: {0:F2} {2}\nCalculated discharge: {1:F2} {2}\n", q_analysis.Burst.ToMeasureUnit(project.FlowUnits), qfill_left.ToMeasureUnit(project.FlowUnits), project.FlowUnits.UnitToString()));
                        }
                    }  
                }
                else if (q_analysis.WaterColumnSeparation == q_analysis.Max())
                {
                    // NS candidates are preferred when any exist; existing valves are ignored, and
                    // both stations may receive valves.
                    var nsElements = valve_elements.Where(d => d.diameter.HasOption("NS"));

                    if (right.Accessories.OfType<IsolatingValve>().Count() > 0)
                    {
                        if (logging)
                        {
                            log.Add(String.Format("Supplying valves due to WCS value of {0} and isolating valve on right", q_analysis.WaterColumnSeparation));
                        }
                        SupplyValves(right, nsElements.Count() > 0 ? nsElements : valve_elements, q_analysis.WaterColumnSeparation, qfill_left, 0, true, logging);
                        if (logging)
                        {
                            right.AddDebug(String.Format("Adding valves due to water column separation analysis - LS\nCalculated intake: {0:F2} {2}\nCalculated discharge: {1:F2} {2}\n", q_analysis.WaterColumnSeparation.ToMeasureUnit(project.FlowUnits), qfill_left.ToMeasureUnit(project.FlowUnits), project.FlowUnits.UnitToString()));
                        }
                    }
                    if (left.Accessories.OfType<IsolatingValve>().Count() > 0 || left.Accessories.OfType<CheckValve>().Count() > 0)
                    {
                        if (logging)
                        {
                            log.Add(String.Format("Supplying valves due to WCS value of {0} and isolating or check valve on left", q_analysis.WaterColumnSeparation));
                        }
                        SupplyValves(left, nsElements.Count() > 0 ? nsElements : valve_elements, q_analysis.WaterColumnSeparation, qfill_left, -1, true, logging);
                        if (logging)
                        {
                            left.AddDebug(String.Format("Adding valves due to water column separation analysis - RS\nCalculated intake: {0:F2} {2}\nCalculated discharge: {1:F2} {2}\n", q_analysis.WaterColumnSeparation.ToMeasureUnit(project.FlowUnits), qfill_left.ToMeasureUnit(project.FlowUnits), project.FlowUnits.UnitToString()));
                        }
                    }
                }
                else if (q_analysis.Drainage == q_analysis.Max())
                {
                    // The side follows the sign of the rise; a zero rise adds no valves here.
                    if (d_elevation > 0)
                    {
                        if (logging)
                        {
                            log.Add(String.Format("Supplying valves due to drainage value of {0} and delta elevation of {1}", q_analysis.Drainage, d_elevation));
                        }
                        SupplyValves(right, valve_elements, q_analysis.Drainage, qfill_left, 0, false, logging);
                        if (logging)
                        {
                            right.AddDebug(String.Format("Adding valves due to drainage analysis - LS\nCalculated intake: {0:F2} {2}\nCalculated discharge: {1:F2} {2}\n", q_analysis.Drainage.ToMeasureUnit(project.FlowUnits), qfill_left.ToMeasureUnit(project.FlowUnits), project.FlowUnits.UnitToString()));
                        }
                    }
                    else if (d_elevation < 0)
                    {
                        if (logging)
                        {
                            log.Add(String.Format("Supplying valves due to drainage value of {0} and delta elevation of {1}", q_analysis.Drainage, d_elevation));
                        }
                        SupplyValves(left, valve_elements, q_analysis.Drainage, qfill_left, -1, false, logging);
                        if (logging)
                        {
                            left.AddDebug(String.Format("Adding valves due to drainage analysis - RS\nCalculated intake: {0:F2} {2}\nCalculated discharge: {1:F2} {2}\n", q_analysis.Drainage.ToMeasureUnit(project.FlowUnits), qfill_left.ToMeasureUnit(project.FlowUnits), project.FlowUnits.UnitToString()));
                        }
                    }
                }
                else if (q_analysis.Rupture == q_analysis.Max())
                {
                    // A rising section, or a level one longer than 50, supplies the right station;
                    // a level or falling section supplies the left, so a long level section gets
                    // both.
                    if (d_elevation > 0 || (d_elevation == 0 && t_distance > 50))
                    {
                        if (logging)
                        {
                            log.Add(String.Format("Supplying valves due to rapture value of {0} and delta elevation of {1}", q_analysis.Rupture, d_elevation));
                        }
                        SupplyValves(right, valve_elements, q_analysis.Rupture, qfill_left, 0, false, logging);
                        if (logging)
                        {
                            right.AddDebug(String.Format("Adding valves due to rapture analysis - LS\nCalculated intake: {0:F2} {2}\nCalculated discharge: {1:F2} {2}\n", q_analysis.Rupture.ToMeasureUnit(project.FlowUnits), qfill_left.ToMeasureUnit(project.FlowUnits), project.FlowUnits.UnitToString()));
                        }
                    }
                    if(d_elevation <= 0)
                    {
                        if (logging)
                        {
                            log.Add(String.Format("Supplying valves due to rapture value of {0} and delta elevation of {1}", q_analysis.Rupture, d_elevation));
                        }
                        SupplyValves(left, valve_elements, q_analysis.Rupture, qfill_left, -1, false, logging);
                        if (logging)
                        {
                            left.AddDebug(String.Format("Adding valves due to rapture analysis - RS\nCalculated intake: {0:F2} {2}\nCalculated discharge: {1:F2} {2}\n", q_analysis.Rupture.ToMeasureUnit(project.FlowUnits), qfill_left.ToMeasureUnit(project.FlowUnits), project.FlowUnits.UnitToString()));
                        }
                    }
                }
            }
            else if (qfill_left != 0 && slope > 0.01)
            {
                if (logging)
                {
                    log.Add(String.Format("Supplying valves due to fill rate value of {0} and slope of {1}", qfill_left, slope));
                }
                SupplyValves(right, valve_elements, 0, qfill_left, -1, false, logging);
                if (logging)
                {
                    right.AddDebug(String.Format("Adding valves due to  fill rate analysis - LS\nCalculated intake: {0:F2} {2}\nCalculated discharge: {1:F2} {2}\nSlope: {3:F0}%\n", 0, qfill_left.ToMeasureUnit(project.FlowUnits), project.FlowUnits.UnitToString(), slope * 100));
                }
            }
        }

    }
}
