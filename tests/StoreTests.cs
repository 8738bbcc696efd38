/*
 * Builds SaveData, StoreManager and a PurchaseFSM with its own FSM and skeleton, and drives
 * purchases by message. A buy is answered on a later frame: BUY CANCEL when no balance arrived,
 * BUY FINISH when the test grants the item through the store inventory. Slots reads back which pay
 * attachments show and whether an item is held, and SaveData's counts are checked as the store's
 * balances change.
 */
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>PurchaseFSM -> StoreManager -> the store, and UsedItemFSM.</summary>
public class StoreTests : World {
	static PurchaseFSM Scene() {
		PurchaseFSM purchase = null;
		Host.Build(() => {
			new GameObject("SaveData").AddComponent<SaveData>();
			new GameObject("StoreManager").AddComponent<StoreManager>();
			var go = new GameObject("Purchase");
			purchase = go.AddComponent<PurchaseFSM>();
			purchase.fsm = go.AddComponent<PlayMakerFSM>();
			purchase.skeleton = go.AddComponent<SkeletonAnimation>();
		});
		Host.Frame();
		return purchase;
	}
	static string Slots(PurchaseFSM p) {
		p.gameObject.SendMessage("SetSlot");
		// Writes the held flag into the FSM bool variable named by the argument.
		p.gameObject.SendMessage("IsHoldItem", "hold");
		var a = p.skeleton.skeleton.attachments;
		return a["button_girigiri_pay"] + " " + a["button_5sec_pay"] + " " + p.fsm.FsmVariables.GetFsmBool("hold").Value;
	}

	[Fact]
	public void AnUnpaidBuyIsCancelledAndAGivenBalanceFinishesIt() {
		PurchaseFSM p = Scene();
		List<string> events = p.fsm.Fsm.ReceivedEvents;
		Assert.Equal("pay_off pay_off False", Slots(p));
		p.gameObject.SendMessage("PurchaseGirigiri");
		Assert.Empty(events);
		Host.Frame();
		Assert.Equal(new[] { "BUY CANCEL" }, events);
		Assert.Equal("pay_off pay_off False", Slots(p));

		p.gameObject.SendMessage("Purchase5sec");
		StoreInventory.GiveItem(StoreAssets.PM5_GOOD.ItemId, 1);
		Host.Frames(2);
		Assert.Equal(new[] { "BUY CANCEL", "BUY FINISH" }, events);
		Assert.Equal("pay_no pay_using True", Slots(p));
		StoreInventory.GiveItem(StoreAssets.GIRI_SHUTTER_GOOD.ItemId, 2);
		// Giri, once held as well, takes the in-use slot from 5sec; items granted outside a
		// purchase still reach SaveData.
		Assert.Equal("pay_using pay_no True", Slots(p));
		Assert.Equal(2, SaveData.Instance.ItemGiri);
		Assert.Equal(1, SaveData.Instance.Item5sec);
	}

	[Fact]
	public void ASecondBuyWhilePendingIsDroppedAndAnUnknownItemIsCancelled() {
		PurchaseFSM p = Scene();
		List<string> events = p.fsm.Fsm.ReceivedEvents;
		p.gameObject.SendMessage("PurchaseGirigiri");
		// The second buy in the same frame is dropped, so only one answer follows.
		p.gameObject.SendMessage("Purchase5sec");
		Assert.Empty(events);
		Host.Frames(2);
		Assert.Equal(new[] { "BUY CANCEL" }, events);

		p.gameObject.AddComponent<StoreIF>().BuyItem("no_such_item");
		// An unknown ID cancels at once, without waiting a frame.
		Assert.Equal(new[] { "BUY CANCEL", "BUY CANCEL" }, events);
		Assert.Contains(Debug.logged, l => l.Key == LogType.Error && l.Value.Contains("no_such_item"));
		p.gameObject.SendMessage("Purchase5sec");
		Host.Frame();
		Assert.Equal(3, events.Count);
		Assert.Equal(0, SaveData.Instance.ItemGiri + SaveData.Instance.Item5sec);
	}

	[Fact]
	public void UsedItemShowsGiriBefore5sec() {
		Make<SaveData>("SaveData");
		UsedItemFSM used = Make<UsedItemFSM>("UsedItem", u => u.fsm = u.gameObject.AddComponent<PlayMakerFSM>());
		used.gameObject.SendMessage("GetShowItem");
		SaveData.Instance.Item5sec = 1;
		used.gameObject.SendMessage("GetShowItem");
		SaveData.Instance.ItemGiri = 1;
		used.gameObject.SendMessage("GetShowItem");
		Assert.Equal(new[] { "NOT SHOW", "5SEC", "GIRI" }, used.fsm.Fsm.ReceivedEvents);
	}
}
