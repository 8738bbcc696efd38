// Stand-in for the Soomla store (declarations; behaviour to come).
using System;
using System.Collections.Generic;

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
	}
	public static class SoomlaStore {
		public static void Initialize(IStoreAssets storeAssets) { throw new System.NotImplementedException(); }
		public static void StartIabServiceInBg() { throw new System.NotImplementedException(); }
		public static void StopIabServiceInBg() { throw new System.NotImplementedException(); }
	}
	public static class StoreInventory {
		public static void BuyItem(string itemId) { throw new System.NotImplementedException(); }
	}
}
