using UnityEngine;

/// <summary>
/// 位置情報を表示するGizmos.
/// </summary>
public class PositionGizmo : MonoBehaviour 
{
	/// <summary>
	/// 通常時の色.
	/// </summary>
	public Color color = new Color(0,0,1, 0.5f);
	/// <summary>
	/// 選択時の色.
	/// </summary>
	public Color selectedColor = new Color(1,0,0, 0.5f);
	/// <summary>
	/// 方向の表示色.
	/// </summary>
	public Color rotationColor = new Color(1, 1, 1, 1.0f);

	/// <summary>
	/// 常に表示するかどうか.
	/// </summary>
	public bool isDrawAllTime = true;
}
