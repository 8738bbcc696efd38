/*
 * Forwards each public call to the method of the same name on the AdManager singleton, so scene
 * objects such as UI buttons can drive ads through this one component.
 */
using UnityEngine;

public class AdIF : MonoBehaviour
{

  /// <summary>
  /// AdManager.Instance is read on every call instead of being cached, and none of these methods
  /// checks it for null before use.
  /// </summary>
  public void ShowBanner()
  {
    AdManager.Instance.ShowBanner ();
  }

  /// <summary>
  /// The Soltatro banner request goes through the ad manager too, not straight to AdSoltatro.
  /// </summary>
  public void ShowBannerSoltatro()
  {
    AdManager.Instance.ShowBannerSoltatro ();
  }

  public void HideBanner()
  {
    AdManager.Instance.HideBanner ();
  }

  public void ShowRectangleCenter()
  {
    AdManager.Instance.ShowRectangleCenter ();
  }

  public void ShowRectangleRight()
  {

  }

  public void HideRectangle()
  {
    AdManager.Instance.HideRectangle ();
  }

  public void ShowIcon()
  {
    AdManager.Instance.ShowIcon ();
  }

  public void HideIcon()
  {
    AdManager.Instance.HideIcon ();
  }

  public void ShowIconSuccess()
  {
    AdManager.Instance.ShowIconSuccess ();
  }

  public void HideIconSuccess()
  {
    AdManager.Instance.HideIconSuccess ();
  }

  public void LaunchOfferwall()
  {
    AdManager.Instance.LaunchOfferwall ();
  }

  public void LaunchPopup()
  {
    AdManager.Instance.LaunchPopup ();
  }

  public void OpenDynapps()
  {
    AdManager.Instance.OpenDynapps ();
  }

  public void EnableAppQuitAd()
  {
    AdManager.Instance.EnableAppQuitAd ();
  }

  public void DisableAppQuitAd()
  {
    AdManager.Instance.DisableAppQuitAd ();
  }
}
