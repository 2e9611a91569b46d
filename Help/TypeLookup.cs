/*
 * Resolves a requested type to an implementation found in other assemblies and creates instances
 * of it. On first use it loads the source assemblies and collects the types marked with the
 * attribute TU. Each is mapped to the first type in the target assemblies that can be assigned to
 * it. The map is built once under a lock and read without one afterwards. Create instantiates the
 * mapped type, or T itself when asked, or returns null. TypeLookupImpl exposes one shared lookup
 * per subclass through static methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Alvovio.Diag.Framework;
using Alvovio.Help.Globals;

namespace Alvovio.Help
{
	public abstract class TypeLookup<TU> where TU:Attribute
	{
		private object _TypeListLock = new object();
		/// <summary>
		/// The field is volatile so a thread that sees the map as non-null also sees it fully
		/// built. It is assigned once, already complete, inside the lock.
		/// </summary>
		private volatile Dictionary<Type,Type> _TypeList = null;

		protected abstract List<string> TargetAssemblies {get;}
		protected abstract List<string> SourceAssemblies {get;}

		public T Create<T>(bool createTIfNotFound = false) where T : class 
		{
			// Passing null as the params array makes args null, so the parameterless constructor
			// is used.
			return Create<T>(createTIfNotFound, null);
		}

		public T Create<T>(params object[] args) where T : class 
		{
			return Create<T>(false, args);
		}

		public T Create<T>(bool createTIfNotFound = false, params object[] args) where T : class 
		{
			Type t = typeof(T);

            if (_TypeList == null)
			    CreateTypeList();

			Type createType;
			// Keys are the attributed source types themselves, so T must be exactly such a type; a
			// type merely derived from one is not found.
			if( _TypeList.TryGetValue( t, out createType ) )
			{
                if(args != null)
                    return (T)Activator.CreateInstance(createType,args);
                return (T)Activator.CreateInstance(createType);
			}
			else if( createTIfNotFound )
			{
                if(args != null)
                    return (T)Activator.CreateInstance(t,args);
                return (T)Activator.CreateInstance(t);
			}

			// When nothing is mapped and createTIfNotFound is false, the result is null rather
			// than an exception.
			return null; 
		}


		private void CreateTypeList()
		{
			lock (_TypeListLock)
			{
				// The second check inside the lock stops threads that waited on it from rebuilding
				// the map.
				if (_TypeList != null)
					return;

				Dictionary<Type, Type> typeList = new Dictionary<Type, Type>();

				List<Type> types = GetTypes();
                foreach (Assembly chkinAssembly in GetCheckinAssemblies())
                {
                    List<Type> removeTypes = new List<Type>();
                    List<Type> checkinTypes = new List<Type>(chkinAssembly.GetTypes());
                    // Example: source types A and B are attributed, and the first target assembly
                    // has a class assignable to A. A maps to that class and leaves the list, and B
                    // is searched again in the next target assembly. Earlier target assemblies
                    // win, and within one assembly the first assignable type in GetTypes order
                    // wins.
                    foreach (Type sourceType in types)
                    {
                        Type checkinType = checkinTypes.Find(p => sourceType.IsAssignableFrom(p));
                        if (checkinType != null)
                        {
                            removeTypes.Add(sourceType);
						    typeList.Add(sourceType, checkinType);
					    }
                    }
                    foreach (Type removeMe in removeTypes)
                        types.Remove(removeMe);
				}
				_TypeList = typeList;
			}
		}

        private List<Assembly> GetCheckinAssemblies()
        {
            List<Assembly> assemblies = new List<Assembly>();
            foreach (string checkinAssembly in TargetAssemblies)
            {
                try
                {
                    // A target assembly that fails to load is skipped. Load errors for source
                    // assemblies in GetTypes are not caught and propagate out of Create.
                    assemblies.Add(VerifiedAssembly.LoadFrom(Path.Combine(BrileRoProperties.Current.ExecutionDir, checkinAssembly)));
                }
                catch { }
            }
            return assemblies;
        }

		private List<Type> GetTypes()
		{
            List<Assembly> assemblies = new List<Assembly>();
            foreach (string sourceAssembly in SourceAssemblies)
			    assemblies.Add( VerifiedAssembly.LoadFrom(Path.Combine(BrileRoProperties.Current.ExecutionDir, sourceAssembly)));
            return GetTypes(assemblies, false);

		}

		private List<Type> GetTypes( List<Assembly> assemblies, bool inherit )
		{
			List<Type> types = new List<Type>();

			Type tuType = typeof( TU );
			foreach( Assembly assembly in assemblies )
			{
				foreach( Type type in assembly.GetTypes() )
				{
					try
					{
						// Types whose attributes cannot be read are skipped. With inherit false,
						// only attributes declared on the type itself count.
						if( type.IsDefined( tuType, inherit ) )
							types.Add( type );
					}
					catch
					{
					}
				}
			}

			return types;
		}

	}

	public abstract class TypeLookupImpl<TV,TU> where TV:TypeLookup<TU>, new() where TU:Attribute
	{
		private static readonly TV _Lookup = new TV();

        public static T Create<T>(bool createTIfNotFound = false) where T : class 
        {
            return Create<T>(createTIfNotFound, null);
        }

        public static T Create<T>(params object[] args) where T : class 
        {
            return Create<T>(false, args);
        }

		public static T Create<T>(bool createTIfNotFound = false, params object[] args) where T : class 
		{

            return _Lookup.Create<T>(createTIfNotFound, args);
        }

	}

}
