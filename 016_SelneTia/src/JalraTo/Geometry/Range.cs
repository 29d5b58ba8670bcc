/*
 * An abstract interval with start and end values. It compares against other ranges and against
 * single values, the latter for binary searches over ordered ranges.
 */
namespace SelneTia.JalraTo.Geometry 
{
	[System.Serializable]
	public abstract class Range : System.IComparable<Range>
	{
		public abstract float start
		{
			get; 
		}
		
		public abstract float end
		{
			get; 
		}
		
		public int CompareTo(Range other){
			if (this.end < other.end && this.start < other.start) {
				return -1;
			} else if (this.end > other.end && this.start > other.start) {
				return 1;
			} else if (this.end == other.end && this.start == other.start) {
				return 0;
			} else {
				// Overlapping or nested ranges with mixed order return 2, so this is not a full
				// ordering.
				return 2; // express an undefined state
			}
		}
		
		/// <summary>
		/// Returns 1 when the value lies below the range and -1 when it lies above. With bounds 0.2
		/// to 0.4, 0.1 gives 1, 0.5 gives -1, and 0.4 gives 0.
		/// </summary>
		public int CompareTo(float value)
		{
			if (value < this.start) {
				return 1;
			} else if (value > this.end) {
				return -1;
			} else {
				return 0;
			}
		}
	}
}
