using System.Collections.Generic;

namespace MelriRia {
	/// <summary>
	/// Rows and reels of a layout, with the number of symbols on each reel.
	/// </summary>
	public class MachineTableDimensions {
		public int numOfRows;
		public int numOfColumns;
		public List<int> reelLengths;
	}
}
