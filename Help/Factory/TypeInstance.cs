using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Alvovio.Diag;

namespace Alvovio.Help.Factory
{
	/// <summary>
	/// A TypeFactory for instances.  This allows you to register instances and 
	///    call the Return() method to return instance.  Very handy for sharing
	///    obects around your entire application.
	/// Source:  LibShared\Alvovio.Help.Factory.TypeFactory.cs
	/// </summary>
    [UnitTests(UnitTests.Type.AllMethods)]
    public class TypeInstance : TypeDictionary<TypeInfoInstance>
    {

        #region Statics

        /// <summary>
        /// Static cache, so the method found for the first instance's runtime type is reused for
        /// every instance.
        /// </summary>
        private static MethodInfo _MiRegisterAllInterfaces;

        #endregion

        #region Properties

        private MethodInfo MiRegisterAllInterfaces
        {
            get
            {
                // The name is looked up as a string; renaming RegisterForAllInterfaces breaks
                // RegisterAllInterfaces and RegisterAllClasses.
                return _MiRegisterAllInterfaces ?? (_MiRegisterAllInterfaces = FindPrivateMiByName("RegisterForAllInterfaces"));
            }
        }

        #endregion

        #region Methods

        #region Registration

        /// <summary>
        /// 
        /// </summary>
        /// <typeparam name="TBaseType"></typeparam>
        /// <param name="instance"></param>
        public void Register<TBaseType>(object instance)
        {
            Register<TBaseType>(instance, null);
        }

		/// <summary>
		/// 
		/// </summary>
		/// <param name="type"></param>
		/// <param name="instance"></param>
		public void Register(Type type, object instance)
		{
			// The instance is stored under the given type, while TypeInfo.Type records its runtime
			// type.
			Register(type, instance, String.Empty);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="type"></param>
		/// <param name="instance"></param>
		/// <param name="name"></param>
		public void Register(Type type, object instance, string name)
		{
			TypeInfoInstance typeInfo = new TypeInfoInstance
			{
				Type = instance.GetType(),
				Name = name,
				Instance = instance
			};
			Register(type, name, typeInfo);
		}

        /// <summary>
        /// 
        /// </summary>
        /// <typeparam name="TBaseType"></typeparam>
        /// <param name="instance"></param>
        /// <param name="name"></param>
        public void Register<TBaseType>(object instance, string name)
        {
            var typeInfo = new TypeInfoInstance
            {
                Type = instance.GetType(),
                Name = name,
                Instance = instance
            };
            Register<TBaseType>(name, typeInfo);
        }

        public void Register(object instance)
        {
            Register(instance, string.Empty);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="name"></param>
        public void Register(object instance, string name)
        {
            var typeInfo = new TypeInfoInstance
            {
                Type = instance.GetType(),
                Name = name,
                Instance = instance
            };
            // Keyed by the exact runtime type, so Return of an interface or base type will not
            // find it.
            Register(instance.GetType(), name, typeInfo);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="instance"></param>
        public void RegisterAllInterfaces(object instance)
        {
            // Registers the same instance under every interface in the default slot; an interface
            // already registered there throws and stops the loop.
            var interfaces = instance.GetType().GetInterfaces();
            foreach (var i in interfaces)
            {
                MiRegisterAllInterfaces.MakeGenericMethod(i).Invoke(this, new object[] { instance});
            }
        }

        /// <summary>
        /// Registers itself in a class hierarchy, but ONLy classes from the listed namespaces that you passed in
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="inNameSpaces">all classes from these namespace only being returned</param>
        public void RegisterAllClasses(object instance, IEnumerable<string> inNameSpaces)
        {
            var regList = inNameSpaces.ToList();            
            var type = instance.GetType();
            // Walks from the runtime type up to but not including System.Object, since the loop
            // stops at the type with no base.
            while (type.BaseType != null)
            {
                if (Doregister(type, regList))
                {
                    MiRegisterAllInterfaces.MakeGenericMethod(type).Invoke(this, new[] { instance });
                }
                type = type.BaseType;
            }
        }
        #endregion
        #region Deregistration
        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        public void Deregister<TBaseType>(string name)
        {
            base.Deregister<TBaseType>(name);
        }

		/// <summary>
		/// 
		/// </summary>
		/// <param name="instance"></param>
		public void Deregister(object instance)
		{
			base.Deregister(instance, string.Empty);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="name"></param>
		public void Deregister(object instance, string name)
		{
			base.Deregister(instance, name);
		}

        #endregion
        #endregion

        #region Internals
        private bool Doregister(Type type, IEnumerable<string> inNameSpaces)
        {
            foreach (var proveNs in inNameSpaces)
            {
                // A prefix match, so "Foo" also accepts "FooBar"; a type with no namespace makes
                // Namespace null and this throws.
                if (type.Namespace.StartsWith(proveNs))
                {
                    return true;
                }
            }
            return false;
        }

        protected override TBaseType OnReturn<TBaseType>(TypeInfo typeInfo)
        {
            // Hands back the one shared instance; no copy is made, so all callers get the same
            // object.
            return (TBaseType)((TypeInfoInstance)typeInfo).Instance;
        }

        /// <summary>
        /// Reached only by reflection; it registers the instance under TBaseType with a null name,
        /// that is, the default slot.
        /// </summary>
        private void RegisterForAllInterfaces<TBaseType>(object instance)
        {
            Register<TBaseType>(instance);
        }
        #endregion
        #region Exposed

        /// <summary>
        /// returns from the back of the type info (this is the orginal type).  Useful for returning logging frim the back of
        /// extended logging class.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public object ReturnMapped(Type type)
        {
            object obj;
            Exception ex;
            // Returns null when the type was not registered.
            TryReturnMapped(type, out obj, out ex); //we know we won't have exceptions as type was registered in call to register above
            return obj;
        }
        #endregion
    }
}
