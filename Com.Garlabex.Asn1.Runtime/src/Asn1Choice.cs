namespace Com.Garlabex.Asn1.Runtime
{

	/// <summary>
	/// Defines an ASN.1 type for BER ASN.1 choice types.
	/// </summary>
	[System.Serializable]
	public abstract class Asn1Choice : Asn1Type
	{
		/// <summary> 
		/// Returns the element tag of this choice type.
		/// </summary>
		public abstract System.String ElemName
		{
			get;

		}

		/// <summary>
		/// Definition choiceID.
		/// </summary>
		protected internal int choiceID;
		/// <summary>
		/// Choice type value.
		/// </summary>
		protected internal Asn1Type element;

		/// <summary>  Returns true if this ASN.1 choice type equals the passed in value,
		/// false otherwise.
		///
		/// </summary>
		/// <param name="value">The value to test for equality.
		///
		/// </param>
		/// <returns>  True if the values are equal and false otherwise.
		///
		/// </returns>
		public override bool Equals(System.Object value)
		{
			// Equal only with the same choiceID and equal elements, and the element's own Equals
			// decides the latter.
			Asn1Choice asn1Value = value as Asn1Choice;
			if (asn1Value == null)
			{
				return false;
			}
			
			if (choiceID != asn1Value.choiceID)
			{
				return false;
			}
			return System.Object.Equals(element, asn1Value.element);
		}


		/// <summary> Returns the value enclosed in this choice type.</summary>
		public virtual Asn1Type GetElement()
		{
			return element;
		}
		
		/// <summary>  Returns an integer hash code for this object.</summary>
		public override int GetHashCode()
		{
			// Hashes the element alone. Values equal under Equals have equal elements and
			// therefore equal hashes.
			if (element == null)
				return base.GetHashCode();
			else
				return element.GetHashCode();
		}
		
		/// <summary> 
		/// Assigns a new value to this choice type.
		/// </summary>
		/// <param name="choiceID">
		/// new choiceID to set.
		/// </param>
		/// <param name="element">
		/// value to be assigned to the enclosed type.
		/// </param>
		public virtual void SetElement(int choiceID, Asn1Type element)
		{
			// Neither argument is checked, so the caller must keep choiceID consistent with the
			// element.
			this.choiceID = choiceID;
			this.element = element;
		}

		/// <summary> 
		/// Returns the selected choice of this ASN.1 choice type.
		/// </summary>
		public virtual int ChoiceID
		{
			get
			{
				return this.choiceID;
			}
		}

		protected Asn1Choice()
		{
		}
	}
}
