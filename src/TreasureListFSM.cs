/*
 * Runs a paged treasure list drawn with two Spine skeletons and reports back to a PlayMaker FSM
 * through events. Two list containers, listPosition0 and listPosition1, take turns as the visible
 * page and the offscreen page: activeVPage picks the one on screen, while activePage counts the
 * page from 0 to PAGE_MAX-1, the last page being an ad page. Show resets both to 0 and fills the
 * slots. TouchWait starts a per-frame coroutine that follows one press until the FSM leaves the
 * state it was in, dragging the visible container, turning pages on arrows or long swipes, and
 * sending item or back events. Hidden restores the camera far plane, the FPS setting and the ads
 * that Show and page turns changed.
 */
using UnityEngine;
using System.Collections;

public class TreasureListFSM : MonoBehaviour {

	public SkeletonAnimation skeleton;
	public SkeletonAnimation skeletonLayer;
	public PlayMakerFSM fsm;
	public GameObject backCollider;
	public GameObject backButton;
	public GameObject[] arrows_0;
	public GameObject[] arrows_1;
	public GameObject[] buttons_0;
	public GameObject[] buttons_1;
	public SkeletonUtilityBone listPosition0;
	public SkeletonUtilityBone listPosition1;
	/// <summary>
	/// Defaults to PAGE_MAX entries; UpdatePageControl indexes it by activePage, so an inspector
	/// array must keep at least that many.
	/// </summary>
	public GameObject[] pageControls = new GameObject[PAGE_MAX];
	public GameObject pageControlOn;

	/// <summary>
	/// FSM state name captured by TouchWait; the touch coroutine keeps looping only while the FSM
	/// stays in this state.
	/// </summary>
	string touchWaitState;
	/// <summary>
	/// True from a press until its release; TouchBeganPosition sets it and TouchEndedPosition
	/// clears it, and it selects which half of the coroutine loop runs.
	/// </summary>
	bool touchBegan;
	/// <summary>
	/// Records whether the press came from the mouse, so move and release are read from the same
	/// input source as the press.
	/// </summary>
	bool isMouse;
	Vector3 touchBeganPosition;
	Vector3 touchPrevPosition;
	/// <summary>
	/// Sums the world-space length of the drag path, not the net displacement, so moving back and
	/// forth still adds up.
	/// </summary>
	float touchMoveDistance;
	/// <summary>
	/// Object hit at press time; it stays null when nothing was hit, and the drag clears it, which
	/// turns the release into a swipe check.
	/// </summary>
	GameObject touchObject;
	/// <summary>
	/// Page index that wraps over 0 to PAGE_MAX-1; activeVPage is the container index, 0 or 1, and
	/// flips on every turn.
	/// </summary>
	int activePage;
	int activeVPage;
	/// <summary>
	/// Cached in Show from SaveData; it picks both the background animation and the title
	/// attachment.
	/// </summary>
	bool isComplete;

	/// <summary>
	/// Local x at which the offscreen container waits, +PAGEOUT_X on the right and -PAGEOUT_X on
	/// the left.
	/// </summary>
	static readonly float PAGEOUT_X = 14f;
	static readonly int PAGE_NUM = 6;	// N Item each 1 page.
	static readonly int PAGE_MAX = 4;	// = (int)((ItemMax / PAGE_NUM) + 0.5f) + 1(Ad Page)
	/// <summary>
	/// With PAGE_NUM 6 and PAGE_MAX 4, pages 0 to 2 show items 0 to 17, and page 3 is the ad page
	/// with empty slots.
	/// </summary>
	static readonly int AD_PAGE = 3;	// (PAGE_MAX-1)
	
	/// <summary>
	/// Both distances are compared with world-space values obtained through ScreenToWorldPoint; the
	/// cancel uses the summed path length, and the swipe uses only the net x from press to release.
	/// </summary>
	static readonly float TOUCH_OBJ_CANCEL_DISTANCE = 1f;
	static readonly float SWIPE_PAGECHANGE_DISTANCE = 2f; // 1f * 2 = 2f なので、他のタッチオブジェクトのサイズと同じにしておく。
	
	/// <summary>
	/// Slot names take the container index and a 1-based slot number, so the two containers own
	/// separate slot sets.
	/// </summary>
	static readonly string SLOT_THUMB_BASE = "thumb_base_{0:0}{1:0}";
	static readonly string SLOT_THUMB_FOOTER = "thumb_footer_{0:0}{1:0}";
	static readonly string SLOT_THUMB_NAME = "thumb_item_name_{0:0}{1:0}";
	static readonly string SLOT_THUMB_HATENA = "thumb_hatena_{0:0}{1:0}";
	static readonly string SLOT_THUMB_IMAGE = "thumb_item_image_{0:0}{1:0}";
	static readonly string SLOT_THUMB_NEW = "thumb_new_{0:0}{1:0}";

	static readonly string ATTACHMENT_THUMB_BASE = "treasure_icon_base";
	static readonly string ATTACHMENT_THUMB_BASE_NO = "treasure_icon_no";			// 未取得
	static readonly string ATTACHMENT_THUMB_FOOTER = "treasure_icon_footer";
	static readonly string ATTACHMENT_THUMB_FOOTER2 = "treasure_icon_footer2";
	/// <summary>
	/// The 00 format pads to two digits; item index 4 gives treasure_icon_text_05 and item_05,
	/// because callers pass number + 1.
	/// </summary>
	static readonly string ATTACHMENT_THUMB_TEXT = "treasure_icon_text_{0:00}";		// サムネ名
	static readonly string ATTACHMENT_THUMB_HATENA = "treasure_icon_hatena";		// 未取得
	static readonly string ATTACHMENT_THUMB_IMAGE = "item_{0:00}";					// 取得済
	static readonly string ATTACHMENT_THUMB_IMAGE_NO = "item_{0:00}_none";			// 取得前
	static readonly string ATTACHMENT_THUMB_NEW = "treasure_icon_new";


	/// <summary>
	/// Checks the inspector wiring: each arrow pair holds left at index 0 and right at index 1, and
	/// each button set has one object per slot.
	/// </summary>
	void Awake()
	{
		DebugUtils.Assert(skeleton != null);
		DebugUtils.Assert(skeletonLayer != null);
		DebugUtils.Assert(fsm != null);
		DebugUtils.Assert(backCollider != null);
		DebugUtils.Assert(backButton != null);
		DebugUtils.Assert(arrows_0 != null && arrows_0.Length == 2);
		DebugUtils.Assert(arrows_1 != null && arrows_1.Length == 2);
		DebugUtils.Assert(buttons_0 != null && buttons_0.Length == PAGE_NUM);
		DebugUtils.Assert(buttons_1 != null && buttons_1.Length == PAGE_NUM);
		DebugUtils.Assert(listPosition0 != null);
		DebugUtils.Assert(listPosition1 != null);
		DebugUtils.Assert(pageControls != null);
		DebugUtils.Assert(pageControlOn != null);
	}

	/// <summary>
	/// Hides every interactive object and hands the back button to the FSM variable of the same
	/// name.
	/// </summary>
	void Init()
	{
		DisableButtons();

		//fsmのbackButton変数にbackButtonを格納
		fsm.FsmVariables.GetFsmGameObject("backButton").Value = backButton;
	}

	void Show()
	{
		//ボーンアニメーションセット
		skeleton.state.SetAnimation(0, "item_list_show", false);
		
		//宝かんせい
		isComplete = Util.SingletonMonoBehaviour<SaveData>.Instance.IsCompleteTreasure();
		//backgroundアニメーションをitemlistのどのページをデフォ表示にするか
		string name = "otakara_show";
		if (isComplete) {
			name = "otakara_comp_show";
		}
		
		// The background animation depends on whether the collection is complete.
		skeletonLayer.state.SetAnimation(0, name, false);

		// Puts container 0 at x 0 on screen and parks container 1 at PAGEOUT_X, matching the
		// activeVPage of 0 set below.
		InitContentsPosition();
		EnableButtons();

		//ページの位置
		activePage = 0;
		activeVPage = 0;

		// The title and page dot reflect page 0, since activePage was just reset.
		UpdateTitleSlot();
		// Each of the two slot fills that follow waits one frame; the second loads page 1 into
		// container 1 ahead of a forward turn.
		UpdatePageControl();
		
		//表示するミニイラスト
		StartCoroutine(DelayedSetTreasureSlot(activePage, activeVPage));
		
		//次のページも表示
		StartCoroutine(DelayedSetTreasureSlot(activePage + 1, activeVPage + 1));

		// Saves the current FPS setting for Hidden to restore, then forces Normal while the list
		// is open.
		fps = Util.SingletonMonoBehaviour<GlobalSetting>.Instance.GetFPS();
		Util.SingletonMonoBehaviour<GlobalSetting>.Instance.SetFPS(GlobalSetting.FPS.Normal);
		// The far plane changes 0.1 s later; Hidden cancels this if it runs first.
		Invoke("SetCameraFar", 0.1f);

		// Sent right away, before the delayed slot fills and the far plane change have run.
		fsm.SendEvent("SHOW FINISH");
	}
	
	Camera camera;
	/// <summary>
	/// Original far plane of the camera, restored by Hidden.
	/// </summary>
	float cameraFar;
	
	/// <summary>
	/// Sets the far plane to the camera-to-list distance plus 0.001, so with the list 10 units away
	/// the far plane becomes 10.001 and anything deeper is clipped.
	/// </summary>
	void SetCameraFar()
	{
		camera = Camera.main;
		cameraFar = camera.farClipPlane;
		camera.farClipPlane = Vector3.Distance(camera.transform.position, transform.position) + 0.001f;
	}
	
	/// <summary>
	/// FPS setting captured in Show and put back in Hidden.
	/// </summary>
	GlobalSetting.FPS fps;

	/// <summary>
	/// yield return 0 resumes on the next frame, so the slots are set one frame after the call.
	/// </summary>
	IEnumerator DelayedSetTreasureSlot(int page, int vpage) {
		yield return 0;
		SetTreasureSlot(page, vpage);
	}

	void Hidden()
	{
		DisableButtons();
		
		// Stops a pending SetCameraFar so it cannot change the far plane after the restore below.
		CancelInvoke("SetCameraFar");
		// Null when hidden before SetCameraFar first ran; the far plane is then unchanged.
		if (camera != null) { camera.farClipPlane = cameraFar; }
		
		Util.SingletonMonoBehaviour<GlobalSetting>.Instance.SetFPS(fps);

		//ボーンアニメーション
		skeleton.state.SetAnimation(0, "item_list_hidden", false);
		skeletonLayer.state.SetAnimation(0, "header_and_footer_hidden", false);

		// Cancels a pending title and ad update from a recent page turn, so it cannot show the
		// rectangle again after closing, and then sets the ads for the non-list state whatever the
		// page.
		CancelInvoke("UpdateHeaderFooterAd");
		Util.SingletonMonoBehaviour<AdManager>.Instance.HideRectangle();

		Util.SingletonMonoBehaviour<AdManager>.Instance.ShowBanner();

		fsm.SendEvent("HIDDEN FINISH");
	}

	/// <summary>
	/// Only x changes; each container keeps its y and z from the scene.
	/// </summary>
	void InitContentsPosition()
	{
		//1ページ目
		
		//ポジション0をUIの位置に変更
		Vector3 position = listPosition0.transform.localPosition;
		listPosition0.transform.localPosition = new Vector3(0f, position.y, position.z);
		
		//2ページ目
		position = listPosition1.transform.localPosition;
		
		listPosition1.transform.localPosition = new Vector3(PAGEOUT_X, position.y, position.z);
	}


	/// <summary>
	/// Clears the touch state and starts the coroutine; the coroutine ends on its own once the FSM
	/// changes state.
	/// </summary>
	void TouchWait()
	{
		touchWaitState = fsm.ActiveStateName;
		
		//タッチ始めた
		touchBegan = false;
		//マウス判定
		isMouse = false;
		//タッチした位置
		touchBeganPosition = Vector3.zero;
		//タッチ終了位置
		touchPrevPosition = Vector3.zero;
		//移動距離
		touchMoveDistance = 0f;
		//タッチオブジェクト
		touchObject = null;
		
		StartCoroutine(TouchCheckTask());
	}
	
	/// <summary>
	/// Coroutine running once per frame: without a press it looks for one, and during a press it
	/// drags and then resolves the release.
	/// </summary>
	IEnumerator TouchCheckTask()
	{
		//メインカメラ
		Camera camera = Camera.main;
		//前
		Vector3 front = camera.transform.TransformDirection(Vector3.forward);
		
		// Rechecked every frame, so a state change ends the loop on its next pass.
		while (touchWaitState == fsm.ActiveStateName) {

			//********** タッチ始め
			if (!touchBegan) {

				// A non-null result also sets touchBegan, so from the next frame the release
				// branch runs.
				Vector3? touch_began_point = TouchBeganPosition();
				
				//タッチ
				if (touch_began_point.HasValue) {
					
					touchBeganPosition = touch_began_point.Value;
					touchPrevPosition = touchBeganPosition;
					touchMoveDistance = 0f;
					
					//ポジションから光線
					Ray ray = camera.ScreenPointToRay(touch_began_point.Value);
					
					RaycastHit hit;

					//スワイプ対象の位置から判定
					bool isHit = Physics.Raycast(ray.origin, front, out hit, 100f);

					if (isHit) {
						
						//タッチ始めた対象
						GameObject hitObj = hit.collider.gameObject;
						
						Debug.Log("Touch Began Object: " + hitObj);

						//パスアニメーションをコールするためのターゲット
						touchObject = hitObj;
						
						//backボタンを押したとき
						if (hitObj == backButton) {
							OnTouchBack();
						}
					}
					
				}
			
			//********** タッチ終了
			} else {
				
				// Move is read before release because TouchEndedPosition clears touchBegan, which
				// would make TouchMovePosition return null; this way the release frame's last
				// movement is still applied.
				Vector3? touch_move_position = TouchMovePosition();
				Vector3? touch_ended_position = TouchEndedPosition();
				
				if (touch_move_position.HasValue) {
					
					//Worldに変換
					Vector3 world_prev_position = camera.ScreenToWorldPoint(touchPrevPosition);
					//Worldに変換
					Vector3 world_move_position = camera.ScreenToWorldPoint(touch_move_position.Value);
					
					//移動値を計算
					touchMoveDistance += Vector3.Distance(world_prev_position, world_move_position);
					// After more than 1 world unit of movement the press is no longer a tap.
					if (touchMoveDistance > TOUCH_OBJ_CANCEL_DISTANCE) {
						touchObject = null;
					}
					
					// Only the x delta is applied, so the visible container follows the finger
					// sideways.
					Transform active = GetActivePage();
					
					float move_x = (world_move_position - world_prev_position).x;
					
					//ページの移動(3Dimensionの移動)
					active.localPosition = new Vector3(active.localPosition.x + move_x, active.localPosition.y, active.localPosition.z);
					
					// The next frame's delta is measured from here.
					touchPrevPosition = touch_move_position.Value;
				}
				
				if (touch_ended_position.HasValue) {
					
					Transform active = GetActivePage();
					
					//影に触った時の判定
					
					//InTouchWaitにポジションから光線
					Ray ray = camera.ScreenPointToRay(touch_ended_position.Value);
					
					// A tap path: the press object is still set because the drag stayed within the
					// cancel distance.
					if (touchObject != null) {
						
						bool is_pagechange = false;

						//Physicsのレイキャストはヒットすればtrueを返してくれる
						RaycastHit hit;
						
						bool isHit = Physics.Raycast(ray.origin, front, out hit, 100f);
						
						if (isHit) {
							
							//タッチ終わった場所のオブジェクト
							GameObject hitObj = hit.collider.gameObject;
							
							Debug.Log("Touch Ended Object: " + hitObj);
							
							//始最と終終のオブジェクトが一緒か確認
							if (touchObject == hitObj) {
								
								//backボタンを押したとき
								if (hitObj == backButton) {
									
								//ページの切り替え左スワイプ/右スワイプ
								} else if (hitObj == arrows_0[0] || hitObj == arrows_1[0]) {

									//OnTouchArrowを-1にして呼ぶ
									OnTouchArrow(-1);
									is_pagechange = true;

								} else if (hitObj == arrows_0[1] || hitObj == arrows_1[1]) {

									//OnTouchArrowを1にして呼ぶ
									OnTouchArrow(1);
									is_pagechange = true;

								} else if (activePage != AD_PAGE) {

									// activePage parity matches activeVPage because every turn
									// flips both and PAGE_MAX is even, so these are the buttons of
									// the visible container.
									GameObject[] buttons = activePage % 2 == 0 ? buttons_0 : buttons_1;

									for (int i = 0; i < buttons.Length; i++) {
										if (hitObj == buttons[i]) {
											// For example, page 2 and button 3 give item 2 * 6 + 3
											// = 15.
											OnTouchItem(activePage * PAGE_NUM + i);
											break;
										}
									}
								}
							}
						}
						
						//移動したかしてないか
						if (!is_pagechange) {
							//子スクロールコンポーネント
							iTween.MoveTo(active.gameObject, iTween.Hash(
								"islocal", true,
								"x", 0f,
								"delay", 0.01f,
								"time", 0.5f
							));
						}

					} else {

						Vector3 world_began_position = camera.ScreenToWorldPoint(touchBeganPosition);
						Vector3 world_ended_position = camera.ScreenToWorldPoint(touch_ended_position.Value);
						
						// A net move of -2.5 is a left swipe and calls OnTouchArrow(1); a move
						// between -2 and 2 only snaps back.
						float move_x = (world_ended_position - world_began_position).x;

						//左スワイプ
						if (move_x < -SWIPE_PAGECHANGE_DISTANCE) {

							//OnTouchArrowを1にして呼ぶ
							OnTouchArrow(1);

						//右スワイプ
						} else if (move_x > SWIPE_PAGECHANGE_DISTANCE) {

							//OnTouchArrowを-1にして呼ぶ
							OnTouchArrow(-1);

						} else {

							//子スクロールコンポーネント
							iTween.MoveTo(active.gameObject, iTween.Hash(
								"islocal", true,
								"x", 0f,
								"delay", 0.01f,
								"time", 0.5f
							));
						}
						
					}
				}
			}
			// Yields so each pass of the loop handles one frame of input.
			yield return 0;
		}
	}
	
	/// <summary>
	/// Mouse button 0 wins over touch, and a touch counts only when exactly one finger is down in
	/// its Began phase; otherwise this returns null.
	/// </summary>
	Vector3? TouchBeganPosition() {
		
		Vector3? result = null;
		
		//********** タッチ始め
		
		if (Input.GetMouseButtonDown(0)) {
			result = Input.mousePosition;
			touchBegan = true;
			isMouse = true;
		} else if (Input.touchCount == 1) {
			Touch touch = Input.touches[0];
			if (touch.phase == TouchPhase.Began) {
				result = touch.position;
				touchBegan = true;
				isMouse = false;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Reads the release from the same source as the press; for touch it needs exactly one finger
	/// that has Ended or was Canceled, so with two fingers down no release is seen.
	/// </summary>
	Vector3? TouchEndedPosition() {
		
		Vector3? result = null;

		//********** タッチ終了

		if (touchBegan) {
			if (isMouse) {
				if (Input.GetMouseButtonUp(0)) {
					result = Input.mousePosition;
					touchBegan = false;
				}
			} else {
				if (Input.touchCount == 1) {
					Touch touch = Input.touches[0];
					if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
						result = touch.position;
						touchBegan = false;
					}
				}
			}
		}
		
		return result;
	}

	/// <summary>
	/// Returns the current position on every frame of a press even when it has not moved, which
	/// gives a zero delta; for touch it uses the first finger while any finger is down.
	/// </summary>
	Vector3? TouchMovePosition()
	{
		Vector3? result = null;
		
		if (touchBegan) {
			
			if (isMouse) {
				
				result = Input.mousePosition;
				
			} else if (Input.touchCount > 0) {
				
				Touch touch = Input.touches[0];
				result = touch.position;
			}
		}
		
		return result;
	}
	
	//戻るボタンを押したとき
	void OnTouchBack()
	{
		Debug.Log("OnTouchBack");

		fsm.SendEvent("TOUCH BACK");
	}

	/// <summary>
	/// Turns one page in direction dir; 0 does nothing.
	/// </summary>
	void OnTouchArrow(int dir)
	{
		Debug.Log("OnTouchArrow dir: " + dir);

		if (dir == 0) {
			return;
		}

		Transform active = GetActivePage();
		Transform passive = GetPassivePage();
		
		//更新前のページ番号を退避しておく
		int haveActivePage = activePage;
		int haveActiveVPage = activeVPage;
		
		//ページ番号を更新
		activePage += dir;
		// Wraps both ways: from page 3, +1 gives 4 % 4 = 0, and from page 0, -1 gives -1, which
		// becomes 3.
		if (activePage < 0) {
			activePage = (PAGE_MAX - 1);
		} else {
			activePage %= PAGE_MAX;
		}
		
		//ページを反対にする
		activeVPage += 1;
		// The container flips whatever the direction.
		activeVPage %= 2;
		
		//更新後のページ番号をローカル変数に格納
		int newPage = activePage;
		int newVPage = activeVPage;
		
		// Refills the page being left in its own container, then the new page in the other; the
		// per-container slot names keep the two calls apart.
		SetTreasureSlot(haveActivePage, haveActiveVPage);
		//ページめくった後に使うページのItem再配置
		SetTreasureSlot(newPage, newVPage);
		
		//ページめくりのアニメーションを定義（Vector3）
		Vector3 begin, middle, end1, end2;
		// Forward turns bring the incoming container from the right and push the current one to
		// the left; backward turns mirror this.
		if (dir > 0) {
			begin = new Vector3(PAGEOUT_X, passive.localPosition.y, passive.localPosition.z);
			middle = new Vector3(0f, passive.localPosition.y, passive.localPosition.z);
			//見えるとこにあるアイテムのarmatureのTransform
			end1 = active.localPosition;
			//見えないところのアイテムのarmatureのTransform
			end2 = new Vector3(-PAGEOUT_X, active.localPosition.y, active.localPosition.z);
		} else {
			begin = new Vector3(-PAGEOUT_X, passive.localPosition.y, passive.localPosition.z);
			middle = new Vector3(0f, passive.localPosition.y, passive.localPosition.z);
			end1 = active.localPosition;
			end2 = new Vector3(PAGEOUT_X, active.localPosition.y, active.localPosition.z);
		}
		
		// end1 is the current position, so a partial drag offset is kept as the start of the
		// slide.
		active.localPosition = end1;
		passive.localPosition = begin;

		//アクションの停止
		iTween.Stop(active.gameObject);
		iTween.Stop(passive.gameObject);

		//子スクロールコンポーネント
		iTween.MoveTo(active.gameObject, iTween.Hash(
			"islocal", true,
			"x", end2.x,
			"delay", 0.01f,
			"time", 0.75f
		));
		// Both containers slide for 0.75 s to their end x.
		iTween.MoveTo(passive.gameObject, iTween.Hash(
			"islocal", true,
			"x", middle.x,
			"delay", 0.01f,
			"time", 0.75f
		));

		//ページコントロールを更新
		UpdatePageControl();
		
		//アドとタイトル更新
		CancelInvoke("UpdateHeaderFooterAd");
		// Restarted on every turn, so after quick turns only the last page's title and ads are
		// applied, 0.3 s later.
		Invoke("UpdateHeaderFooterAd", 0.3f);
		Util.SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("PAGE_CHANGE");

		// The page is logged 1-based.
		GoogleAnalyticsManager.LogEvent("Item Box", "Page Change", "Page" + (activePage + 1), 0L);
	}

	/// <summary>
	/// The ad page shows the centered rectangle and hides the banner; other pages do the reverse.
	/// </summary>
	void UpdateHeaderFooterAd()
	{
		UpdateTitleSlot();

		//ページがアド面
		if (activePage == AD_PAGE) {
			Util.SingletonMonoBehaviour<AdManager>.Instance.ShowRectangleCenter();
			Util.SingletonMonoBehaviour<AdManager>.Instance.HideBanner();
		//他のページの場合
		} else {
			Util.SingletonMonoBehaviour<AdManager>.Instance.HideRectangle();
			Util.SingletonMonoBehaviour<AdManager>.Instance.ShowBanner();
		}
	}

	Transform GetActivePage()
	{
		if (activeVPage == 0) {
			return listPosition0.transform;
		} else {
			return listPosition1.transform;
		}
	}
	
	Transform GetPassivePage()
	{
		if (activeVPage == 0) {
			return listPosition1.transform;
		} else {
			return listPosition0.transform;
		}
	}
	

	/// <summary>
	/// The number both indexes the analytics ID table and is cast to DropItem; a held treasure
	/// stores the number in the FSM int tapTreasure before its event.
	/// </summary>
	void OnTouchItem(int number)
	{
		Debug.Log("OnTouchItem item: " + number);
		GoogleAnalyticsManager.LogEvent("Item Box", "Touch", "Item-" + TreasureFSM.ItemAnalyticsID[number], 0L);

		if (Util.SingletonMonoBehaviour<SaveData>.Instance.HoldTreasure((DropItem)number)) {
			fsm.FsmVariables.GetFsmInt("tapTreasure").Value = number;
			fsm.SendEvent("TOUCH TREASURE");
		} else {
			fsm.SendEvent("TOUCH TREASURE NO");
		}
	}
	
	/// <summary>
	/// Redraws the visible page's slots from the current SaveData.
	/// </summary>
	void ShowedTreasure()
	{
		SetTreasureSlot(activePage, activeVPage);
	}
	
	void EnableButtons()
	{		
		backCollider.SetActive(true);
		backButton.SetActive(true);
		
		for (int i = 0; i < arrows_0.Length; i++) {
			arrows_0[i].SetActive(true);
		}
		for (int i = 0; i < arrows_1.Length; i++) {
			arrows_1[i].SetActive(true);
		}
		
		for (int i = 0; i < buttons_0.Length; i++) {
			buttons_0[i].SetActive(true);
		}
		for (int i = 0; i < buttons_1.Length; i++) {
			buttons_1[i].SetActive(true);
		}
	}
	
	void DisableButtons()
	{		
		backCollider.SetActive(false);
		backButton.SetActive(false);
		
		for (int i = 0; i < arrows_0.Length; i++) {
			arrows_0[i].SetActive(false);
		}
		for (int i = 0; i < arrows_1.Length; i++) {
			arrows_1[i].SetActive(false);
		}
		
		for (int i = 0; i < buttons_0.Length; i++) {
			buttons_0[i].SetActive(false);
		}
		for (int i = 0; i < buttons_1.Length; i++) {
			buttons_1[i].SetActive(false);
		}
	}

	/// <summary>
	/// Picks one of four title attachments from two flags: ad page or not, complete or not.
	/// </summary>
	void UpdateTitleSlot()
	{
		//アドページにいるか
		string attachment = null;
		if (activePage == AD_PAGE) {
			//コンプリートしているか
			if (isComplete) {
				attachment = "title_comp_PR";
			} else {
				attachment = "title_PR";
			}
		} else if (isComplete) {
			attachment = "title_comp";
		} else {
			attachment = "title_otakara";
		}

		skeletonLayer.skeleton.SetAttachment("title", attachment);
	}

	/// <summary>
	/// Moves the single highlight object onto the dot for activePage.
	/// </summary>
	void UpdatePageControl()
	{
		DebugUtils.Assert(0 <= activePage && activePage < pageControls.Length);
		//ページコントロールに画像をセット
		pageControlOn.transform.position = pageControls[activePage].transform.position;
	}

	/// <summary>
	/// page and vpage are wrapped with %, so a page of 4 would draw page 0.
	/// </summary>
	void SetTreasureSlot(int page, int vpage)
	{
		//ページ番号
		page %= PAGE_MAX;
		//ページ番号とアド面かどうか
		bool isAd = (page == AD_PAGE);
		//ページが反対かどうか
		vpage %= 2;
		
		//*******************
		
		//ページナンバー * ページ数 + N番目 = アイテム番号
		
		for (int i = 0; i < PAGE_NUM; i++) {
			//ページ番号と1ページ番号で表示させるミニアイコンの番号を足して
			int number = page * PAGE_NUM + i;
			
			//1 ページ番号、2 配置番号
			string thumb_base = string.Format(SLOT_THUMB_BASE, vpage, i + 1);		// ex. thumb_base_12
			string thumb_footer = string.Format(SLOT_THUMB_FOOTER, vpage, i + 1);	// ex. thumb_footer_12
			string thumb_name = string.Format(SLOT_THUMB_NAME, vpage, i + 1);		// ex. thumb_item_name_12
			string thumb_hatena = string.Format(SLOT_THUMB_HATENA, vpage, i + 1);	// ex. thumb_hatena_12
			string thumb_image = string.Format(SLOT_THUMB_IMAGE, vpage, i + 1);		// ex. thumb_item_image_12
			string thumb_new = string.Format(SLOT_THUMB_NEW, vpage, i + 1);			// ex. thumb_new_12
			
			//　宣言しているもの
			//　・ thumb_base_XX = スロットの背景
			//　・ thumb_footer_XX = スロットの前面
			//　・ thumb_item_image_XX = 取ると表示される宝
			//　・ thumb_item_name_XX = 取ると表示される宝の名前
			//　・ thumb_hatena_XX = ？？で取れない宝
			//　・ thumb_new_XX = 新しく取った宝

			//******************* set attachment only
			
			string put_base;
			string put_footer;
			string put_texts;
			string put_hatena;
			string put_image;
			string put_new;

			//AD画面の場合
			if (isAd) {

				// On the ad page every attachment is null, which empties all six slots.
				put_base = null;
				put_footer = null;
				put_texts = null;
				put_hatena = null;
				put_image = null;
				put_new = null;
			
			//AD画面でない場合
			}else 
			{
				//宝取得状態と取り出す
				bool get = Util.SingletonMonoBehaviour<SaveData>.Instance.HoldTreasure((DropItem)number);
				// Whether the treasure is held and whether it is already known decide each slot's
				// look.
				bool knew = Util.SingletonMonoBehaviour<SaveData>.Instance.KnowTreasure((DropItem)number);
				
				//宝を入手しているかどうかで表示するミニアイコンを決定
				if (get) {
					put_base = ATTACHMENT_THUMB_BASE;
					put_footer = ATTACHMENT_THUMB_FOOTER2;
					// テキストを表示スロットに当てはめている
					put_texts = string.Format(ATTACHMENT_THUMB_TEXT, number + 1);
					put_hatena = null;
					put_image = string.Format(ATTACHMENT_THUMB_IMAGE, number + 1);
					//new表示の判定
					if (knew) {
						put_new = null;
					} else {
						//N表示する
						put_new = ATTACHMENT_THUMB_NEW;
					}
				} else {
					//宝を取得していない
					put_base = ATTACHMENT_THUMB_BASE_NO;
					// Items not held share treasure_icon_text_00 and show a question mark over the
					// item_NN_none image.
					put_footer = ATTACHMENT_THUMB_FOOTER;
					//テキスト
					put_texts = string.Format(ATTACHMENT_THUMB_TEXT, 0);
					//はてなマークを表示
					put_hatena = ATTACHMENT_THUMB_HATENA;
					put_image = string.Format(ATTACHMENT_THUMB_IMAGE_NO, number + 1);
					put_new = null;
				}
			}
			
			//******************* set attachment
			// 上に定義したものをスロットに適用する
			skeleton.skeleton.SetAttachment(thumb_base, put_base);
			skeleton.skeleton.SetAttachment(thumb_footer, put_footer);
			skeleton.skeleton.SetAttachment(thumb_name, put_texts);
			skeleton.skeleton.SetAttachment(thumb_hatena, put_hatena);
			skeleton.skeleton.SetAttachment(thumb_image, put_image);
			skeleton.skeleton.SetAttachment(thumb_new, put_new);
		}
	}

}
