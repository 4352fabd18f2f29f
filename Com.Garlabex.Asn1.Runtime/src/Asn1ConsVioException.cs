namespace Com.Garlabex.Asn1.Runtime
{

	/// <summary>
	/// Exception class for generating size constraint violations.
	/// When this exception is thrown it indicates that a component
	/// that has a constraint defined has violated the bounds
	/// defined for that component.
	/// </summary>
	[System.Serializable]
	public class Asn1ConsVioException:Asn1Exception
	{

		/// <summary> Creates a size constraint exception for the passed
		/// variable name.
		/// </summary>
		/// <param name="varname">
		/// Variable name for the object that has violated
		/// its size constraints.
		/// </param>
		/// <param name="value">
		/// Value that violated contraints.
		/// </param>
		public Asn1ConsVioException(System.String varname, long value)
			: base("Element " + varname + " with value " + System.Convert.ToString(value)
				   + " violates defined constraint.")
		{
		}
	}
}
