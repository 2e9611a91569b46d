/*
 * Declares four database-variable classes of the same shape, one per product family, each holding
 * a list of DefinitionDate records. Each derives from DbVarClass with itself as the type argument
 * and overrides Dll with the same DLL name. Each constructor starts the list empty, so code that
 * adds records needs no null check, although the public setter can still replace the list.
 */
using System.Collections.Generic;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Products
{
    public class NISDefinitionDates : DbVarClass<NISDefinitionDates>
    {
        /// <summary>
        /// All four classes return the same DLL name here, so apart from their type names and list
        /// contents they are interchangeable.
        /// </summary>
        protected override string Dll
        {
            get
            {
                return "Selsarex.dll";
            }
        }

        /// <summary>
        /// The setter allows the list to be replaced or set to null after construction, so readers
        /// that accept an assigned value should not assume it is non-null.
        /// </summary>
        public List<DefinitionDate> DefinitionDatesList { get; set; }

        public NISDefinitionDates()
        {
            DefinitionDatesList = new List<DefinitionDate>();
        }
    }

    public class N360DefinitionDates : DbVarClass<N360DefinitionDates>
    {
        protected override string Dll
        {
            get
            {
                return "Selsarex.dll";
            }
        }

        public List<DefinitionDate> DefinitionDatesList { get; set; }

        public N360DefinitionDates()
        {
            DefinitionDatesList = new List<DefinitionDate>();
        }
    }

    public class NAVDefinitionDates : DbVarClass<NAVDefinitionDates>
    {
        protected override string Dll
        {
            get
            {
                return "Selsarex.dll";
            }
        }

        public List<DefinitionDate> DefinitionDatesList { get; set; }

        public NAVDefinitionDates()
        {
            DefinitionDatesList = new List<DefinitionDate>();
        }
    }

    public class SEPCDefinitionDates : DbVarClass<SEPCDefinitionDates>
    {
        protected override string Dll
        {
            get
            {
                return "Selsarex.dll";
            }
        }

        public List<DefinitionDate> DefinitionDatesList { get; set; }

        public SEPCDefinitionDates()
        {
            DefinitionDatesList = new List<DefinitionDate>();
        }
    }
}
