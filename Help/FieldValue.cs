/*
 * Holds one typed value for a SQL parameter. Each constructor fixes the ValueType and, where it is
 * known, the byte size that MakeDbParameter copies to the provider parameter. ValueOf chooses a
 * constructor from the runtime type of an object. ParamName can only be set from inside this
 * assembly.
 */
using System;

namespace Alvovio.Help
{
  public class FieldValue
  {
    /// <summary>
    /// The default is a String-typed null with size -1.
    /// </summary>
    public FieldValue() :
      this( ValueType.String, null )
    {
    }

    [Obsolete( "Slow method - try to use constructors instead" )]
    public static FieldValue ValueOf( Object obj )
    {
      if( null == obj )
      {
        return ( new FieldValue() );
      }

      Type type = obj.GetType();

      // A boxed enum is unboxed as Int32, which works only when its underlying type is int.
      if( type.IsEnum || typeof( Int32 ).Equals( type ) )
      {
        return ( new FieldValue( (Int32)obj ) );
      }
      else if( typeof( Int64 ).Equals( type ) )
      {
        return ( new FieldValue( (Int64)obj ) );
      }
      else if( typeof( Boolean ).Equals( type ) )
      {
        return ( new FieldValue( (Boolean)obj ) );
      }
      else if( typeof( DateTime ).Equals( type ) )
      {
        return ( new FieldValue( (DateTime)obj ) );
      }
      else if( typeof( Byte[] ).Equals( type ) )
      {
        return ( new FieldValue( (byte[])obj ) );
      }
      else if( typeof( UInt32 ).Equals( type ) )
      {
        // In an unchecked context, unsigned values above the signed maximum wrap around; for
        // example, 4294967295u becomes -1.
        return new FieldValue( (Int32)(UInt32)obj );
      }
      else if( typeof( UInt64 ).Equals( type ) )
      {
        return new FieldValue( (Int64)(UInt64)obj );
      }
      else
      {
        // Any other type, such as double or decimal, is stored as its string form.
        return new FieldValue( obj.ToString() );
      }
    }

    public FieldValue( Boolean value )
      : this( ValueType.Bool, value )
    {
    }

    public FieldValue( DateTime value )
      : this( ValueType.DateTime, value )
    {
    }

    public FieldValue( Int32 value ) :
      this( ValueType.Int32, value, 4 )
    {
    }

    public FieldValue( Int64 value ) :
      this( ValueType.Int64, value, 8 )
    {
    }

    public FieldValue( String value ) :
      this( ValueType.String, value )
    {
    }

    /// <summary>
    /// A null array gets size -1, so no Size is set on the parameter.
    /// </summary>
    public FieldValue( Byte[] value )
      : this( ValueType.Blob, value, null == value ? -1 : value.Length )
    {
    }

    public ValueType Type
    { get; private set; }

    public Object Value
    { get; private set; }

    public String ParamName
    { get; internal set; }

    public Int32 SizeBytes
    { get; private set; }

    /// <summary>
    /// A size of -1 means no size is given.
    /// </summary>
    private FieldValue( ValueType type, Object value, Int32 size = -1 )
    {
      Type = type;
      Value = value;
      SizeBytes = size;
    }

    public enum ValueType
    {
      Bool,
      DateTime,
      Int32,
      Int64,
      String,
      Blob,
    }
  }
}
