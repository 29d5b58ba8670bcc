/*
 * Reads one segment of an upsale wheel: id, integer multiplier and colour are required, while
 * segment_type is optional.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class UpsaleWheelMultiplier : IUpsaleWheelMultiplier
	{
		public int Id { get; private set; }
		public int Multiplier { get; private set; }
		public string Color { get; private set; }
		public string SegmentType { get; private set; }

		public void Read(IJSonObject input)
		{
			Id = input["id"].Int32Value;
			Multiplier = input["multiplier"].Int32Value;
			Color = input["color"].StringValue;
			// A missing "segment_type" gives an empty string, so SegmentType is never null after
			// Read.
			SegmentType = input.Contains("segment_type") ? input["segment_type"].StringValue : string.Empty;
		}
	}
}
