/*
 * Holds a single settable value of type T, which can be given at construction.
 */
namespace Alvovio.Help
{
  public class Wrapper<T>
  {
    public T Item
    { get; set; }

    public Wrapper()
    {
    }

    public Wrapper( T item )
    {
      Item = item;
    }
  }
}
