/*
 * Loads an assembly through VerifiedAssembly.LoadFrom and creates an instance of a named type in
 * it with Activator, with or without constructor arguments, cast to T. TypeInfo pairs a Type with
 * a name, and TypeInfoInstance adds an object.
 */
using System;
using System.Reflection;
using Alvovio.Diag;
using Alvovio.Diag.Framework;

namespace Alvovio.Help.Factory
{
  [UnitTests( UnitTests.Type.AllMethods )]
  public class ObjectFactory
  {
    public static T CreateFromFile<T>( string dll, string fullName )
    {
      Assembly a = VerifiedAssembly.LoadFrom( dll );
      // GetType returns null for an unknown name, which makes CreateInstance throw. A type that is
      // not a T fails at the cast.
      return (T)Activator.CreateInstance( a.GetType( fullName ) );
    }

    public static T CreateFromFile<T>( string dll, string fullName, params object[] args )
    {
      Assembly a = VerifiedAssembly.LoadFrom( dll );
      // The runtime types of args choose which constructor is called.
      return (T)Activator.CreateInstance( a.GetType( fullName ), args );
    }
  }

  public class TypeInfo
  {
    public Type Type
    { get; set; }
    public string Name
    { get; set; }
  }

  public class TypeInfoInstance : TypeInfo
  {
    public object Instance
    { get; set; }
  }
}
