/// <summary>
/// Spin service switches the debug menu turns on to force special symbols.
/// </summary>
public interface IDebugSpinService {
	void setScatterDebug(bool isEnabled);
	void setBonusDebug(bool isEnabled);
	void setWildDebug(bool isEnabled);
	void setJackpotDebug(bool isEnabled);
}
