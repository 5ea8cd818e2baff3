/*
 * Exercises platform bridge classes as they answer in this environment. An achievement manager
 * keeps one entry per id. Purchase managers answer unpaid after EngineHost.RunFrame. A group-play
 * manager reports no support, a licence check is refused, and device info is read from the current
 * machine. Several tests subscribe to static events or set static hooks that are not reset
 * afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests.Part
{
	using Assert = Xunit.Assert;

	public class BridgeTests
	{
		[Fact]
		public void GameCircleReportsReadyAndReturnsWhatWasSubmitted()
		{
			int loaded = 0;
			// The handler is never removed. The count reaches 1 from Init and 2 after both
			// requests, so the two requests raise the event once between them.
			AmazonGameCircleManager.EventOnAchievementsLoaded += () => loaded++;
			var manager = AmazonGameCircleManager.Instance;
			manager.Init();
			Assert.True(manager.IsServiceReady);
			Assert.Equal(1, loaded);
			Assert.Empty(manager.AchievementList);

			manager.SubmitAchievement("first_win", 40f);
			manager.SubmitAchievement("first_win", 20f);
			manager.SubmitScoreToLeaderboard("arena", 300);
			manager.SubmitScoreToLeaderboard("arena", 100);
			manager.RequestAchievements();
			manager.RequestLeaderboards();

			// After 40 then 20 for "first_win" there is a single entry at 40. After 300 then 100
			// for "arena" the leaderboard holds 300, stored as a long.
			var achievement = Assert.Single(manager.AchievementList);
			Assert.Equal(("first_win", 40f), (achievement.id, achievement.progress));
			var leaderboard = Assert.Single(manager.LeaderbordsList);
			Assert.Equal(("arena", 300L), (leaderboard.id, leaderboard.score));
			Assert.Equal(2, loaded);

			// DeInit and Release leave the service not ready, and FreeInstance drops the singleton
			// so a later test starts fresh.
			manager.DeInit();
			manager.Release();
			Assert.False(manager.IsServiceReady);
			AmazonGameCircleManager.FreeInstance();
		}

		[Fact]
		public void ChinaTelecomPurchaseIsAnsweredUnpaidAndRefusedWhilePending()
		{
			var manager = ChinaTelecomRealManager.Instance;
			var results = new List<string>();
			var failCodes = new List<int>();
			manager.EventOnItemPurchaseFail = failCodes.Add;

			manager.PurchaseProduct(100, "gold", "s1", (ok, id, serial) => results.Add(ok + " " + id + " " + serial));
			// Sent while the first purchase is still pending, and never answered, so "refused one
			// answered" must not appear. Only the first purchase reports fail code 1.
			manager.PurchaseProductBySMS(200, "gems", "s2", true, (ok, id, serial) => results.Add("refused one answered"));
			EngineHost.RunFrame();
			Assert.Equal(new[] { "False gold s1" }, results);
			Assert.Equal(new[] { 1 }, failCodes);

			// Once the earlier purchase has been answered, a new SMS purchase goes through and is
			// answered unpaid.
			manager.PurchaseProductBySMS(200, "gems", "s3", true, (ok, id, serial) => results.Add(ok + " " + id + " " + serial));
			EngineHost.RunFrame();
			Assert.Equal("False gems s3", results.Last());
			Object.Destroy(manager.gameObject);
		}

		[Fact]
		public void SamsungStoreConnectsLoadsItemsAndAnswersUnpaid()
		{
			// The first entry is complete and has type "00". The second has type "99" and lacks
			// most fields, and only the first comes back from LoadItems.
			com.velririo.SamsungInApp.Catalogue.Add(new Dictionary<string, string> { { "mType", "00" }, { "mItemId", "gold" }, { "mItemName", "Gold" },
				{ "mItemPrice", "100" }, { "mItemDesc", "A pile" }, { "mCurrencyUnit", "USD" }, { "mItemImageUrl", "" }, { "mItemPriceString", "$1.00" } });
			com.velririo.SamsungInApp.Catalogue.Add(new Dictionary<string, string> { { "mType", "99" }, { "mItemId", "odd" } });
			bool connected = false;
			List<SamsungInAppItem> items = null;
			List<SamsungInAppRestoredItem> restored = null;
			string failure = null;
			SamsungInApps.EventOnConnected = () => connected = true;
			SamsungInApps.EventOnItemsLoaded = list => items = list;
			SamsungInApps.EventOnItemsRestored = list => restored = list;
			SamsungInApps.EventOnItemPurchaseFail = error => failure = error;

			var store = new GameObject("SamsungInApps").AddComponent<SamsungInApps>();
			SamsungInApps.StartSamsungService();
			SamsungInApps.LoadItems("group", 10);
			SamsungInApps.StartPurchase("group", "gold");
			SamsungInApps.RestoreItems("group", 10);
			EngineHost.RunFrame();

			Assert.True(connected);
			var item = Assert.Single(items);
			// Type "00" becomes Consumable and the price text "100" becomes the number 100.
			Assert.Equal(("gold", "Gold", 100, SamsungInAppItem.ItemType.Consumable, "$1.00"), (item.ItemId, item.ItemName, item.Price, item.Type, item.ItemPriceString));
			// The purchase failure message names the item id.
			Assert.Contains("gold", failure);
			Assert.Empty(restored);
			Assert.True(SamsungInApps.IsInstalledIapPackage && SamsungInApps.IsValidIapPackage);
			SamsungInApps.DeveloperFlag = 1;
			Assert.Equal(1, SamsungInApps.DeveloperFlag);
			Object.Destroy(store.gameObject);
		}

		[Fact]
		public void GroupPlayAnswersMapToNoGroupPlay()
		{
			var groupPlay = SMSamsungGroupPlayManager.Instance;
			Assert.False(groupPlay.IsGroupPlaySupported());
			Assert.False(groupPlay.IsGroupPlayHasSession());
			Assert.Equal(SMSamsungGroupPlayManager.GroupPlaySdkLaunchResult.UnsuccessLaunching, groupPlay.RunGroupPlay());
			Assert.Equal(SMSamsungGroupPlayManager.GroupPlaySdkStatus.NoSession, groupPlay.GetGroupStatus());
			SMSamsungGroupPlayManager.EventConnected();
			SMSamsungGroupPlayManager.FreeInstance();
		}

		[Fact]
		public void LicenceCheckIsRefused()
		{
			bool? licensed = null;
			// Starts as null, so Assert.False fails if the callback never ran as well as if it
			// reported true.
			SM_ZirconiaManager.OnLicenseCheckedEvent = valid => licensed = valid;
			var licence = new GameObject("Licence").AddComponent<SM_ZirconiaManager>();
			SM_ZirconiaBinding.CheckLicense();
			EngineHost.RunFrame();

			Assert.False(licensed);
			Assert.Equal(SM_ZirconiaBinding.Error.EZIRCONIA_NOT_PURCHASED, SM_ZirconiaBinding.GetError());
			Assert.False(SM_ZirconiaBinding.DeleteLicense());
			Object.Destroy(licence.gameObject);
		}

		[Fact]
		public void DeviceInfoAnswersFromThisMachine()
		{
			Assert.True(SMInfoHelperAndroid.FreeSystemMemorySize > 0);
			Assert.True(SMInfoHelperAndroid.FreeInternalMemory > 0);
			// The CPU must be one of four ABI names, and the MAC six lowercase hex pairs joined by
			// colons.
			Assert.Contains(SMInfoHelperAndroid.CPU, new[] { "x86_64", "x86", "arm64-v8a", "armeabi-v7a" });
			Assert.Matches("^([0-9a-f]{2}:){5}[0-9a-f]{2}$", SMInfoHelperAndroid.WifiMAC);
			Assert.NotEmpty(SMInfoHelperAndroid.BundleVersion);
			// The IMEI and the device id must be the same value.
			Assert.Equal(SMInfoHelperAndroid.Imei, SMInfoHelperAndroid.DeviceID);
		}
	}
}
