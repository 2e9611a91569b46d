/*
 * Registers pairs of base type and implementation with SdFactory by calling its generic
 * registration method through reflection. Subclasses supply two maps, one for initial and one for
 * background registration, and hooks that run after each batch. Each batch always registers into
 * the Sdb context. When isStartup is true it first registers into the Local context as well.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using System.Reflection;

namespace Alvovio.Help.Globals
{
    public class RegisterType
    {
        public Type TBaseType { get; set; }
        public Type TActualType { get; set; }

        public RegisterType(Type tBaseType, Type tActualType)
        {
            TBaseType = tBaseType;
            TActualType = tActualType;
        }
    }

    public abstract class RegisterTypes
    {
        /// <summary>
        /// The field is static, so the reflection lookup result is cached once and shared by every
        /// subclass.
        /// </summary>
        private static MethodInfo _MiBrileRoFactory;

        private MethodInfo MiBrileRoFactory
        {
            get
            {
                return _MiBrileRoFactory ?? (_MiBrileRoFactory = FindBrileRoFactoryMiInfo());
            }
        }

        /// <summary>
        /// The map is read once per context, so an override that builds a new dictionary on each
        /// access builds it twice when isStartup is true.
        /// </summary>
        protected virtual IDictionary<Type, Type> InitalInitTypes { get { return new Dictionary<Type, Type>(); } }

        protected virtual IDictionary<Type, Type> BackgroundInitTypes { get { return new Dictionary<Type, Type>(); } }

        public virtual void OnInitialRegister() { }

        public virtual void OnBackgroundRegister() { }

        public void InitialRegister(bool isStartup)
        {
            if (isStartup)
                Register(InitalInitTypes, TranslationContext.Local);
            Register(InitalInitTypes, TranslationContext.Sdb);
            OnInitialRegister();
        }

        public void BackgroundRegister(bool isStartup)
        {
            if (isStartup)
                Register(BackgroundInitTypes, TranslationContext.Local);
            Register(BackgroundInitTypes, TranslationContext.Sdb);
            OnBackgroundRegister();
        }

        private void Register(IEnumerable<KeyValuePair<Type, Type>> list, TranslationContext context)
        {
            foreach (KeyValuePair<Type, Type> pair in list)
            {
                // For a pair (IFoo, Foo) the method is closed as Register<IFoo, Foo> and called
                // with the context. Because the method is static, the target object passed here is
                // ignored.
                MiBrileRoFactory.MakeGenericMethod(pair.Key, pair.Value).Invoke(this, new object[] { context });
            }
        }

        static MethodInfo FindBrileRoFactoryMiInfo()
        {
            // Returns the first public static SdFactory method that passes the test below, and
            // throws if none does.
            foreach (MethodInfo mi in typeof(SdFactory).GetMethods(BindingFlags.Public | BindingFlags.Static))
                if (mi.Name == "Register" || mi.GetParameters().Length == 1)
                    return mi;

            throw new Exception("BrileRoFactory.Register<TBaseType, TActualType>(TranslationContext context = TranslationContext.Sdb) not found");
        }
    }
}
