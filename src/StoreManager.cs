using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

/// <summary>
/// ストアマネージャー.
/// </summary>
public class StoreManager : Util.SingletonMonoBehaviour<StoreManager>
{
	/// <summary>
	/// フラグ：購入処理中.
	/// </summary>
	private bool isBuying;

	/// <summary>
	/// アイテム購入完了イベント名.
	/// </summary>
	private readonly string BUY_FINISH = "BUY FINISH";

	/// <summary>
	/// アイテム購入キャンセルイベント名.
	/// </summary>
	private readonly string BUY_CANCEL = "BUY CANCEL";

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected void Awake()
	{
		// A duplicate instance is destroyed before Start runs, so store events are subscribed and
		// SoomlaStore is initialized only once.
		if (!CheckInstance()) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);

		isBuying = false;
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// Listen to Unity messages
		StoreEvents.OnMarketPurchase += OnMarketPurchase;
		// Handlers are subscribed before Initialize so that events raised during setup are not
		// missed.
		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
		StoreEvents.OnUnexpectedErrorInStore += OnUnexpectedErrorInStore;
		StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
		StoreEvents.OnGoodBalanceChanged += OnGoodBalanceChanged;
		
		// initialize
		StoreAssets sa = new StoreAssets();
		SoomlaStore.Initialize(sa);
	}
	
	/// <summary>
	/// On destroy.
	/// </summary>
	void OnDestroy()
	{
		// Remove listening to messages
		StoreEvents.OnMarketPurchase -= OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelled;
		StoreEvents.OnUnexpectedErrorInStore -= OnUnexpectedErrorInStore;
		StoreEvents.OnRestoreTransactionsFinished -= OnRestoreTransactionsFinished;
		StoreEvents.OnGoodBalanceChanged -= OnGoodBalanceChanged;
	}
	
	/// <summary>
	/// マーケット購入時.
	/// </summary>
	/// <param name="pvi">Pvi.</param>
	/// <param name="payload">Payload.</param>
	/// <param name="extra">Extra.</param>
	public void OnMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
	{
		Debug.Log ("OnMarketPurchase pvi: " + pvi);
	}
	
	/// <summary>
	/// マーケット購入キャンセル時.
	/// </summary>
	/// <param name="pvi">Pvi.</param>
	public void OnMarketPurchaseCancelled(PurchasableVirtualItem pvi)
	{
		Debug.Log ("OnMarketPurchaseCancelled pvi: " + pvi);
		// Both cancel and error clear isBuying and broadcast BUY CANCEL, so the UI is unlocked
		// either way.
		isBuying = false;
		PlayMakerFSM.BroadcastEvent (BUY_CANCEL);
	}

	/// <summary>
	/// On an unexpected error in the store.
	/// </summary>
	/// <param name="message">Message.</param>
	public void OnUnexpectedErrorInStore(string message)
	{
		Debug.Log ("OnUnexpectedErrorInStore message: " + message);
		isBuying = false;
		PlayMakerFSM.BroadcastEvent (BUY_CANCEL);
	}
	
	/// <summary>
	/// アイテムバランス切り替え時.
	/// </summary>
	/// <param name="item">Item.</param>
	/// <param name="balance">Balance.</param>
	/// <param name="amountAdded">Amount added.</param>
	public void OnGoodBalanceChanged(VirtualItem item, int balance, int amountAdded)
	{
		Debug.Log ("OnGoodBalanceChanged item: " + item.ItemId + ", balance: " + balance + ", amountAdded: " + amountAdded);

		// Only increases count as a purchase. A balance that goes down, for example when an item
		// is used, changes no saved counts and broadcasts nothing.
		if (amountAdded > 0) {

			string goodItemId = StoreAssets.GIRI_SHUTTER_GOOD.ItemId;
			if (item.ItemId == goodItemId) {
				// amountAdded is added to the saved counts rather than balance assigned to them,
				// so SaveData keeps its own total apart from SOOMLA's balance.
				SaveData.Instance.ItemGiri += amountAdded;
			}

			goodItemId = StoreAssets.PM5_GOOD.ItemId;
			if (item.ItemId == goodItemId) {
				SaveData.Instance.Item5sec += amountAdded;
			}

			// A completed purchase is signalled here, not in OnMarketPurchase, because only this
			// handler reports the amount that was granted.
			isBuying = false;
			PlayMakerFSM.BroadcastEvent (BUY_FINISH);
		}
	}

	/// <summary>
	/// On restore transactions finished.
	/// </summary>
	/// <param name="success">If set to <c>true</c> success.</param>
	public void OnRestoreTransactionsFinished(bool success)
	{
		if (success) {
			Debug.Log ("OnRestoreTransactionsFinished success.");
		}
		else {
			Debug.Log ("OnRestoreTransactionsFinished.");
		}
	}
	
	/// <summary>
	/// ストア開始.
	/// </summary>
	public void StartStore()
	{
		SoomlaStore.StartIabServiceInBg();
	}

	/// <summary>
	/// ストア停止.
	/// </summary>
	public void StopStore()
	{
		SoomlaStore.StopIabServiceInBg();
	}

	/// <summary>
	/// アイテム購入.
	/// </summary>
	/// <param name="item">Item.</param>
	public void BuyItem(string item)
	{
		// While a purchase is pending, more BuyItem calls are dropped without any event, so
		// exactly one FINISH or CANCEL follows an accepted call.
		if (isBuying) {
			return;
		}
		try {
			isBuying = true;
			// item is a SOOMLA item ID such as "pm5", not a market product ID.
			StoreInventory.BuyItem(item);
		}
		catch (System.Exception ex) {
			// A synchronous failure resets the flag and broadcasts BUY CANCEL, so the UI does not
			// stay waiting for a callback that will never come.
			Debug.LogError (ex);
			isBuying = false;
			PlayMakerFSM.BroadcastEvent (BUY_CANCEL);
		}
	}
}
