/*
 * Keeps one static stack of screen names so analytics screen views follow nested screens. Push
 * logs the new top screen, and Pop removes the top and logs the one below it again. Both action
 * classes call these static methods on state entry and finish immediately.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
  [Tooltip("")]
  [ActionCategory("GoogleAnalytics")]
  public class GoogleAnalyticsPopScreenAction : FsmStateAction
  {
    public override void Reset()
    {
    }

    public override void OnEnter()
    {
      GoogleAnalyticsPushScreenAction.Pop();
      
      Finish();
    }

    public override void OnUpdate()
    {
    }
  }

  [ActionCategory("GoogleAnalytics")]
  [Tooltip("")]
  public class GoogleAnalyticsPushScreenAction : FsmStateAction
  {
    [RequiredField]
    public FsmString screen;

    /// <summary>
    /// Static, so every action instance shares one stack that persists across states.
    /// </summary>
    static Stack<FsmString> stackScreen = new Stack<FsmString>();

    public override void Reset()
    {
      if (stackScreen == null)
      {
        stackScreen = new Stack<FsmString>();
      }
      screen = new FsmString();
    }

    public override void OnEnter()
    {
      Push(screen.Value);
      
      Finish();
    }

    public override void OnUpdate()
    {

    }

    /// <summary>
    /// The string is converted to an FsmString for the stack. When getInstance returns null,
    /// nothing is pushed or logged.
    /// </summary>
    public static void Push(string screen)
    {
      GoogleAnalyticsV3 analytics = GoogleAnalyticsV3.getInstance();
      if (analytics != null)
      {
        stackScreen.Push(screen);

        analytics.LogScreen(stackScreen.Peek().Value);
      }
    }

    public static void Pop()
    {
      GoogleAnalyticsV3 analytics = GoogleAnalyticsV3.getInstance();
      if (analytics != null)
      {
        if (stackScreen.Count > 0)
        {
          stackScreen.Pop();
        }
        // Once the last entry is popped the stack is empty, so nothing is logged. A Pop on an
        // empty stack does nothing.
        if (stackScreen.Count > 0)
        {
          analytics.LogScreen(stackScreen.Peek().Value);
        }
      }
    }
  }
}
