using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Help.Factory;

namespace Alvovio.Diag
{
    /// <summary>
    /// The program's factory: maps base types to the classes that implement them, one mapping per
    /// translation context, and holds registered instances.
    /// RegisterTypes finds Register&lt;TBaseType, TActualType&gt; as the first public static method,
    /// so it must stay first.
    /// </summary>
    public static class SdFactory
    {
        public static void Register<TBaseType, TActualType>(TranslationContext context = TranslationContext.Sdb)
        {
            lock (_Registered)
            {
                // A type registered again under the same context keeps its first class.
                if (!_Registered.Add(typeof(TBaseType).FullName + "|" + context)) return;
                if (!_FirstContext.ContainsKey(typeof(TBaseType))) _FirstContext.Add(typeof(TBaseType), context.ToString());
            }
            _Types.Register<TBaseType, TActualType>(context.ToString());
        }

        /// <summary>
        /// Registers an instance under its own class; a later instance of the class replaces it.
        /// </summary>
        public static void Register(object instance)
        {
            _Instances.Deregister(instance);
            _Instances.Register(instance);
        }

        public static void ClearInstance(object instance)
        {
            _Instances.Deregister(instance);
        }

        public static TBaseType Create<TBaseType>(TranslationContext context = TranslationContext.Sdb)
        {
            return _Types.Return<TBaseType>(Name<TBaseType>(context));
        }

        public static TBaseType CreateArgs<TBaseType>(TranslationContext context, params object[] args)
        {
            return _Types.ReturnArgs<TBaseType>(Name<TBaseType>(context), args);
        }

        public static bool TryCreate<TBaseType>(out TBaseType retBaseType)
        {
            return _Types.TryReturn(Name<TBaseType>(TranslationContext.Sdb), out retBaseType);
        }

        /// <summary>
        /// The registered instance of the type; without one, an instance is created from the
        /// type's mapping and kept for later calls.
        /// </summary>
        public static TBaseType Return<TBaseType>()
        {
            TBaseType ret;
            if (TryReturn(out ret)) return ret;
            lock (_Instances)
            {
                if (TryReturn(out ret)) return ret;
                ret = Create<TBaseType>();
                _Instances.Register<TBaseType>(ret);
                return ret;
            }
        }

        public static bool TryReturn<TBaseType>(out TBaseType retBaseType)
        {
            return _Instances.TryReturn(out retBaseType);
        }

        /// <summary>
        /// The context's name when the type is registered under it, else the first context the
        /// type was registered under.
        /// </summary>
        private static string Name<TBaseType>(TranslationContext context)
        {
            lock (_Registered)
            {
                string first;
                if (_Registered.Contains(typeof(TBaseType).FullName + "|" + context) || !_FirstContext.TryGetValue(typeof(TBaseType), out first))
                    return context.ToString();
                return first;
            }
        }

        private static readonly TypeFactory _Types = new TypeFactory();
        private static readonly TypeInstance _Instances = new TypeInstance();
        private static readonly HashSet<string> _Registered = new HashSet<string>();
        private static readonly Dictionary<Type, string> _FirstContext = new Dictionary<Type, string>();
    }
}
