using UnityEngine;

/// <summary>
/// RendereのBoundsを表示するGizmos.
/// </summary>
public class RendererBoundsGizmo : MonoBehaviour
{
    /// <summary>
    /// 表示色.
    /// </summary>
    public Color Color = Color.white;
    /// <summary>
    /// 中心を表示するかどうか.
    /// </summary>
    public bool ShowCenter = true;
    /// <summary>
    /// 四角を表示するかどうか.
    /// </summary>
    public bool DrawCube = true;
    /// <summary>
    /// 球体を表示するかどうか.
    /// </summary>
    public bool DrawSphere;
    /// <summary>
    /// テキストを表示するかどうか.
    /// </summary>
    public bool DrawText;
    /// <summary>
    /// 常に表示するかどうか.
    /// </summary>
    public bool DrawAllTime;
}
