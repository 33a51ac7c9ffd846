/*
 * Base for element properties: holds a property ID and a flag, and gives empty defaults for Carat
 * text, Carat JSON and Kratos output, which subclasses override.
 */
using System;
using System.Collections.Generic;
using TeDaSharp;

namespace TeDaSharp.ElementProperties
{
    public class Property
    {
        private int _propertyID;
        private bool _is_fofi_ele;
        public int propertyID { get { return _propertyID; } set { _propertyID = value; } }
        public Boolean is_fofi_ele { get { return _is_fofi_ele; } set { _is_fofi_ele = value; } }

        protected Property() { }

        protected Property(int propertyID, Boolean is_fofi_ele = false)
        {
            this.propertyID = propertyID;
            this.is_fofi_ele = is_fofi_ele;
        }

        public virtual List<String> getCaratProperty(int _opt = 0)
        {
            return new List<string>();
        }

        public virtual Dictionary<string, object> getCaratPropertyJSON()
        {
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// The base version never reports a match, not even for the same instance, so only
        /// overriding classes can be found equal.
        /// </summary>
        public virtual bool isTheSame(Property comparison)
        {
            return false;
        }

        public virtual List<Dictionary<string, object>> getKratosProperty()
        {
            return new List<Dictionary<string, object>>();
        }
    }
}
