/// <summary>
/// 宝物の種類. Item_01 … Item_18 are 0 … 17: three pages of six in the treasure list.
/// </summary>
public enum DropItem
{
	Item_01, Item_02, Item_03, Item_04, Item_05, Item_06,
	Item_07, Item_08, Item_09, Item_10, Item_11, Item_12,
	Item_13, Item_14, Item_15, Item_16, Item_17, Item_18,
}
