using UnityEngine;

/// <summary>
/// カメラの可動範囲を描画するスクリプト.
/// </summary>
public class CameraRange : MonoBehaviour
{
}
