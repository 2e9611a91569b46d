using System;
using System.Security.AccessControl;

namespace Alvovio.Diag.Products.Product
{
    /// <summary>
    /// Internal structure used to define additional status criteria with product type.
    /// </summary>
    class RegEntry
    {
        /// <param name="name">Name of Registry Item.</param>
        /// <param name="type">Type of Registry Item.</param>
        /// <param name="value">Value of Registry Item.</param>
        public RegEntry(string name, Microsoft.Win32.RegistryValueKind type, object value)
        {
            Name = name;
            RegType = type;
            Value = value;
        }
        public string Name { get; set; }
        public Microsoft.Win32.RegistryValueKind RegType { get; set; }
        public object Value { get; set; }

        /// <summary>
        /// The private constructor keeps outside code from creating an entry without its name, type
        /// and value.
        /// </summary>
        private RegEntry()
        {
        }
    }
}
