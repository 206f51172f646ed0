/*
 * Boots the game through GameHost and checks the lobby's screen text and the server log, and that
 * a second boot on the same data folder keeps the player's balance.
 */
using System.Linq;
using MelriRia;
using Xunit;
using static GameHost;

public class BootTests {
	[Fact]
	public void BootShowsTheLobbyWithBalanceAndLevelAndReportsTheSession() {
		GameHost.Boot();

		string screen = Program.Show();
		// The stand-in server gives a new device a gift of 5,000 coins and a level.
		Assert.Contains("Balance: \"6,000\"", screen);
		Assert.Contains("Level: \"2\"", screen);
		Assert.Contains("machine_normal [button]", screen);
		Assert.Contains(GameHost.ServerLog(), line => line.StartsWith("POST reportevent.php") && line.Contains("event_tag=SESSION_START"));
	}

	[Fact]
	public void ASecondStartKeepsTheSavedBalance() {
		string data = GameHost.NewDataPath();
		GameHost.Boot(data);
		long balance = Player().getBalance();

		// The second boot reuses the first one's data path, so it starts from what the first boot
		// saved.
		GameHost.Boot(data);

		Assert.Equal(balance, Player().getBalance());
	}
}
