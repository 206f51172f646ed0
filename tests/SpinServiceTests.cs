/*
 * One test spins twenty times on a booted machine with a fixed seed, and checks after each spin
 * that the balance equals the previous balance minus the cost plus the win.
 */
using MelriRia;
using UnityEngine;
using Xunit;

public class SpinServiceTests {
	[Fact]
	public void APaidSpinTakesBetTimesLinesAndAddsTheWin() {
		GameHost.Boot();
		var settings = new GameObject("machine").AddComponent<MachineSettings>();
		settings.MACHINE_TAG = "machine_normal";
		settings.Deserialize();
		var player = new Player();
		var service = new SpinService(settings, new MachineData(settings.MACHINE_TAG));
		service.setPlayer(player);
		UnityEngine.Random.seed = 7;

		long won = 0;
		for (int spin = 0; spin < 20; spin++) {
			long before = player.getBalance();
			// Ten times twenty-five lines costs 250, and a spin made while free spins remain costs
			// nothing.
			long cost = service.getCurrentFreeSpins() > 0 ? 0 : 250;
			ISpinResult result = service.spin(10, 25);
			Assert.Equal(before - cost + result.winAmount, player.getBalance());
			won += result.winAmount;
		}
		Assert.True(won > 0, "twenty spins won nothing");
	}
}
