/*
 * Paints a boolean property's value as a checkbox inside its property grid cell: returning true
 * from GetPaintValueSupported makes the grid call PaintValue with the cell bounds.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace FenneRex
{
    public class CheckBoxInPropertyGridEditor : UITypeEditor
    {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        { //tell the designer that we'd like to paint
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        { //actually do the painting
            ControlPaint.DrawCheckBox(e.Graphics, e.Bounds, (Boolean)e.Context.PropertyDescriptor.GetValue(e.Context.Instance) ? ButtonState.Checked : ButtonState.Normal);
            // Removes the painted box from the clip region so later drawing in the cell cannot
            // cover it.
            e.Graphics.ExcludeClip(e.Bounds);
        }
    }
}
