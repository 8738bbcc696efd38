// Stand-in for the Soomla store (Soomla.Store), the billing service: not rebuilt, and nothing is ever paid.
// Initialize registers the assets' goods. BuyItem of an unknown id throws; a known market good opens the store
// screen, which answers unpaid (OnMarketPurchaseCancelled) a frame later, so the purchase is pending meanwhile.
// Only the host's own StoreInventory.GiveItem raises a balance (OnGoodBalanceChanged). A give of the pending good
// settles that purchase as paid: the screen closes without a cancel and OnMarketPurchase comes before the balance;
// a give of another good leaves the purchase pending.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store {
	public interface IStoreAssets {
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}
	public abstract class PurchaseType { }
	public class PurchaseWithMarket : PurchaseType {
		public PurchaseWithMarket(string productId, double price) { }
	}
	public abstract class VirtualItem {
		protected VirtualItem(string name, string description, string itemId) { ItemId = itemId; }
		public string ItemId { get; }
	}
	public abstract class PurchasableVirtualItem : VirtualItem {
		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) { }
	}
	public abstract class VirtualGood : PurchasableVirtualItem {
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}
	public class SingleUseVG : VirtualGood {
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}
	public class VirtualCurrency : VirtualItem {
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}
	public class VirtualCurrencyPack : PurchasableVirtualItem {
		public VirtualCurrencyPack(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}
	public class VirtualCategory { }

	public static class StoreEvents {
		public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static event Action<string> OnUnexpectedErrorInStore;
		public static event Action<bool> OnRestoreTransactionsFinished;
		public static event Action<VirtualItem, int, int> OnGoodBalanceChanged;

		internal static void MarketPurchase(PurchasableVirtualItem item) { OnMarketPurchase?.Invoke(item, "", new Dictionary<string, string>()); }
		internal static void MarketPurchaseCancelled(PurchasableVirtualItem item) { OnMarketPurchaseCancelled?.Invoke(item); }
		internal static void GoodBalanceChanged(VirtualItem item, int balance, int amountAdded) { OnGoodBalanceChanged?.Invoke(item, balance, amountAdded); }
		internal static void Clear() {
			OnMarketPurchase = null;
			OnMarketPurchaseCancelled = null;
			OnUnexpectedErrorInStore = null;
			OnRestoreTransactionsFinished = null;
			OnGoodBalanceChanged = null;
		}
	}

	public static class SoomlaStore {
		internal static readonly Dictionary<string, VirtualGood> goods = new Dictionary<string, VirtualGood>();
		/// <summary>The host's view: whether the billing service was started in the background.</summary>
		public static bool IabServiceInBg { get; private set; }

		static SoomlaStore() { Host.Resetting += Reset; }

		public static void Initialize(IStoreAssets storeAssets) {
			foreach (VirtualGood good in storeAssets.GetGoods()) { goods[good.ItemId] = good; }
		}
		public static void StartIabServiceInBg() { IabServiceInBg = true; }
		public static void StopIabServiceInBg() { IabServiceInBg = false; }

		static void Reset() {
			goods.Clear();
			IabServiceInBg = false;
			StoreInventory.Clear();
			StoreEvents.Clear();
		}
	}

	public static class StoreInventory {
		static readonly Dictionary<string, int> balances = new Dictionary<string, int>();
		/// <summary>The market good whose purchase the store screen is showing, or null.</summary>
		static PurchasableVirtualItem pending;
		static GameObject screen;

		/// <summary>Throws for an id the store does not hold or while another purchase is pending.</summary>
		public static void BuyItem(string itemId) {
			VirtualGood good = Find(itemId);
			if (pending != null) { throw new InvalidOperationException("Store stand-in: a purchase is pending."); }
			pending = good;
			screen = new GameObject("StoreScreen");
			UnityEngine.Object.DontDestroyOnLoad(screen);
			screen.AddComponent<StoreScreen>();
		}

		/// <summary>The host's (a test's own call): the only way a balance rises. A give of the pending good
		/// settles that purchase as paid.</summary>
		public static void GiveItem(string itemId, int amount) {
			VirtualGood good = Find(itemId);
			if (pending == good) {
				Close();
				StoreEvents.MarketPurchase(good);
			}
			balances.TryGetValue(itemId, out int balance);
			balances[itemId] = balance + amount;
			StoreEvents.GoodBalanceChanged(good, balances[itemId], amount);
		}

		/// <summary>The store screen's answer: the user left without paying.</summary>
		internal static void AnswerUnpaid() {
			PurchasableVirtualItem item = pending;
			Close();
			if (item != null) { StoreEvents.MarketPurchaseCancelled(item); }
		}
		static VirtualGood Find(string itemId) {
			if (itemId == null || !SoomlaStore.goods.TryGetValue(itemId, out VirtualGood good)) {
				throw new KeyNotFoundException("Store stand-in: no item with id " + itemId);
			}
			return good;
		}
		static void Close() {
			pending = null;
			if (screen != null) { UnityEngine.Object.Destroy(screen); }
			screen = null;
		}
		internal static void Clear() { balances.Clear(); pending = null; screen = null; }
	}

	/// <summary>The market's purchase screen over the game: it answers in the frame after it opened.</summary>
	class StoreScreen : MonoBehaviour {
		void Update() { StoreInventory.AnswerUnpaid(); }
	}
}
