/*
 * Extends the base main form with AutoCAD import and export of the station list in
 * Project.Stations. The load handler moves the designer's context-menu items into the form's
 * import and export drop-downs. Each click handler minimizes the form, prompts on the AutoCAD
 * command line, and then restores the form. The two import handlers read polyline vertices, turn
 * them into running distance and elevation, and append stations, skipping vertices that a slope or
 * angle test marks as negligible; they then refresh the table, graph and report views. The export
 * handler draws the stations back as a polyline in model space and stacks each station's accessory
 * blocks above its vertex.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Windows;
using System.IO;
using System.Reflection;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace BravaVan
{
    public partial class MainForm : DorriLix.MainForm
    {
        public MainForm()
        {
            InitializeComponent();
            import3DPolylineToolStripMenuItem.Image =
                Properties.Resources.impacad;
            importProfileToolStripMenuItem.Image =
                Properties.Resources.impacad;
        }

        /// <summary>
        /// Runs when the form loads and merges the designer-made context-menu items into the import
        /// and export drop-downs. This is what makes the three click handlers below reachable.
        /// </summary>
        private void MainForm_Load (
            object sender,
            EventArgs e
            )
        {
            // The items are copied into an array first because adding a ToolStripItem to another
            // menu removes it from its previous owner. Reading mnuImport.Items directly would
            // therefore change the collection while it is being read.
            ToolStripItem[] mnuItems =
                new ToolStripItem[mnuImport.Items.Count];
            mnuImport.Items.CopyTo(mnuItems, 0);
            importToolStripMenuItem.DropDownItems.AddRange(mnuItems);
            mnuItems = new ToolStripItem[mnuExport.Items.Count];
            mnuExport.Items.CopyTo(mnuItems, 0);
            exportToolStripMenuItem.DropDownItems.AddRange(mnuItems);
        }

        /// <summary>
        /// Builds stations from a 2D polyline read as a drawn profile. Its X steps become
        /// horizontal distance and its Y steps become elevation change, both scaled and starting
        /// from values the user enters.
        /// </summary>
        private void importProfileToolStripMenuItem_Click(
            object sender,
            EventArgs e
            )
        {
            // Minimizing hides the form so the user can pick in the drawing. Each non-exception
            // exit, including the early return below, sets the form back to Normal.
            WindowState = FormWindowState.Minimized;
            Editor ed =
                Application.DocumentManager.MdiActiveDocument.Editor;
            PromptEntityResult selPolyline =
                ed.GetEntity("\nPlease select a polyline: ");
            if (selPolyline.Status == PromptStatus.OK)
            {
                // The transaction only opens the picked entity and its vertices for reading, and
                // it is disposed without a commit.
                Database db = HostApplicationServices.WorkingDatabase;
                TransactionManager tm =
                    db.TransactionManager;
                using (Transaction t = tm.StartTransaction())
                {
                    List<Point3d> vertices =
                        new List<Point3d> ();
                    Entity ent = t.GetObject(selPolyline.ObjectId,
                        OpenMode.ForRead) as Entity;
                    // Lightweight polylines expose their vertices by index, while old-style 2D
                    // polylines enumerate vertex object ids that must each be opened. Any other
                    // entity type leaves the list empty and is rejected by the count check.
                    if (ent is Polyline)
                    {
                        Polyline pl = ent as Polyline;
                        for (int i = 0; i < pl.NumberOfVertices; i++)
                        {
                            Point3d pt = pl.GetPoint3dAt(i);
                            vertices.Add(pt);
                        }
                    }
                    else if (ent is Polyline2d)
                    {
                        Polyline2d pl = ent as Polyline2d;
                        foreach (ObjectId id in pl)
                        {
                            Vertex2d v =
                                t.GetObject(id, OpenMode.ForRead) as Vertex2d;
                            vertices.Add(pl.VertexPosition(v));
                        }
                    }
                    // Fewer than two vertices give no first segment for the direction test and no
                    // distance, so the import ends here with a message.
                    if (vertices.Count < 2)
                    {
                        ed.WriteMessage (
                            "Illegal polyline picked for profile (less then 2 vertices)");
                        WindowState = FormWindowState.Normal;
                        return;
                    }
                    // The prompt draws a rubber-band line from the point where the polyline was
                    // picked, so the user can show the flow direction visually.
                    PromptPointOptions ptsopt =
                        new PromptPointOptions("\nPlease specify flow direction:");
                    ptsopt.BasePoint = selPolyline.PickedPoint;
                    ptsopt.UseBasePoint = true;
                    ptsopt.UseDashedLine = true;
                    PromptPointResult dirpt = ed.GetPoint(ptsopt);
                    // The flow direction is compared with the first segment, and a negative dot
                    // product means they point opposite ways, so the vertex order is reversed.
                    // Example: a first segment of (10,0,0) and a flow point to the left of the
                    // pick give -1, and the last vertex becomes first. Cancelling keeps the drawn
                    // order.
                    if (dirpt.Status == PromptStatus.OK)
                    {
                        Vector3d direction =
                            dirpt.Value - selPolyline.PickedPoint;
                        Vector3d normaldir = direction.GetNormal();
                        Vector3d verticedir =
                            (vertices[1] - vertices[0]).GetNormal();
                        if (normaldir.DotProduct(verticedir)<0)
                        {
                            vertices.Reverse();
                        }
                    }
                    // Each numeric prompt accepts Enter as its default. If the prompt is
                    // cancelled, the variable keeps its initial value, which equals that default.
                    double distance = 0.0;
                    {
                        PromptDoubleOptions db_opt =
                            new PromptDoubleOptions("\nPlease specify starting distance: ");
                        db_opt.DefaultValue = 0.0;
                        db_opt.UseDefaultValue = true;
                        PromptDoubleResult db_res = ed.GetDouble(db_opt);
                        if (db_res.Status == PromptStatus.OK)
                        {
                            distance = db_res.Value;
                        }
                    }
                    double elevation = 0.0;
                    {
                        PromptDoubleOptions db_opt =
                            new PromptDoubleOptions("\nPlease specify starting elevation: ");
                        db_opt.DefaultValue = 0.0;
                        db_opt.UseDefaultValue = true;
                        PromptDoubleResult db_res = ed.GetDouble(db_opt);
                        if (db_res.Status == PromptStatus.OK)
                        {
                            elevation = db_res.Value;
                        }
                    }
                    // The filter is given as a slope percentage, and 0 keeps every vertex.
                    double filter = 0.0;
                    {
                        PromptDoubleOptions db_opt =
                            new PromptDoubleOptions("\nPlease specify filtering slope percentage: ");
                        db_opt.DefaultValue = 0.0;
                        db_opt.UseDefaultValue = true;
                        PromptDoubleResult db_res = ed.GetDouble(db_opt);
                        if (db_res.Status == PromptStatus.OK)
                        {
                            filter = db_res.Value;
                        }
                    }
                    double scaleX = 1.0;
                    {
                        PromptDoubleOptions db_opt =
                            new PromptDoubleOptions("\nPlease specify X axis scale factor: ");
                        db_opt.DefaultValue = 1.0;
                        db_opt.UseDefaultValue = true;
                        PromptDoubleResult db_res = ed.GetDouble(db_opt);
                        if (db_res.Status == PromptStatus.OK)
                        {
                            scaleX = db_res.Value;
                        }
                    }
                    double scaleY = 1.0;
                    {
                        PromptDoubleOptions db_opt =
                            new PromptDoubleOptions("\nPlease specify Y axis scale factor: ");
                        db_opt.DefaultValue = 1.0;
                        db_opt.UseDefaultValue = true;
                        PromptDoubleResult db_res = ed.GetDouble(db_opt);
                        if (db_res.Status == PromptStatus.OK)
                        {
                            scaleY = db_res.Value;
                        }
                    }
                    // filterLim turns the percentage into a threshold, so 1 becomes 0.01.
                    // filterDel sums 1 minus the cosine of each turn since the last emitted
                    // station.
                    Vector3d lastDir = Vector3d.ZAxis;
                    double filterLim = filter/100;
                    double filterDel = 0.0;
                    // Distance and elevation advance for every vertex, even skipped ones, so each
                    // emitted station carries the true running totals. Distance grows by the
                    // absolute X step and so never decreases whichever way the polyline runs,
                    // while elevation follows the signed Y step.
                    for (int i=0;i<vertices.Count;i++)
                    {
                        if (i > 0)
                        {
                            lastDir = vertices[i] - vertices[i - 1];
                            distance += Math.Abs(lastDir.X) * scaleX;
                            elevation += lastDir.Y * scaleY;
                            // Only interior vertices can be skipped, so the first and last
                            // vertices always become stations. Example with filter 1: a turn with
                            // cosine 0.995 adds 0.005 and is skipped. A following turn with cosine
                            // 0.99 brings the sum to 0.015, which reaches 0.01, so that vertex
                            // becomes a station and the sum is reset.
                            if (filter != 0.0 &&
                                i < vertices.Count - 1)
                            {
                                Vector3d nextDir =
                                    (vertices[i + 1] - vertices[i]).GetNormal();
                                lastDir = lastDir.GetNormal();
                                filterDel += 1.0 - lastDir.DotProduct(nextDir);
                                if (filterDel < filterLim)
                                {
                                    continue;
                                }
                            }
                        }
                        filterDel = 0.0;
                        // StationID uses the vertex index padded to three digits, so skipped
                        // vertices leave gaps such as STA_000 followed by STA_003.
                        FenneRex.Station station = new FenneRex.Station(Project)
                            {
                                StationID = String.Format(
                                    "STA_{0:D3}",
                                    i),
                                Distance = distance,
                                Elevation = elevation
                            };
                        // Only the first station of an empty project receives a
                        // MaximumNegativePressureProperty setting. Stations are appended to any
                        // already present, so a second import adds after the existing ones.
                        if (Project.Stations.Count == 0)
                        {
                            station.Settings.Add(
                                new FenneRex.Station.MaximumNegativePressureProperty(4.0));
                        }
                        Project.Stations.Add(station);
                    }
                    
                    // The table, the graph markers and extent, and the report are refreshed only
                    // after all stations have been added.
                    ProjectTableForm.UpdateView ();
                    ProjectGraphForm.RefreshMarkers ();
                    ProjectGraphForm.FitToView ();
                    ProjectReportForm.RefreshReport ();
                }
            }

            WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// Draws the project's stations as a polyline starting at a picked point, with distance
        /// differences scaled along X and elevation differences scaled along Y. Each station's
        /// accessory drawings are inserted as block references above its vertex.
        /// </summary>
        private void exportProfileToolStripMenuItem_Click(
            object sender,
            EventArgs e
            )
        {
            WindowState = FormWindowState.Minimized;
            Editor ed =
                Application.DocumentManager.MdiActiveDocument.Editor;
            PromptPointResult p =
                ed.GetPoint("Please select insertion point: ");
            if (p.Status == PromptStatus.OK)
            {
                double scaleX = 1.0;
                {
                    PromptDoubleOptions db_opt =
                        new PromptDoubleOptions("\nPlease specify X axis scale factor: ");
                    db_opt.DefaultValue = 1.0;
                    db_opt.UseDefaultValue = true;
                    PromptDoubleResult db_res = ed.GetDouble(db_opt);
                    if (db_res.Status == PromptStatus.OK)
                    {
                        scaleX = db_res.Value;
                    }
                }
                double scaleY = 1.0;
                {
                    PromptDoubleOptions db_opt =
                        new PromptDoubleOptions("\nPlease specify Y axis scale factor: ");
                    db_opt.DefaultValue = 1.0;
                    db_opt.UseDefaultValue = true;
                    PromptDoubleResult db_res = ed.GetDouble(db_opt);
                    if (db_res.Status == PromptStatus.OK)
                    {
                        scaleY = db_res.Value;
                    }
                }
                // Accessory blocks are scaled uniformly by this factor, independent of the
                // profile's X and Y scales.
                double scaleAcc = 0.1;
                {
                    PromptDoubleOptions db_opt =
                        new PromptDoubleOptions("\nPlease specify accessories scale factor: ");
                    db_opt.DefaultValue = 0.1;
                    db_opt.UseDefaultValue = true;
                    PromptDoubleResult db_res = ed.GetDouble(db_opt);
                    if (db_res.Status == PromptStatus.OK)
                    {
                        scaleAcc = db_res.Value;
                    }
                }
                Database db =
                    HostApplicationServices.WorkingDatabase;
                    TransactionManager tm =
                        db.TransactionManager;
                    // The form is modeless, so the drawing is locked before it is written to. The
                    // lock is released in the finally block whether the transaction commits or
                    // aborts.
                    Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock =
                        Application.DocumentManager.MdiActiveDocument.LockDocument (
                            Autodesk.AutoCAD.ApplicationServices.DocumentLockMode.ProtectedAutoWrite,
                            null,
                            null,
                            true
                            );
                try
                {
                    using (Transaction t = tm.StartTransaction())
                    {
                        try
                        {
                            BlockTable bt = tm.GetObject(
                                db.BlockTableId,
                                OpenMode.ForRead,
                                false) as BlockTable;
                            BlockTableRecord btr = tm.GetObject(
                                bt[BlockTableRecord.ModelSpace],
                                OpenMode.ForWrite,
                                false) as BlockTableRecord;
                            Polyline pl =
                                new Polyline();
                            // The first station lands exactly on the picked point, and each later
                            // one is offset by its differences from the previous station. Example:
                            // stations at distance 0, elevation 100 and distance 50, elevation 98,
                            // with scales 1 and 10 and a pick at (1000,2000), give vertices
                            // (1000,2000) and (1050,1980).
                            double X = p.Value.X;
                            double Y = p.Value.Y;
                            FenneRex.Station prev = null;
                            foreach (FenneRex.Station s in Project.Stations)
                            {
                                X += prev == null ? 0.0 :
                                    (s.Distance - prev.Distance) * scaleX;
                                Y += prev == null ? 0.0 :
                                    (s.Elevation - prev.Elevation) * scaleY;
                                Point2d pt =
                                    new Point2d (X, Y);
                                // Inserting at index NumberOfVertices appends each vertex at the
                                // end with zero bulge and zero widths, so all segments are
                                // straight.
                                pl.AddVertexAt(
                                    pl.NumberOfVertices,
                                    pt,
                                    0.0,
                                    0.0,
                                    0.0
                                    );
                                prev = s;
                                // aY is the height for the next accessory at this station. It
                                // starts at the vertex and climbs as blocks are stacked.
                                double aY = pt.Y;
                                foreach (FenneRex.Accessory acc in s.Accessories)
                                {
                                    if (acc.Drawing != null)
                                    {
                                        // The accessory's stored drawing bytes are written beside
                                        // the current drawing file as Name.dwg only when no file
                                        // of that name exists. An existing file is reused
                                        // unchanged.
                                        string path =
                                            Path.GetDirectoryName(db.Filename)
                                            + "\\" +
                                            acc.Name + ".dwg";
                                        if (!File.Exists (path))
                                        {
                                            FileStream fs =
                                                File.OpenWrite (path);
                                            fs.Write(
                                                acc.Drawing,
                                                0,
                                                acc.Drawing.Length
                                                );
                                            fs.Close ();
                                        }
                                        using Database adb =
                                            new Database (false, true);
                                        // The file is read into a separate database, which is
                                        // disposed at the end of this if block. db.Insert copies
                                        // it into the drawing as a block definition named after
                                        // the accessory.
                                        adb.ReadDwgFile (
                                            path,
                                            FileShare.ReadWrite,
                                            false,
                                            ""
                                            );
                                        ObjectId blockId = db.Insert (
                                            acc.Name,
                                            adb,
                                            false
                                            );
                                        // The reference is placed at the vertex's X and the
                                        // current stack height, at Z 0.
                                        BlockReference br =
                                            new BlockReference(
                                                new Point3d (
                                                    pt.X,
                                                    aY,
                                                    0.0
                                                    ),
                                                blockId
                                                );
                                        br.ScaleFactors =
                                            new Scale3d(
                                                scaleAcc,
                                                scaleAcc,
                                                scaleAcc
                                                );
                                        // Registering the reference with the transaction makes it
                                        // part of the commit or abort below.
                                        btr.AppendEntity(br);
                                        t.AddNewlyCreatedDBObject(br, true);
                                        // The block's height is read through reflection from the
                                        // GeometricExtents property, or from GeomExtents if the
                                        // first is absent. aY then rises by 1.1 times that height,
                                        // so a block 2 units tall lifts the next one by 2.2. Any
                                        // failure here is ignored, and the next accessory is then
                                        // placed at the same height.
                                        try
                                        {
                                            PropertyInfo vprop = br.GetType().GetProperty (
                                                "GeometricExtents");
                                            Extents3d ext;
                                            if (vprop != null)
                                            {
                                                ext = (Extents3d) vprop.GetValue (br, null);
                                            }
                                            else
                                            {
                                                vprop = br.GetType ().GetProperty (
                                                "GeomExtents");
                                                ext = (Extents3d)vprop.GetValue(br, null);
                                            }
                                            aY += (ext.MaxPoint - ext.MinPoint).Y*1.1;
                                        }
                                        catch (System.Exception)
                                        {
                                        }
                                    }
                                }
                            }
                            // The polyline is added after the loop so it already holds every
                            // vertex. SetDatabaseDefaults gives it the drawing's current defaults,
                            // such as the layer.
                            pl.SetDatabaseDefaults();
                            btr.AppendEntity(pl);
                            t.AddNewlyCreatedDBObject(pl, true);
                            t.Commit();
                        }
                        catch (System.Exception ex)
                        {
                            // Any failure aborts the whole transaction, discarding the polyline
                            // and every block added so far, and is reported on the command line.
                            t.Abort();
                            ed.WriteMessage("\nExport failed: " + ex.Message);
                        }
                    }
                }
                finally
                {
                    if (docLock != null)
                        docLock.Dispose ();
                }
            }

            WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// Builds stations from a 3D polyline. Distance accumulates each segment's plan length in
        /// XY, and elevation is the starting elevation plus each vertex's own Z rather than a
        /// running sum.
        /// </summary>
        private void import3DPolylineToolStripMenuItem_Click(
            object sender,
            EventArgs e
            )
        {
            WindowState = FormWindowState.Minimized;
            Editor ed =
                Application.DocumentManager.MdiActiveDocument.Editor;
            PromptEntityResult selPolyline =
                ed.GetEntity("\nPlease select a 3D poliline: ");
            if (selPolyline.Status == PromptStatus.OK)
            {
                Database db = HostApplicationServices.WorkingDatabase;
                TransactionManager tm =
                    db.TransactionManager;
                using (Transaction t = tm.StartTransaction())
                {
                    Entity ent = t.GetObject(selPolyline.ObjectId,
                        OpenMode.ForRead) as Entity;
                    // Any selection that is not a 3D polyline is silently ignored, and no stations
                    // are added.
                    Polyline3d pl = ent as Polyline3d;
                    if (pl != null)
                    {
                        List<Point3d> vertices =
                            new List<Point3d> ();
                        foreach (ObjectId id in pl)
                        {
                            PolylineVertex3d v =
                                t.GetObject(id, OpenMode.ForRead) as PolylineVertex3d;
                            vertices.Add(v.Position);
                        }
                        
                        double distance = 0.0;
                        {
                            PromptDoubleOptions db_opt =
                                new PromptDoubleOptions("\nPlease specify starting distance: ");
                            db_opt.DefaultValue = 0.0;
                            db_opt.UseDefaultValue = true;
                            PromptDoubleResult db_res = ed.GetDouble(db_opt);
                            if (db_res.Status == PromptStatus.OK)
                            {
                                distance = db_res.Value;
                            }
                        }
                        double elevation = 0.0;
                        {
                            PromptDoubleOptions db_opt =
                                new PromptDoubleOptions("\nPlease specify starting elevation: ");
                            db_opt.DefaultValue = 0.0;
                            db_opt.UseDefaultValue = true;
                            PromptDoubleResult db_res = ed.GetDouble(db_opt);
                            if (db_res.Status == PromptStatus.OK)
                            {
                                elevation = db_res.Value;
                            }
                        }
                        // prevVect equal to the Z axis marks that no previous segment exists yet,
                        // so the angle test is skipped for vertices 0 and 1.
                        Vector3d prevVect = Vector3d.ZAxis;
                        Vector3d lastDir = Vector3d.ZAxis;
                        for (int i = 0; i < vertices.Count; i++)
                        {
                            if (i > 0)
                            {
                                lastDir = vertices[i] - vertices[i - 1];
                                Vector3d v =
                                    new Vector3d(lastDir.X, lastDir.Y, 0.0);
                                // Example: a step of (3,4,12) adds 5 to distance, and the 12 in Z
                                // appears only through the vertex's own elevation.
                                distance += v.Length;
                                // This compares the segment ending at this vertex with the segment
                                // before it, and skips the vertex when their cosine exceeds 0.99.
                                // prevVect then moves on to the current segment, so each
                                // comparison is with the immediately preceding segment, not the
                                // last emitted one. The last vertex is always kept.
                                if (prevVect != Vector3d.ZAxis &&
                                    i < vertices.Count - 1)
                                {
                                    prevVect = prevVect.GetNormal ();
                                    lastDir = lastDir.GetNormal ();
                                    double cosa = lastDir.DotProduct (prevVect);
                                    if (cosa > 0.99)
                                    {
                                        prevVect = lastDir;
                                        continue;
                                    }
                                }
                            }
                            // Elevation example: a starting elevation of 10 and a vertex Z of 3.5
                            // give 13.5. No first-station setting is added on this path.
                            Project.Stations.Add(new FenneRex.Station(Project)
                                {
                                    StationID = String.Format(
                                        "STA_{0:D3}",
                                        i),
                                    Distance = distance,
                                    Elevation = elevation + vertices [i].Z
                                });
                            // After an emitted station, prevVect takes the current segment for the
                            // next comparison. For vertex 0 this is still the Z axis.
                            prevVect = lastDir;
                        }
                        ProjectTableForm.UpdateView ();
                        ProjectGraphForm.RefreshMarkers ();
                        ProjectGraphForm.FitToView ();
                        ProjectReportForm.RefreshReport ();
                    }
                }
            }

            WindowState = FormWindowState.Normal;
        }
    }
}
