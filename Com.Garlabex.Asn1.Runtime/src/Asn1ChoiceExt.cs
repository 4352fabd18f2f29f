/*
 * Holds an unknown CHOICE extension as open-type contents. In PER the choice index, as a small
 * non-negative whole number, comes just before those contents, in both encode and decode. BER
 * leaves it out.
 */
namespace Com.Garlabex.Asn1.Runtime
{

	[System.Serializable]
	public class Asn1ChoiceExt : Asn1OpenType
	{
		public short choiceIndex;


		public override void Decode(Asn1PerDecodeBuffer buffer)
		{
			choiceIndex = (short) buffer.DecodeSmallNonNegWholeNumber();
			base.Decode(buffer);
		}
		public override void Decode(Asn1BerDecodeBuffer buffer, 
									bool explicitTagging, 
									int implicitLength)
		{
			// Both arguments are ignored, so the base always decodes untagged with a length of 0.
			base.Decode(buffer, false, 0);
		}
		public override void Encode(Asn1PerEncodeBuffer buffer)
		{
			buffer.EncodeSmallNonNegWholeNumber(choiceIndex);
			base.Encode(buffer);
		}
		public override void Encode(Asn1PerOutputStream outs)
		{
			outs.EncodeSmallNonNegWholeNumber(choiceIndex);
			outs.EncodeOpenType(mValue, 0, mValue.Length);
		}
		public override int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging)
		{
			return base.Encode(buffer, false);
		}
		public override void Encode(Asn1BerOutputStream outs, bool explicitTagging)
		{
			base.Encode(outs, false);
		}
	} // end class Asn1ChoiceExt
}
