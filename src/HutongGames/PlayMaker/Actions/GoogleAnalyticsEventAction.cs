/*
 * PlayMaker action that sends one analytics event with the configured category, action, label and
 * value when its state is entered, then finishes at once. If GoogleAnalyticsV3.getInstance returns
 * null, the event is dropped but the action still finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
  [ActionCategory("GoogleAnalytics")]
  [Tooltip("")]
  public class GoogleAnalyticsEventAction : FsmStateAction
  {
    [RequiredField]
    public FsmString eventCategory;
    [RequiredField]
    public FsmString eventAction;
    [RequiredField]
    public FsmString eventLabel;

    public FsmInt eventValue;

    public override void Reset()
    {
      eventCategory = new FsmString();
      eventAction = new FsmString();
      eventLabel = new FsmString();
      eventValue = 0;
    }

    public override void OnEnter()
    {

      GoogleAnalyticsV3 analytics = GoogleAnalyticsV3.getInstance();
      if (analytics != null)
      {
        analytics.LogEvent(eventCategory.Value, eventAction.Value, eventLabel.Value, eventValue.Value);
      }

      Finish();

    }

    public override void OnUpdate()
    {
    }
  }
}
