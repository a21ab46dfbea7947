using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using FenneRex;

namespace DorriLix
{
    /// <summary>
    /// A read-only column whose cells show a station's accessories by name.
    /// </summary>
    public class DataGridViewAccessoriesColumn : DataGridViewColumn
    {
        public DataGridViewAccessoriesColumn()
            : base(new DataGridViewAccessoriesCell())
        {
            ReadOnly = true;
        }
    }

    public class DataGridViewAccessoriesCell : DataGridViewTextBoxCell
    {
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            var accessories = value as IEnumerable<Accessory>;
            return accessories == null ? "" : String.Join(", ", accessories.Select(a => a.Name).ToArray());
        }
    }
}
