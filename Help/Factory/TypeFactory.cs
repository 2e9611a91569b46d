using System;
using System.Collections.Generic;
using System.Reflection;
using Alvovio.Diag;

namespace Alvovio.Help.Factory
{
    /// <summary>
    /// Supports the use of a factory for creeating base (e.g. abstract) classes
    /// HOW TO USE - Add this code to create your factory:
    ///         var typeFactory = new BaseTypeFactory();    
    ///         typeFactory.Register<ICrCommonData, CrCommonData>();
    /// 	    typeFactory.Register<ICrCommonData, CrCommonDataSf2>("SFII");
    ///      Use it:
    ///         var typeFactory = utils.ReturnFactory();
    ///         crManager = typeFactory.Return <ICrCommonData>();
    /// 
    /// Source:  LibShared\Alvovio.Help.Factory.TypeFactory.cs
    /// 
    /// </summary>
    [UnitTests(UnitTests.Type.AllMethods)]
    public class TypeFactory : TypeDictionary<TypeInfo>
    {
        /// <summary>
        /// Static cache shared by all instances; the value is found on TypeFactory itself.
        /// </summary>
        private static MethodInfo _MiRegister;

        #region Properties

        private MethodInfo MiRegister
        {
            // The lazy fill is not locked, so two threads may both search; both store the same
            // method.
            get { return _MiRegister ?? (_MiRegister = FindRegisterMiInfo()); }
        }

        #endregion

        #region CTors
        public TypeFactory()
        {
        }

        /// <summary>
        /// Each pair is base type to concrete type, registered under the empty default name.
        /// </summary>
        public TypeFactory(IEnumerable<KeyValuePair<Type, Type>> list)
        {
            Register(list);
        }

        #endregion
        #region Methods

        #region Registration

        /// <summary>
        /// 
        /// </summary>
        /// <typeparam name="TBaseType"></typeparam>
        /// <typeparam name="TActualType"></typeparam>
        public void Register<TBaseType, TActualType>()
        {
            Register<TBaseType, TActualType>(null);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <typeparam name="TBaseType"></typeparam>
        /// <typeparam name="TActualType"></typeparam>
        /// <param name="name"></param>
        public void Register<TBaseType, TActualType>(string name)
        {
            // Nothing checks that TActualType derives from TBaseType; a mismatch surfaces as a
            // cast failure when the object is returned.
            var typeInfo = new TypeInfo {Type = typeof(TActualType), Name = name};
            Register<TBaseType>(name, typeInfo);
        }

        /// <summary>
        /// Registers all classes in the list
        /// </summary>
        /// <param name="list"></param>
        public void Register(IEnumerable<KeyValuePair<Type, Type>> list)
        {
            // Generic Register needs compile-time types, so each pair is routed through the
            // private generic method closed over the runtime types by reflection.
            foreach (var pair in list)
            {
                var array = new object[1];
                // The empty name means every pair goes into the default slot, so two pairs with
                // the same base type throw.
                array[0] = string.Empty;
                MiRegister.MakeGenericMethod(pair.Key,pair.Value).Invoke(this, array);
            }
        }
        #endregion

        #region Returns

        /// <summary>
        /// 
        /// </summary>
        /// <typeparam name="TBaseType"></typeparam>
        /// <param name="name"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public TBaseType ReturnArgs<TBaseType>(string name, params object[] args)
        {
            return ReturnOptionalArgs<TBaseType>(name, args);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <typeparam name="TBaseType"></typeparam>
        /// <param name="name"></param>
        /// <param name="retBaseType"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool TryReturnArgs<TBaseType>(string name, out TBaseType retBaseType, params object[] args)
        {
            return TryReturnOptionalArgs(name, out retBaseType, args);
        }

        /// <summary>
        /// returns frin the back of the type info (this is the orginal type).  Useful for returning logging frim the back of
        /// extended logging class.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public object ReturnMapped(Type type)
        {
            object obj;
            Exception ex;
            // Returns null when the type was not registered or creation failed, since the error is
            // discarded.
            TryReturnMapped(type, out obj, out ex); //we know we won't have exceptions as type was registered in call to register above
            return obj;
        }
        #endregion
        #endregion

        #region Internals

        protected override TBaseType OnReturn<TBaseType>(TypeInfo typeInfo)
        {
            // Creates a new instance on every call through the parameterless constructor.
            return (TBaseType)Activator.CreateInstance(typeInfo.Type);
        }

        protected override TBaseType OnReturnArgs<TBaseType>(TypeInfo typeInfo, params object[] args)
        {
            // Activator picks the constructor matching the runtime types of args; a
            // MissingMethodException here is reported with the argument types by the caller.
            return (TBaseType) Activator.CreateInstance(typeInfo.Type, args);
        }

        /// <summary>
        /// Work horse to register from the list of classes
        /// </summary>
        /// <typeparam name="TBaseType"></typeparam>
        /// <typeparam name="TActualType"></typeparam>
        /// <param name="name"></param>
        // ReSharper disable UnusedMember.Local
        private void ForRegisterByList<TBaseType, TActualType>(string name)
        // ReSharper restore UnusedMember.Local
        {
            Register<TBaseType, TActualType>(name);
        }

        /// <summary>
        /// Searches TypeFactory itself, so a derived class with its own ForRegisterByList is
        /// never chosen instead of this one.
        /// </summary>
        private MethodInfo FindRegisterMiInfo()
        {
            MethodInfo[] mis = typeof(TypeFactory).GetMethods(BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (MethodInfo mi in mis)
            {
                if (mi.Name == "ForRegisterByList")
                {
                    return mi;
                }
            }
            throw new Exception("private ForRegisterByList not found");
        }

        #endregion Internals
    }
}
