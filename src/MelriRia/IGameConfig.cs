/*
 * Read-only game configuration: version and name strings, several third-party keys and ids, the
 * first stage name, a lobby flag, a collect duration in hours, and the list of stage
 * configurations with a lookup by stage name.
 */
using System.Collections.Generic;

namespace MelriRia {
	public interface IGameConfig {
		string APP_VERSION { get; }
		string APPLOVIN_SDK_KEY { get; }
		string APP_ID { get; }
		string FB_APP_ID { get; }
		string FLURRY_API_KEY { get; }
		string APPSFLYER_DEV_KEY { get; }
		string APP_NAME { get; }
		string FIRST_STAGE { get; }
		bool HAS_LOBBY { get; }
		float collectHoursDuration { get; }
		List<StageConfiguration> STAGE_CONFIGURATIONS { get; }
		StageConfiguration getStageConfiguration(string stageName);
	}
}
