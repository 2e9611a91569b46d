/*
 * Maps element types to handler types through a TypeFactory. ModifyItem looks up the handler for
 * an element's runtime type and, if it implements IDocX, lets it modify the document, while
 * unmapped types are skipped.
 */
using System;
using System.Collections.Generic;
using Novacode;

using Alvovio.Diag.Framework;
using Alvovio.Help.Factory;

namespace Alvovio.Diag.Ui.Net4
{
	class PsElementFactory
	{
		#region Private Members
		static readonly List<KeyValuePair<Type, Type>> _TypeMappings = new List<KeyValuePair<Type, Type>>()
		{
			new KeyValuePair<Type,Type>(typeof(PsSqlTable), typeof(DocXTable)),
		};
		static readonly TypeFactory _WordDocCreateTypes = new TypeFactory(_TypeMappings);

		internal static void ModifyItem(DocX docX, PsElement psElement)
		{
			IDocX t = _WordDocCreateTypes.ReturnMapped(psElement.GetType()) as IDocX;
			if (t == null)
			{
				return;
			}
			t.Modify(docX, psElement);
		}
		#endregion
	}
}
