// Namespaces that files of this part name in a using directive but that hold no type in this
// program (their types came from other assemblies); declared here so the directives resolve.
namespace Alvovio.Help.Reports { }
namespace Alvovio.Help.Memory { }
namespace Alvovio.Help.ExceptionReporting { }
namespace Alvovio.Help.Services { }
namespace Alvovio.Diag.Config { }
namespace Alvovio.Diag.DefineNS { }
namespace Alvovio.Diag.Helper { }
namespace Alvovio.Diag.Webrep { }
namespace Alvovio.Diag.Database.AppData { }
namespace Alvovio.Diag.Database.Sdconfig { }
namespace Alvovio.Diag.Framework.PrepareScript { }
namespace Alvovio.Diag.Framework.Query { }
namespace Alvovio.CarbonDiag.FileCollection.Blob { }
