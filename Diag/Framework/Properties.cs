using System.Reflection;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Provides local static methods for common operations involving class and object properties.
	/// This cross-reflection code has been replicated from the Alvovio.Db.NewObjects.Properties class,
	/// because that class contained additional dependencies that needed to be avoided.
	/// </summary>
	/// <typeparam name="S">Source type</typeparam>
	/// <typeparam name="D">Destination type</typeparam>
	public class Properties<S, D>
	{
		/// <summary>
		/// Field initializers run before the constructor body, so both arrays are filled when Copy
		/// runs. Reflection is redone for every instance.
		/// </summary>
		PropertyInfo[] sourceProperties = typeof(S).GetProperties();
		PropertyInfo[] destProperties = typeof(D).GetProperties();

		/// <summary>
		/// Copy properties from source object to destination object.
		/// </summary>
		/// <param name="sourceObject"></param>
		/// <param name="destObject"></param>
		public Properties(object sourceObject, object destObject)
		{
			// An instance exists only for this side effect; the object holds nothing useful
			// afterwards.
			Properties.Copy(sourceProperties, destProperties, sourceObject, destObject);
		}
	}

	/// <summary>
	/// Provides local static methods for common operations involving class and object properties.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class Properties<T>
	{
		PropertyInfo[] properties = typeof(T).GetProperties();

		/// <summary>
		/// Copy a class onto another matching class.
		/// </summary>
		/// <param name="sourceObject"></param>
		/// <param name="destObject"></param>
		public Properties(object sourceObject, object destObject)
		{
			// The same PropertyInfo is used on both objects, so destObject must be a T or derived
			// from it.
			Properties.Copy(properties, sourceObject, destObject);
		}
	}

	/// <summary>
	/// Provides local static methods for common operations involving class and object properties.
	/// </summary>
	public class Properties
	{
		#region Static Methods

		/// <summary>
		/// Copy matching source properties to matching destination properties, adding these values
		/// to the destination object instance.
		/// </summary>
		public static void Copy(PropertyInfo[] sourceProperties, PropertyInfo[] destProperties, object sourceObject, object destObject)
		{
			PropertyInfo sourceProp = null;
			PropertyInfo destProp = null;

			// A null array makes the copy a no-op.
			if (sourceProperties == null || destProperties == null) return;

			for (int i = 0; i < sourceProperties.Length; i++)
			{
				sourceProp = sourceProperties[i];
				for (int j = 0; j < destProperties.Length; j++)
				{
					destProp = destProperties[j];
					// Properties are matched by name only. Type compatibility and a setter are
					// left to SetValue, which throws if either is missing.
					if (sourceProp.Name == destProp.Name)
					{
						destProp.SetValue(destObject, sourceProp.GetValue(sourceObject, null), null);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Copy matching source properties to destination properties, adding these values
		/// to the destination object instance.
		/// </summary>
		public static void Copy(PropertyInfo[] sourceProperties, object sourceObject, object destObject)
		{
			PropertyInfo sourceProp = null;

			if (sourceProperties == null) return;

			for (int i = 0; i < sourceProperties.Length; i++)
			{
				sourceProp = sourceProperties[i];

				// Every property is copied, so a read-only property in the list makes SetValue
				// throw.
				sourceProp.SetValue(destObject, sourceProp.GetValue(sourceObject, null), null);
			}
		}
		#endregion
	}

}
