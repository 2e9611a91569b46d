#region

using System;
using System.Collections.Generic;
using Alvovio.Diag.Database;
using Alvovio.Diag.SessionViews;

#endregion

namespace Alvovio.Diag.Reporting
{
    // Maps reporting interfaces to their concrete types
    public class ReportingRegistrations
    {
        // Interface type to implementing type
        public static Dictionary<Type, Type> TypeMap = new Dictionary<Type, Type>
                                                                {
                                                                    {typeof (IProductReporting), typeof (ProductReporting)},
                                                                    {typeof (IProductShortName), typeof (ProductShortName)},
                                                                    {typeof (ISdSystem), typeof (SdSystemReporting)},
                                                                };
    }
}
