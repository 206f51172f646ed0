using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MelriRia;
using UnityEngine;
using Xunit;
using static GameHost;

public class CoinStoreTests {
	/// <summary>
	/// Flags for the private instance members reached by reflection below: onItemPurchased,
	/// openPromoTime and appTimePaused.
	/// </summary>
	const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

	[Fact]
	public void TheLobbyStoreShowsSixPacksAndBuyReachesTheBillingStandInUnpaid() {
		GameHost.Boot();
		long balance = Player().getBalance();

		Click("Store");
		string screen = Program.Show();
		// The server's daily sale replaces the coins and free coins of every pack.
		Assert.Contains("Pack1Coins: \"500,000\"", screen);
		Assert.Contains("Pack1Bonus: \"1050%\"", screen);
		Assert.Contains("Pack1Total: \"5,750,000\"", screen);
		Assert.Contains("Pack6Price: \"$0.99\"", screen);
		Assert.Contains("Pack1Selected", screen);

		Click("Pack3");
		Click("BuyPack");

		screen = Program.Show();
		Assert.Contains("Pack3Selected", screen);
		Assert.DoesNotContain("Pack1Selected", screen);
		Assert.Equal(new KeyValuePair<string, string>("inAppPurchaseWithID", "com.lanvirel.slots.coinpack3"), Router.Messages.Last());
		Assert.Equal(balance, Player().getBalance());
		Assert.DoesNotContain(GameHost.ServerLog(), line => line.StartsWith("POST validatepurchase.php") && line.Contains(Player().getDeviceId()));
	}

	[Fact]
	public void APaidPurchaseCreditsThePackTotalOnceAndIsValidated() {
		GameHost.Boot();
		Click("Store");
		CoinStoreScreen store = (CoinStoreScreen)UnityEngine.Object.FindObjectOfType(typeof(CoinStoreScreen));
		// Index 5 is the sixth pack, and the assertions below expect a credit of 12,500 coins for
		// it, given exactly once.
		CoinPackData pack = store.coinPacks[5];
		long balance = Player().getBalance();
		// Counted before the purchase, so the later check sees exactly one new "valid purchase"
		// event.
		int valid = FlurryAgent.Events.Count(e => e.Key == "valid purchase");

		// What the store's buy does where it buys through Unibill, with the billing stand-in set paid.
		MethodInfo onItemPurchased = typeof(CoinStoreScreen).GetMethod("onItemPurchased", Private, new[] { typeof(PurchasableItem), typeof(string) });
		BillingManager billing = BillingManager.sharedManager();
		Unibiller.TestPaidPurchases = true;
		try {
			billing.Buy(billing.getItemByTag(pack.coinPackTag), (item, receipt) => onItemPurchased.Invoke(store, new object[] { item, receipt }));
		} finally {
			// The flag is static, so it is reset in finally; otherwise a failing buy would leave
			// paid purchases on for every later test.
			Unibiller.TestPaidPurchases = false;
		}
		// One second of game time lets the credit and the validatepurchase.php post complete
		// before the checks.
		EngineHost.Run(1f);

		Assert.Equal(balance + 12500, Player().getBalance());
		Assert.Contains(GameHost.ServerLog(), line => line.StartsWith("POST validatepurchase.php") && line.Contains(Player().getDeviceId()) && line.Contains("coins=12500"));
		Assert.Equal(valid + 1, FlurryAgent.Events.Count(e => e.Key == "valid purchase"));
	}

	[Fact]
	public void TheSalePromoShowsItsImageOnceADayAndItsBuyOpensTheStore() {
		string data = GameHost.NewDataPath();
		GameHost.Boot(data);
		EngineHost.Run(1f);

		Assert.Contains("Background [image 1x1]", Program.Show());
		// The downloaded promo image is written into the data folder under a name starting with
		// asset, and the last boot of this test must load it from there.
		Assert.NotEmpty(Directory.GetFiles(data, "asset*"));
		Click("PromoBuy");
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(CoinStoreScreen)));
		Click("CloseStore");
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(SalePromoScreen)));

		// Back after more than five minutes away: the sale is asked for again but not shown the same day.
		int asked = GameHost.ServerLog().Count(line => line.StartsWith("POST getcoinstore.php") && line.Contains(Player().getDeviceId()));
		ResumeAfter(TimeSpan.FromMinutes(6));
		Assert.Equal(asked + 1, GameHost.ServerLog().Count(line => line.StartsWith("POST getcoinstore.php") && line.Contains(Player().getDeviceId())));
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(SalePromoScreen)));

		// A day after it was shown, it shows again.
		FieldInfo shown = typeof(AdManager).GetField("openPromoTime", Private);
		// Moving openPromoTime back one day stands in for waiting a day, so the next resume passes
		// the once-a-day check.
		shown.SetValue(AdManager.instance, ((DateTime)shown.GetValue(AdManager.instance)).AddDays(-1));
		ResumeAfter(TimeSpan.FromMinutes(6));
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(SalePromoScreen)));

		// A new start takes the image from the cache file, without downloading it.
		int downloads = GameHost.ServerLog().Count(line => line.StartsWith("GET img/sale_slots.png"));
		GameHost.Boot(data);
		EngineHost.Run(1f);
		Assert.Contains("Background [image 1x1]", Program.Show());
		Assert.Equal(downloads, GameHost.ServerLog().Count(line => line.StartsWith("GET img/sale_slots.png")));
	}

	[Fact]
	public void AMachineOpensTheStoreFromItsButtonTheSalePromoAndASpinThatCostsMoreThanTheBalance() {
		GameHost.Boot();
		Click("PromoClose");
		Click("machine_normal");
		EngineHost.Run(2f);

		Click("Store");
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(CoinStoreScreen)));
		Click("CloseStore");
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(CoinStoreScreen)));

		// The day's promo, when it comes in a machine, opens the store there too.
		typeof(AdManager).GetField("openPromoTime", Private).SetValue(AdManager.instance, DateTime.MinValue);
		ResumeAfter(TimeSpan.FromMinutes(6));
		Click("PromoBuy");
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(CoinStoreScreen)));
		Click("CloseStore");
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(SalePromoScreen)));

		// Whatever the balance b is, b + (10 − b) = 10, which is below the 25 a spin costs. The
		// press therefore opens the store, charges nothing and reports NO_MORE_COINS.
		Player().addBalance(10 - Player().getBalance());
		Click("Spin");

		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(CoinStoreScreen)));
		Assert.Equal(10, Player().getBalance());
		Assert.Contains(GameHost.ServerLog(), line => line.StartsWith("POST reportevent.php event_tag=NO_MORE_COINS") && line.Contains(Player().getDeviceId()));
	}

	/// <summary>
	/// Pauses, moves AppEnvironment's private appTimePaused back by the time away, then resumes, so
	/// the resume logic measures that gap. Two seconds of game time then let the requests the
	/// resume starts finish.
	/// </summary>
	static void ResumeAfter(TimeSpan away) {
		EngineHost.SendApplicationPause(true);
		typeof(AppEnvironment).GetField("appTimePaused", Private).SetValue(AppEnvironment.instance, DateTime.Now - away);
		EngineHost.SendApplicationPause(false);
		EngineHost.Run(2f);
	}

	static void Click(string name) {
		// Takes the first enabled item with that name across all roots, so a button disabled under
		// an open popup is not clicked. First throws when no such item exists, which fails the
		// test.
		EngineHost.Roots.SelectMany(r => r.GetComponentsInChildren<tk2dUIItem>()).First(i => i.gameObject.name == name && i.enabled).SimulateClick();
		EngineHost.Run(0.5f);
	}
}
