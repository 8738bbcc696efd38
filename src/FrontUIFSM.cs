/*
 * Holds the title screen's front UI and the push-notification setting. Private methods swap the
 * title attachment between two images, reset the scroll view, and read or flip the notification
 * state through the FelloPush component. ChangePushSetting does not touch the settings animation,
 * so UpdatePushSlot must run after it for the on/off display to match.
 */
using UnityEngine;

public class FrontUIFSM : MonoBehaviour {
	// 表・Spineコンポーネント
	public SkeletonAnimation skeleton;
	
	// 設定・アニメ用Spineコンポーネント
	public SkeletonAnimation settingSkeleton;
	
	// PlayMakerコンポーネント
	public PlayMakerFSM fsm;
	
	public UIScrollView scrollView;

	public UILabel apacheLisenceLink;

	private FelloPush felloPush;
	
	#region Unity Method
	
	void Awake()
	{
		DebugUtils.Assert (skeleton != null);
		DebugUtils.Assert (settingSkeleton != null);
		DebugUtils.Assert (fsm != null);
		DebugUtils.Assert (scrollView != null);
		DebugUtils.Assert (apacheLisenceLink != null);
	}
	
	void Start()
	{
		// GameObject.Find returns null when no active object named FelloPush exists, and
		// GetComponent on that null reference throws here.
		GameObject felloPushObj = GameObject.Find("FelloPush");
		felloPush = felloPushObj.GetComponent<FelloPush>();
		DebugUtils.Assert(felloPush != null);
	}
	
	#endregion
	
	// ドリタン表示
	private void SetTitleSlot()
	{
		skeleton.skeleton.SetAttachment("title", "title_drian");
	}
	
	// 設定表示
	private void SetTitleSlotSetting()
	{
		skeleton.skeleton.SetAttachment("title", "title_settei");
	}
	
	// スクロールビューの初期化
	private void ResetScrollPosition()
	{
		scrollView.ResetPosition();
	}

	public void OnClickApacheLisenceLink()
	{
		string url = apacheLisenceLink.text;
		Application.OpenURL(url);
	}
	
	// プッシュスロットの更新
	private void UpdatePushSlot()
	{
		bool now = IsNotificationEnabled();
		if (now)
		{
			settingSkeleton.state.SetAnimation(0, "settei_on", false);
		}
		else
		{
			settingSkeleton.state.SetAnimation(0, "settei_off", false);
		}
	}
	
	// プッシュの切り替え
	private void ChangePushSetting()
	{
		bool old = IsNotificationEnabled();
		SetNotificationsEnabled(!old);

		// The label records the state before the switch, so turning notifications off logs
		// Button-PUSH-ON.
		GoogleAnalyticsManager.LogEvent("Setting", "Touch", "Button-PUSH-" + (old ? "ON" : "OFF"));

		if (Debug.isDebugBuild)
		{
			Debug.Log("ChangePushSetting old: " + old + ", new: " + IsNotificationEnabled());
		}
	}

	private bool IsNotificationEnabled()
	{
		return felloPush.IsNotificationsEnabled();
	}
	
	private void SetNotificationsEnabled(bool enabled)
	{
		felloPush.SetNotificationsEnabled(enabled);
	}
}
