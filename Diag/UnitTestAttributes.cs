/*
 * Declares marker attributes for classes, methods and properties. Neither keeps any state, so only
 * their presence can be read back through reflection.
 */
using System;

namespace Alvovio.Diag 
{
    /// <summary>
    /// Base for unit test attributes
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property)]
    public class TESTED : Attribute
    {
    }
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property)]
    public class UnitTests : Attribute
    {
		public UnitTests()
		{
		}
		public UnitTests(Type type)
		{
		}

		public enum Type
		{
			AllMethods = 0,
        }
    }
}
