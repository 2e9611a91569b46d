/*
 * Pairs a name with a string value; both stay settable after construction.
 */
namespace Alvovio.Diag.Framework
{
    public class Parameter
	{
        public string Name { get; set; }
        public string Value { get; set; }

		public Parameter(string name, string value)
		{
            this.Name = name;
			this.Value = value;
		}
	}
}
