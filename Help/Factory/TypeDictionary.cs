/*
 * Keeps a map from a base type to the registrations made for it, each a TypeInfo with an optional
 * name. Derived classes turn a registration into an object through OnReturn, OnReturnArgs or
 * OnReturnMapped. Register and Deregister change the map under the writer lock, and lookups run
 * under the reader lock, so lookups can overlap each other but not a change. A null name and an
 * empty name both mean the unnamed default entry for a type. Return methods throw on failure,
 * while TryReturn methods report false and give the default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Alvovio.Diag; 

namespace Alvovio.Help.Factory
{
    ///<summary> 
    /// Base class for creating complex types and instances from base types.
    /// Write your own TypeFactory class by deriving from this.
    ///</summary> 
    [UnitTests(UnitTests.Type.AllMethods)]
    public abstract class TypeDictionary<T> where T: TypeInfo, new()
    {
        #region Methods

        /// <summary>
        /// Called from the ReturnWithOptionalargs() method to determine if there are args which were passed
        /// in.
        /// </summary>
        /// <typeparam name="TBaseType"></typeparam>
        /// <param name="typeInfo"></param>
        /// <returns></returns>
        protected abstract TBaseType OnReturn<TBaseType>(TypeInfo typeInfo);
        /// <summary>
        /// Default used by TryReturnMapped, which builds the registered concrete type with its
        /// parameterless constructor.
        /// </summary>
        protected virtual object OnReturnMapped(TypeInfo typeInfo)
        {
            return Activator.CreateInstance(typeInfo.Type);
        }
        /// <summary>
        /// Reached only when args are given. The exception is caught in TryReturnOptionalArgs, so
        /// ReturnOptionalArgs rethrows it and TryReturn reports false.
        /// </summary>
        protected virtual TBaseType OnReturnArgs<TBaseType>(TypeInfo typeInfo, params object[] args)
        {
            throw new NotImplementedException("Args was not null when TypeDictionary.ReturnOptionalArgs() called this.  The derived class must impelment OnReturnArgs().");
        }
        /// <summary>
        /// 
        /// </summary>
        public void Clear()
        {
            // A timeout of -1 waits without limit.
            _Rwl.AcquireWriterLock(-1);
            try
            {
                _Types.Clear();
            }
            finally
            {
                _Rwl.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <typeparam name="TBaseType"></typeparam>
        /// <param name="name"></param>
        /// <param name="typeInfo"></param>
        protected void Register<TBaseType>(string name, T typeInfo)
        {
            Register(typeof (TBaseType), name, typeInfo);
        }
        protected void Register(Type baseType, string name, T typeInfo)
        {
            _Rwl.AcquireWriterLock(-1);
            try
            {
                // Each base type may hold one entry per name, with null and empty counted as the
                // same name. A second entry with the same name throws InvalidProgramException.
                List<T> typeInfos = GetTypeInfos(baseType);
                T typeFound = (string.IsNullOrEmpty(name))
                               ? typeInfos.Find(p => string.IsNullOrEmpty(p.Name))
                               : typeInfos.Find(p => p.Name == name);
                if (typeInfos.Count != 0 && typeFound != null)
                {
                    throw new InvalidProgramException(string.Format("Error: multiple implementations of type {0} registered", CreateErrorName(baseType, name)));
                }
                // GetTypeInfos hands back a throwaway list for an unknown type, so a new key must
                // be stored here. A known key with an emptied list just gets the entry appended.
                if (typeInfos.Count == 0 && !_Types.ContainsKey(baseType))
                {
                    _Types.Add(baseType, new List<T> { typeInfo });
                }
                else
                {
                    typeInfos.Add(typeInfo);
                }
            }
            finally
            {
                _Rwl.ReleaseWriterLock();
            }
        }
        protected void Deregister(object instance)
        {
            Deregister(instance, string.Empty);
        }
        protected void Deregister(object instance, string name)
        {
            // Uses the instance's runtime type as the key, so entries registered under an
            // interface or base type are not removed this way.
            Deregister(instance.GetType(), name);
        }
        protected void Deregister<TBaseType>(string name)
        {
            Deregister(typeof(TBaseType), name);
        }
        protected void Deregister(Type type, string name)
        {
            _Rwl.AcquireWriterLock(-1);
            try
            {
                // An unknown type does nothing, and removing the last entry leaves an empty list
                // under the key.
                List<T> typeInfos = GetTypeInfos(type);
                if (typeInfos.Count != 0)
                {
                    if (!string.IsNullOrEmpty(name))
                    {
                        typeInfos.RemoveAll(p => p.Name == name);
                    }
                    else
                    {
                        typeInfos.RemoveAll(p => string.IsNullOrEmpty(p.Name));
                    }
                }
            }
            finally
            {
                _Rwl.ReleaseWriterLock();
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <typeparam name="TBaseType"></typeparam>
        /// <returns></returns>
        public TBaseType Return<TBaseType>()
        {
            // A null name selects the unnamed entry registered for TBaseType.
            return Return<TBaseType>(null);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <typeparam name="TBaseType"></typeparam>
        /// <param name="retBaseType"></param>
        /// <returns></returns>
        public bool TryReturn<TBaseType>(out TBaseType retBaseType)
        {
            return TryReturn(null, out retBaseType);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <typeparam name="TBaseType"></typeparam>
        /// <param name="name"></param>
        /// <returns></returns>
        public TBaseType Return<TBaseType>(string name)
        {
            // A null args array makes the lookup use OnReturn rather than OnReturnArgs.
            return ReturnOptionalArgs<TBaseType>(name, null);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <typeparam name="TBaseType"></typeparam>
        /// <param name="name"></param>
        /// <param name="retBaseType"></param>
        /// <returns></returns>
        public bool TryReturn<TBaseType>(string name, out TBaseType retBaseType)
        {
            return TryReturnOptionalArgs(name, out retBaseType, (object[])null);
        }

        protected TBaseType ReturnOptionalArgs<TBaseType>(string name, params object[] args)
        {
            Exception ex;
            TBaseType retBaseType;
            if (TryReturnOptionalArgs(name, out retBaseType, out ex, args))
            {
                return retBaseType;
            }
            // Throws the exception recorded by the lookup, such as InvalidOperationException when
            // nothing is registered under that name.
            throw ex;
        }
        protected bool TryReturnOptionalArgs<TBaseType>(string name, out TBaseType retBaseType, params object[] args)
        {
            Exception ex; //unused
            return TryReturnOptionalArgs(name, out retBaseType, out ex, args);
        }

        /// <summary>
        /// Searches the non-public instance methods of the runtime type and returns the first one
        /// with that name. A missing name throws.
        /// </summary>
        protected MethodInfo FindPrivateMiByName(string uniqueName)
        {
            MethodInfo[] mis = GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (MethodInfo mi in mis)
            {
                if (mi.Name == uniqueName)
                {
                    return mi;
                }
            }
            throw new Exception(string.Format("private '{0}' not found", uniqueName));
        }
        #endregion
        #region Private Methods
        private bool TryReturnOptionalArgs<TBaseType>(string name, out TBaseType retBaseType, out Exception ex, params object[] args)
        {
            _Rwl.AcquireReaderLock(-1);
            try
            {
                // Looks up by exact name, except that null and empty both select the unnamed
                // entry.
                T typeInfo = (string.IsNullOrEmpty(name))
                               ? GetTypeInfos<TBaseType>().Find(
                                                                p => string.IsNullOrEmpty(p.Name))
                               : GetTypeInfos<TBaseType>().Find(p => p.Name == name);
                if (typeInfo != null)
                {
                    try
                    {
                        ex = null;
                        // The derived class builds the object while the reader lock is still held.
                        // It can therefore run alongside other lookups but never alongside a
                        // registration change.
                        retBaseType = (args == null)
                                      ? OnReturn<TBaseType>(typeInfo)
                                      : OnReturnArgs<TBaseType>(typeInfo, args);
                        return true;
                    }
                    catch (MissingMethodException e)
                    {
                        // Wraps the error with the runtime type name of each argument, or NULL for
                        // a null one. For args 5 and null, the message lists Int32 and NULL.
                        var sb = new StringBuilder("(");
                        if (args != null && args.Length > 0)
                        {
                            foreach (object obj in args)
                            {
                                var argType = (obj == null) ? "NULL" : obj.GetType().Name;
                                sb.AppendDelimited(argType, ",");
                            }
                        }
                        sb.Append(")");
                        ex = new MissingMethodException("Args were: " + sb, e);
                    }
                    catch (Exception e)
                    {
                        ex = e;
                    }
                }
                else
                {
                    // Gives a message such as "Cannot create instance of 'System.IDisposable' with
                    // name 'x' as concrete type not registered".
                    ex = new InvalidOperationException(string.Format("Cannot create instance of {0} as concrete type not registered", CreateErrorName<TBaseType>(name)));
                }
            }
            finally
            {
                _Rwl.ReleaseReaderLock();
            }
            // Every failure path ends here with the default value and false.
            retBaseType = default(TBaseType);
            return false;
        }
        protected bool TryReturnMapped(Type type, out object obj, out Exception ex)
        {
            _Rwl.AcquireReaderLock(-1);
            try
            {
                List<T> typeInfos = GetTypeInfos(type);
                if (typeInfos == null)
                {
                    ex = new InvalidOperationException(string.Format("Cannot create mapped instance of {0} as concrete type not registered", type));
                }             

                try
                {
                    ex = null;
                    if(typeInfos != null) {
                        // Uses the first entry registered for the type, that is, the earliest one
                        // still present.
                        obj = OnReturnMapped(typeInfos[0]);
                        return true;
                    }
                }
                catch (MissingMethodException e)
                {
                    var sb = new StringBuilder("(");
                    sb.Append(")");
                    ex = new MissingMethodException("Args were: " + sb, e);
                }
                catch (Exception e)
                {
                    ex = e;
                }
            }
            catch (Exception e)
            {
                ex = e;
            }
            finally
            {
                _Rwl.ReleaseReaderLock();
            }
            obj = null;
            ex = null;
            return false;
        }
        private List<T> GetTypeInfos<TBaseType>()
        {
            return GetTypeInfos(typeof(TBaseType));
        }

        /// <summary>
        /// Returns the stored list, so callers that change it change the map. An unknown type gives
        /// a new empty list that is not stored.
        /// </summary>
        private List<T> GetTypeInfos(Type type)
        {
            List<T> typeInfos;
            return (_Types.TryGetValue(type, out typeInfos)) ? typeInfos : new List<T>();
        }
        private static string CreateErrorName<TBaseType>(string name)
        {
            return CreateErrorName(typeof (TBaseType), name);
        }
        /// <summary>
        /// For System.IDisposable and name x, this gives 'System.IDisposable' with name 'x'. With
        /// no name, it gives just the quoted full type name.
        /// </summary>
        private static string CreateErrorName(Type baseType, string name)
        {
            return (string.IsNullOrEmpty(name))
                       ? string.Format("'{0}'", baseType.FullName)
                       : string.Format("'{0}' with name '{1}'", baseType.FullName, name);
        }
        #endregion
        #region Privates
        /// <summary>
        /// Each list keeps its registrations in the order they were added.
        /// </summary>
        private readonly Dictionary<Type, List<T>> _Types = new Dictionary<Type, List<T>>();
        /// <summary>
        /// One lock guards the dictionary and every list inside it.
        /// </summary>
        private readonly ReaderWriterLock _Rwl = new ReaderWriterLock();
        #endregion
    }

}
