/*
 * One stage entry, kept in GameConfig.stages and looked up by name.
 */
using System;
namespace MelriRia {
	[Serializable]
	public class StageConfiguration {
		public string name;
		public int version;
		public int requiredLevel;
	}
}
