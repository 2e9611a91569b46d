/*
 * Word document creators working from a proactive service or from a document and file name; the
 * generic form returns a PsResult subtype and takes a BackgroundWorker for the service overload.
 */
using System.ComponentModel;

using Alvovio.Diag.Framework.PsDoc;

namespace Alvovio.Diag.Framework
{
	public interface IPsWordDoc
	{
		void Create(ProactiveService proactiveService);
		void Create(PsDoc.Document document, string filename, PsDoc.Display context = PsDoc.Display.ProtectionOverview);
	}

	public interface IPsWordDoc<T> where T : PsResult
	{
		T Create(ProactiveService proactiveService, BackgroundWorker backgroundWorker);
		T Create(PsDoc.Document document, string filename, PsDoc.Display context = PsDoc.Display.ProtectionOverview);
	}
}
