/*
 * Player contract: balance and score are longs changed by a long passed to the add methods, with
 * getters for these, the level and a device id.
 */
namespace MelriRia {
	public interface IPlayer {
		void addBalance(long change);
		void addScore(long change);
		long getBalance();
		int getLevel();
		long getScore();
		string getDeviceId();
	}
}
