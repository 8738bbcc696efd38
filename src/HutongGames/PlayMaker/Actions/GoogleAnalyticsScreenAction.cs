/*
 * PlayMaker action that logs one screen view with the configured name on state entry and then
 * finishes. It keeps no stack and logs nothing when no analytics instance exists.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
  [Tooltip("")]
  [ActionCategory("GoogleAnalytics")]
  public class GoogleAnalyticsScreenAction : FsmStateAction
  {
    [RequiredField]
    public FsmString screen;

    public override void Reset()
    {
      screen = new FsmString();
    }

    public override void OnEnter()
    {
      GoogleAnalyticsV3 analytics = GoogleAnalyticsV3.getInstance();
      if (analytics != null)
      {
        analytics.LogScreen(screen.Value);
      }
      
      Finish();

    }

    public override void OnUpdate()
    {
    }
  }
}
