/*
 * Forwards store start, stop and purchase calls to the StoreManager singleton.
 */
using UnityEngine;

public class StoreIF : MonoBehaviour
{
	public void StartStore()
	{
		StoreManager.Instance.StartStore();
	}

	public void StopStore()
	{
		StoreManager.Instance.StopStore();
	}

	public void BuyItem(string item)
	{
		StoreManager.Instance.BuyItem(item);
	}
}
