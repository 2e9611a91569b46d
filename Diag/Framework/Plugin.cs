/*
 * Loads plug-ins of type T from an assembly file. Every public, non-abstract type assignable to T
 * is created with its parameterless constructor, optionally initialised by calling a named method,
 * and added to PluginList. Failures are reported, and the text of the last one is logged to the
 * application database.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Help;
using System.Collections.Generic;
using System.Reflection;

namespace Alvovio.Diag.Framework
{    
    public class Plugin<T>
    {
        public List<T> PluginList { get; set; }
        
        public Plugin()
        {
            PluginList = new List<T>();
        }

        /// <summary>
        /// The init method is looked up by name on the instance's type and invoked with one
        /// argument set to null. It must therefore take exactly one parameter; otherwise Invoke
        /// throws and that type is skipped. A failure for one type does not stop the others. If
        /// VerifiedAssembly.LoadFile returns null, nothing is loaded.
        /// </summary>
        public void Load(string file, string initFunction)
        {
            MethodInfo miInit = null;
            T newInst = default(T);
            Assembly assembly;
            string exceptionmessage = string.Empty;
            try
            {
                assembly = VerifiedAssembly.LoadFile(file);
                if (assembly != null)
                {
                    foreach (Type type in assembly.GetTypes())
                    {
                       if (type.IsPublic && !type.IsAbstract && typeof(T).IsAssignableFrom(type))
                        {
                            try
                            {
                                newInst = (T)Activator.CreateInstance(type);
                                //Init 
                                if (!string.IsNullOrEmpty(initFunction))
                                {
                                    miInit = newInst.GetType().GetMethod(initFunction);
                                    if (miInit != null)
                                    {
                                        miInit.Invoke(newInst, new Object[1]);
                                    }
                                }

                                PluginList.Add(newInst);
                            }
                            catch (Exception ex)
                            {
                                exceptionmessage = ex.ToString();
                                ex.ReportToAlvovio();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionmessage = ex.ToString();
                ex.ReportToAlvovio();
            }


            // At most one Acquit entry is written per Load call, holding only the last exception,
            // however many occurred.
            if (!string.IsNullOrEmpty(exceptionmessage))
            {
                var objectName = new ObjectName(this);
                using (var sdb = App.Current.Sdb.OpenDb())
                {
                    DbLog.Entry(sdb, DbLog.EntryType.Acquit, objectName, exceptionmessage.ToString());
                }
            }
        }

    }

}
