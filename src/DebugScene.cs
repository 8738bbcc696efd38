/*
 * Debug menu scene drawn entirely with immediate-mode GUI. Start lowers the frame rate and hides
 * every ad placement. Each frame, OnGUI redraws a row of scene-jump buttons, a row of save-data
 * actions, a column of counters and flag toggles, and three columns of treasure toggles. Every
 * button and toggle reads or writes the shared SaveData singleton directly, so changes made here
 * are what the other scenes read. The Mission Success button reuses the same mission-rule drop
 * lottery that GameScene uses, and isHoldTreasure backs the treasure toggles.
 */
using UnityEngine;
using Util;

public class DebugScene : MonoBehaviour {
	public Mission mission;

	// Use this for initialization
	void Start () {
		// Slow sets the target frame rate to 15, the lowest value in GlobalSetting.FPS.
		SingletonMonoBehaviour<GlobalSetting>.Instance.SetFPS(GlobalSetting.FPS.Slow);

		// 広告は隠す
		SingletonMonoBehaviour<AdManager>.Instance.HideIcon();
		SingletonMonoBehaviour<AdManager>.Instance.HideBanner();
		SingletonMonoBehaviour<AdManager>.Instance.HideRectangle();
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnGUI () {
		// The layout is authored for a 960x640 screen and scaled per axis; on a 1920x1280 screen
		// both factors are 2, so a 200x50 button draws at 400x100 pixels. The aspect ratio is not
		// kept when the screen is not 3:2.
		float scale_x = Screen.width / 960f;
		float scale_y = Screen.height / 640f;
		Matrix4x4 mScale = Matrix4x4.Scale(new Vector3(scale_x, scale_y, 1f));
		GUI.matrix = mScale;

		int x = 50;
		int y = 120;
		int width = 200;
		int height = 50;

		// シーン制御
		if (GUI.Button(new Rect(x, y, width, height), "Logo Scene"))
			Application.LoadLevel("LogoScene");
		if (GUI.Button(new Rect(x+width, y, width, height), "Title Scene"))
			Application.LoadLevel("TitleScene");
		if (GUI.Button(new Rect(x+width+width, y, width, height), "Game Scene"))
			Application.LoadLevel("GameScene");




		// Each row moves down 70 units, leaving 20 units of gap below the 50-unit-high buttons.
		y += 40 + 30;
		width = 200;
		height = 50;

		// デバッグ
		if (GUI.Button(new Rect(x, y, width, height), "SaveData Reset"))
		{
			SingletonMonoBehaviour<SaveData>.Instance.Reset();
		}

		x += width;
		if (GUI.Button(new Rect(x, y, width, height), "Mission Success"))
		{
			// The rule is chosen by how many treasures are held, the same lookup
			// GameScene.UpdateMission makes.
			int holdTreasureNum = SingletonMonoBehaviour<SaveData>.Instance.GetHoldTreasures().Count;

			// LotDropItem may return null for a draw, so the lottery is retried up to 1000 times
			// and stops at the first item, which is added once. If all 1000 draws return null,
			// nothing is added, but the play and success counters still rise.
			for (int i = 0; i < 1000; i++)
			{
				Rule rule = mission.GetRule(holdTreasureNum);
				DropItem? item = rule.LotDropItem(
					SingletonMonoBehaviour<SaveData>.Instance.GetHoldTreasures().ToArray(), 0);
				
				if (item != null)
				{
					SingletonMonoBehaviour<SaveData>.Instance.AddHoldTreasure(item.Value);
					break;
				}
			}
			SingletonMonoBehaviour<SaveData>.Instance.PlayCount++;
			SingletonMonoBehaviour<SaveData>.Instance.SuccessCount++;
		}

		x += width;
		if (GUI.Button(new Rect(x, y, width, height), "Mission Failure"))
		{
			SingletonMonoBehaviour<SaveData>.Instance.PlayCount++;
			SingletonMonoBehaviour<SaveData>.Instance.FailureCount++;
		}





		y += 40 + 30;
		x = 50;
		width = 150;
		height = 20;

		// パラメータ表示
		GUI.Label(new Rect(x, y+(height*0), width, height), 
		          "Boot Count: " + SingletonMonoBehaviour<SaveData>.Instance.BootCount);
		GUI.Label(new Rect(x, y+(height*1), width, height), 
		          "Play Count: " + SingletonMonoBehaviour<SaveData>.Instance.PlayCount);
		GUI.Label(new Rect(x, y+(height*2), width, height), 
		          "Success Count: " + SingletonMonoBehaviour<SaveData>.Instance.SuccessCount);
		GUI.Label(new Rect(x, y+(height*3), width, height), 
		          "Failure Count: " + SingletonMonoBehaviour<SaveData>.Instance.FailureCount);
		
		GUI.Label(new Rect(x, y+(height*5), width, height), 
		          "Treasure Count: " + SingletonMonoBehaviour<SaveData>.Instance.GetHoldTreasures().Count);

		GUI.Label(new Rect(x, y+(height*7), width, height), 
		          "Item Giri: " + SingletonMonoBehaviour<SaveData>.Instance.ItemGiri);
		GUI.Label(new Rect(x, y+(height*8), width, height), 
		          "Item 5sec: " + SingletonMonoBehaviour<SaveData>.Instance.Item5sec);

		bool temp = SingletonMonoBehaviour<SaveData>.Instance.Review;
		// GUI.Toggle returns the toggle's state after this frame's input, so a difference from the
		// stored value means the user clicked, and the stored flag is flipped once. The same
		// pattern is used for every toggle below.
		if (temp != GUI.Toggle(new Rect(x, y+(height*9), width, height), temp, "Done Review"))
		{
			SingletonMonoBehaviour<SaveData>.Instance.Review = !SingletonMonoBehaviour<SaveData>.Instance.Review;
		}

		temp = SingletonMonoBehaviour<SaveData>.Instance.Incentive;
		if (temp != GUI.Toggle(new Rect(x, y+(height*10), width, height), temp, "Done Incentive"))
		{
			SingletonMonoBehaviour<SaveData>.Instance.Incentive = !SingletonMonoBehaviour<SaveData>.Instance.Incentive;
		}

		temp = SingletonMonoBehaviour<SaveData>.Instance.NoticeOtherEnemy;
		if (temp != GUI.Toggle(new Rect(x, y+(height*11), width, height), temp, "Notice Other Enemy"))
		{
			SingletonMonoBehaviour<SaveData>.Instance.NoticeOtherEnemy = !SingletonMonoBehaviour<SaveData>.Instance.NoticeOtherEnemy;
		}

		x += 250;
		width = 100;
		height = 20;

		GUI.Label(new Rect(x, y, width, height), "JK Treasure");

		DropItem removeItems_1_start = DropItem.Item_01;
		DropItem removeItems_1_end = DropItem.Item_12;
		// The range is walked by integer offset, so Item_01 through Item_12 must be consecutive
		// enum values; that gives 12 toggles, each one row below the header label.
		for (int i = 0; i <= (int)(removeItems_1_end-removeItems_1_start); i++)
		{
			DropItem item = (DropItem)((int)removeItems_1_start + i);
			temp = isHoldTreasure(item);
			if (temp != GUI.Toggle(new Rect(x, y+height*(i+1), width, height), temp, item.ToString()))
			{
				// temp holds the state before the click, so an item not yet held is added and a
				// held one is removed.
				if(!temp)
				{
					SingletonMonoBehaviour<SaveData>.Instance.AddHoldTreasure(item);
				}
				else
				{
					SingletonMonoBehaviour<SaveData>.Instance.RemoveHoldTreasure(item);
				}
			}
		}

		x += width + 50;
		GUI.Label(new Rect(x, y, width, height), "Drunk Treasure");

		DropItem removeItems_2_start = DropItem.Item_13;
		DropItem removeItems_2_end = DropItem.Item_15;
		for (int i = 0; i <= (int)(removeItems_2_end-removeItems_2_start); i++)
		{
			DropItem item = (DropItem)((int)removeItems_2_start + i);
			temp = isHoldTreasure(item);
			if (temp != GUI.Toggle(new Rect(x, y+height*(i+1), width, height), temp, item.ToString()))
			{
				if(!temp)
				{
					SingletonMonoBehaviour<SaveData>.Instance.AddHoldTreasure(item);
				}
				else
				{
					SingletonMonoBehaviour<SaveData>.Instance.RemoveHoldTreasure(item);
				}
			}
		}

		x += width + 50;
		GUI.Label(new Rect(x, y, width, height), "Cat Treasure");

		DropItem removeItems_3_start = DropItem.Item_16;
		DropItem removeItems_3_end = DropItem.Item_18;
		for (int i = 0; i <= (int)(removeItems_3_end-removeItems_3_start); i++)
		{
			DropItem item = (DropItem)((int)removeItems_3_start + i);
			temp = isHoldTreasure(item);
			if (temp != GUI.Toggle(new Rect(x, y+height*(i+1), width, height), temp, item.ToString()))
			{
				if(!temp)
				{
					SingletonMonoBehaviour<SaveData>.Instance.AddHoldTreasure(item);
				}
				else
				{
					SingletonMonoBehaviour<SaveData>.Instance.RemoveHoldTreasure(item);
				}
			}
		}
	}

	private bool isHoldTreasure(DropItem item)
	{
		// A linear search of the held list, run once per toggle on every OnGUI call.
		return SingletonMonoBehaviour<SaveData>.Instance.GetHoldTreasures().Exists(i => i == item);
	}
}
