using System;
using System.Reflection;
using System.Xml.Serialization;

namespace Alvovio.Diag.Framework
{
	public static class PsDocDisplayExtensions
	{
		/// <summary>
		/// The one name a Display value is known by outside the program (the name stored in
		/// report files): the first current member with that value, by its XML name where it has
		/// one. Display has several names per value, so ToString() does not give a fixed one.
		/// </summary>
		public static string ToCanonicalString(this PsDoc.Display display)
		{
			foreach (var field in typeof(PsDoc.Display).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				if ((PsDoc.Display)field.GetValue(null) != display || field.IsDefined(typeof(ObsoleteAttribute), false))
					continue;
				var xml = (XmlEnumAttribute)Attribute.GetCustomAttribute(field, typeof(XmlEnumAttribute));
				return xml != null && !string.IsNullOrEmpty(xml.Name) ? xml.Name : field.Name;
			}
			return ((int)display).ToString();
		}
	}
}
