using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Framework
{
	public class CreateInstance
	{

		public List<Type> List { get; set; }

        
        public CreateInstance()
        {
            this.List = new List<Type>();
        }
        public CreateInstance(List<Type> list)
        {
            this.List = list;
        }
		/// <summary>
		/// Returns an instance of the first listed type assignable to type T.
		/// If none is found, it throws when isNotFoundException is true, otherwise it returns the default of T.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="isNotFoundException"></param>
		public T GetInstance<T>(bool isNotFoundException = true)
		{
			// Takes the first match in list order. T itself, derived types and implementing types
			// all count as matches. Activator needs a public parameterless constructor.
			var res = List.Find(p => typeof(T).IsAssignableFrom(p)); // do not use the "is" keyword here.

			if (res != null)
                return (T)Activator.CreateInstance(res);
			
			if (isNotFoundException)
				throw new KeyNotFoundException("No match found for type :" + typeof(T).Name);

			return default(T);
		}
	}
}
