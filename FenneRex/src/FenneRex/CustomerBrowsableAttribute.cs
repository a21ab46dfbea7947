/*
 * Carries a single flag, true unless the bool constructor passes false. Station's accessory editor
 * sets a grid's BrowsableAttributes to CustomerBrowsable(true), and the attribute comparison then
 * leaves out properties whose flag is false.
 */
using System;
using System.ComponentModel;

namespace FenneRex
{
    /// <summary>
    /// filter the properties based on CustomerBrowsable Attribute
    /// when CustomerBrowsable is false the property is not visible
    /// in the PropertyGrid
    /// </summary>
    public class CustomerBrowsableAttribute : Attribute
    {
        bool value = true;

        public CustomerBrowsableAttribute()
        {
            value = true;
        }

        public CustomerBrowsableAttribute(bool value)
        {
            this.value = value;
        }

        public bool Browsable
        {
            get { return this.value; }
        }
    }
}
