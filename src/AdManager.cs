/*
 * Singleton MonoBehaviour that owns the app's ad displays: five ADGUnitySDK slots (bottom banner,
 * rectangle, interstitial and two icon panels), an AdSoltatro banner on the same GameObject, and
 * one AdStorePlugin tracking call. Awake configures the five slots and prepares the four view
 * slots hidden. Each Prepare method runs initADG once and pauses the slot. One second later a
 * coroutine parks the view with a 10000 margin, unless it was shown in the meantime. Show methods
 * reposition from the current screen size, then either initialize or change location and margin
 * and call showADG. Hide methods pause and park again. The isShow and initialized flags are shared
 * state read by the lifecycle callbacks and the Prepare coroutines.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 各種広告を扱うクラス.
/// </summary>
public class AdManager : Util.SingletonMonoBehaviour<AdManager>
{
    /// <summary>
    /// Event name that ADGInterstitialClose broadcasts to all PlayMaker FSMs once the interstitial
    /// popup closes.
    /// </summary>
    public static readonly string AD_POPUP_CLOSED = "AD POPUP CLOSED";
    public const int ADG_ICON_SIZE = 57;
    /// <summary>
    /// Assigned as Scale to both icon slots in InitAdGeneration.
    /// </summary>
    public const float ICON_SCALE = 1.2f;
    public static readonly string DYNAPPS_URL
        = "http://sp.promo.example/Static.php?name=d_info";

    /// <summary>
    /// Display density from DisplayMetricsAndroid. It multiplies the icon sizes and the rectangle
    /// margin when ShowRectangleCenter, ShowIcon and ShowIconSuccess compute margins.
    /// </summary>
    private float screenScale;
    private Vector2 screenSize;
    /// <summary>
    /// iOS point size, normalized so x is the longer side. It is refreshed by UpdateScreenSize and
    /// is the basis for every ad position computed here.
    /// </summary>
    private Vector2 screenSizePoint;

    // ダイイチ広告.
    private AdSoltatro adSoltatro;
    // アドジェネレーション広告.
    private bool initializedADGUnitySDK;
    /// <summary>
    /// Together with the flag above, these record for each slot that initADG has already run, so
    /// the banner, rectangle and icon slots call it at most once across Prepare and Show.
    /// </summary>
    private bool initializedADGUnitySDK2;
    private bool initializedADGUnitySDK3;
    private bool initializedADGUnitySDK4;
    private bool initializedADGUnitySDK5;
    /// <summary>
    /// True while the matching ad is meant to be visible. Show and Hide guard on these flags, so
    /// repeated calls do nothing. The Prepare coroutines skip parking when a flag is set, and
    /// OnApplicationFocus pauses or resumes only the flagged slots.
    /// </summary>
    private bool isShowBanner;
    private bool isShowBannerSoltatro;
    private bool isShowRectangle;
    private bool isShowInterstitial;
    private bool isShowIcon;
    private bool isShowIcon2;

    // アプリ終了時の表示の有効無効.
    private bool enableAppQuit;

    protected void Awake()
    {
        // When CheckInstance reports that another instance already exists, this copy destroys
        // itself and returns before any SDK setup, so the instance kept by DontDestroyOnLoad stays
        // the only one configuring the SDKs.
        if (!CheckInstance())
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        // The screen size must be read before InitAdGeneration, which computes the banner X and Y
        // from screenSizePoint.
        UpdateScreenSize();

        this.adSoltatro = GetComponent<AdSoltatro>();
        // The flags are cleared before InitAdGeneration because the Prepare methods it calls test
        // the initialized flags, and their coroutines test the isShow flags.
        this.initializedADGUnitySDK = false;
        this.initializedADGUnitySDK2 = false;
        this.initializedADGUnitySDK3 = false;
        this.initializedADGUnitySDK4 = false;
        this.initializedADGUnitySDK5 = false;
        this.isShowBanner = false;
        this.isShowBannerSoltatro = false;
        this.isShowRectangle = false;
        this.isShowInterstitial = false;
        this.isShowIcon = false;
        this.isShowIcon2 = false;
        this.enableAppQuit = false;

        InitAdGeneration();
    }

    /// <summary>
    /// 画面サイズを更新する.
    /// </summary>
    private void UpdateScreenSize()
    {
        this.screenScale = DisplayMetricsAndroid.Density;
        this.screenSize = Utils.GetScreenSize();
        this.screenSizePoint = new Vector2(iOSUtils.screenWidth(), iOSUtils.screenHeight());
        // Swaps the values so x is the longer side. A portrait report of 320 x 568 points becomes
        // 568 x 320, and later positions rely on that orientation.
        if (this.screenSizePoint.x < this.screenSizePoint.y)
        {
            this.screenSizePoint = new Vector2(this.screenSizePoint.y, this.screenSizePoint.x);
        }
        Debug.Log("Screen Scale: " + this.screenScale);
        Debug.Log("Screen Size x: " + this.screenSize.x + ", y: " + this.screenSize.y);
        Debug.Log("Screen Point x: " + this.screenSizePoint.x + ", y: " + this.screenSizePoint.y);
    }

    private void Start()
    {
        // AdStore tracking starts in Start, after Awake has finished the ad setup.
        InitAdStore();
    }

    private void Update()
    {
        // The Escape key release is checked only while enableAppQuit is set through
        // EnableAppQuitAd.
        if (enableAppQuit && Input.GetKeyUp(KeyCode.Escape))
        {
        }
    }

    private void OnDisable()
    {
    }

    /// <summary>
    /// アドジェネレーション広告を初期化する.
    /// </summary>
    private void InitAdGeneration()
    {
        Debug.Log("AdManager#InitAdGeneration");

        // SPパラメーター設定.
        ADGUnitySDK.IOSLocationID = "YOUR_IOS_BANNER_LOCATION_ID";
        ADGUnitySDK.AndroidLocationID = "YOUR_ANDROID_BANNER_LOCATION_ID";
        ADGUnitySDK.AdType = "SP";
        // Centers a 320-point-wide banner on the long axis and places it 50 points above the
        // bottom edge. With 568 x 320 points this gives X = 124 and Y = 270.
        ADGUnitySDK.X = (this.screenSizePoint.x - 320) / 2;
        ADGUnitySDK.Y = this.screenSizePoint.y - 50;
        ADGUnitySDK.Horizontal = "CENTER";
        ADGUnitySDK.Vertical = "BOTTOM";
        // All five slots use this GameObject's name as their message target, the object where
        // handlers such as ADGReceiveAd and ADGInterstitialClose are defined.
        ADGUnitySDK.MessageObjName = name;

        // RECTパラメーター設定.
        ADGUnitySDK2.IOSLocationID = "YOUR_IOS_RECTANGLE_LOCATION_ID";
        ADGUnitySDK2.AndroidLocationID = "YOUR_ANDROID_RECTANGLE_LOCATION_ID";
        ADGUnitySDK2.AdType = "RECT";
        ADGUnitySDK2.Horizontal = "CENTER";
        ADGUnitySDK2.Vertical = "TOP";
        ADGUnitySDK2.MessageObjName = name;

        // インタースティシャル.
        ADGUnitySDK3.IOSInterLocationID = "YOUR_IOS_INTERSTITIAL_LOCATION_ID";
        ADGUnitySDK3.AndroidInterLocationID = "YOUR_ANDROID_INTERSTITIAL_LOCATION_ID";
        ADGUnitySDK3.BackgroundType = 4;
        ADGUnitySDK3.CloseButtonType = 4;
        ADGUnitySDK3.Span = 0;
        ADGUnitySDK3.IsPercentage = false;
        ADGUnitySDK3.IsPreventAccidentClick = false;
        ADGUnitySDK3.MessageObjName = name;
        // The interstitial is initialized and loaded at startup, so LaunchPopup only needs to call
        // showInterADG.
        ADGUnitySDK3.initInterADG();
        ADGUnitySDK3.loadInterADG();

        // 商品アイコン.
        ADGUnitySDK4.IOSLocationID = "YOUR_IOS_ICON_LOCATION_ID";
        ADGUnitySDK4.AndroidLocationID = "YOUR_ANDROID_ICON_LOCATION_ID";
        ADGUnitySDK4.AdType = "FREE";
        ADGUnitySDK4.Horizontal = "LEFT";
        ADGUnitySDK4.Vertical = "TOP";
        ADGUnitySDK4.Scale = ICON_SCALE;
        // Width and Height are read back by ShowIcon, which uses them to center the icon panel.
        ADGUnitySDK4.Width = 342;
        ADGUnitySDK4.Height = 68;
        ADGUnitySDK4.MessageObjName = name;

        // 商品アイコン.
        ADGUnitySDK5.IOSLocationID = "YOUR_IOS_ICON_SUCCESS_LOCATION_ID";
        ADGUnitySDK5.AndroidLocationID = "YOUR_ANDROID_ICON_SUCCESS_LOCATION_ID";
        ADGUnitySDK5.AdType = "FREE";
        ADGUnitySDK5.Horizontal = "LEFT";
        ADGUnitySDK5.Vertical = "TOP";
        ADGUnitySDK5.Scale = ICON_SCALE;
        ADGUnitySDK5.Width = 205;
        ADGUnitySDK5.Height = 68;
        ADGUnitySDK5.MessageObjName = name;

        // Only the four view slots are prepared here; the interstitial was already loaded above.
        PrepareBanner();
        PrepareRectangle();
        PrepareIcon();
        PrepareIconSuccess();
    }

    /// <summary>
    /// ADStore計測ツールを初期化する.
    /// </summary>
    private void InitAdStore()
    {
        Debug.Log("AdManager#InitAdStore");
        // Enables the advertising-identifier setting before the track call sends the app id.
        AdStorePlugin.setConfig("IdentifierForAdvertising", true);
        AdStorePlugin.track("YOUR_ADSTORE_APP_ID", "", "duriantrain");
    }

    /*
    アドジェネレーションネイティブ広告.
    */
    void ADGReceiveAd(string msg)
    {
        // The load-result handlers only log. Visibility is driven entirely by the Show and Hide
        // flags.
        Debug.Log("ADGReceiveAd msg: " + msg);
    }

    void ADGFailedToReceiveAd(string msg)
    {
        Debug.Log("ADGFailedToReceiveAd msg: " + msg);
    }

    void OnApplicationFocus(bool focusStatus)
    {
        // Gaining focus resumes, and losing focus pauses, only the slots whose isShow flag is set,
        // so parked views stay paused.
        if (focusStatus)
        {
            if (isShowBanner)
            {
                ADGUnitySDK.resumeADG();
            }
            if (isShowRectangle)
            {
                ADGUnitySDK2.resumeADG();
            }
            if (isShowInterstitial)
            {
                ADGUnitySDK3.resumeADG();
            }
            if (isShowIcon)
            {
                ADGUnitySDK4.resumeADG();
            }
            if (isShowIcon2)
            {
                ADGUnitySDK5.resumeADG();
            }
        }
        else
        {
            if (isShowBanner)
            {
                ADGUnitySDK.pauseADG();
            }
            if (isShowRectangle)
            {
                ADGUnitySDK2.pauseADG();
            }
            if (isShowInterstitial)
            {
                ADGUnitySDK3.pauseADG();
            }
            if (isShowIcon)
            {
                ADGUnitySDK4.pauseADG();
            }
            if (isShowIcon2)
            {
                ADGUnitySDK5.pauseADG();
            }
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("AdManager#OnApplicationPause pauseStatus: " + pauseStatus);
    }

    void OnApplicationQuit()
    {
        Debug.Log("AdManager#OnApplicationQuit");
        // All five ADG slots are finished on quit, whether shown or not. The interstitial slot
        // gets both finishInterADG and finishADG, and the AdSoltatro banner is stopped as well.
        ADGUnitySDK.finishADG();
        ADGUnitySDK2.finishADG();
        ADGUnitySDK3.finishInterADG();
        ADGUnitySDK3.finishADG();
        ADGUnitySDK4.finishADG();
        ADGUnitySDK5.finishADG();

        adSoltatro.StopAD();
    }


    /// <summary>
    /// バナーの準備をする.
    /// </summary>
    public void PrepareBanner()
    {
        Debug.Log("AdManager#PrepareBanner");

        // Runs once. initADG is called with the fourth margin set to the screen height minus one
        // (320 points gives 319), then the slot is paused, so it is loaded but not running.
        if (!initializedADGUnitySDK)
        {
            UpdateScreenSize();
            int margin = (int)(this.screenSizePoint.y - 1.0f);
            ADGUnitySDK.Margin = new int[] { 0, 0, 0, margin };
            ADGUnitySDK.initADG();
            ADGUnitySDK.pauseADG();
            this.initializedADGUnitySDK = true;

            // One second later CoPrepareBanner pauses again and sets the fourth margin to 10000,
            // unless ShowBanner has set isShowBanner in the meantime. This leaves the same parked
            // state that HideBanner uses.
            StartCoroutine(CoPrepareBanner());
        }
    }

    private IEnumerator CoPrepareBanner()
    {
        yield return new WaitForSeconds(1.0f);
        if (!this.isShowBanner)
        {
            ADGUnitySDK.pauseADG();
            ADGUnitySDK.changeMarginADG(new int[] { 0, 0, 0, 10000 });
        }
    }

    /// <summary>
    /// バナーを表示する.
    /// </summary>
    public void ShowBanner()
    {
        Debug.Log("AdManager#ShowBanner");
        // The AdGeneration banner and the Soltatro banner are mutually exclusive. HideBanner clears
        // whichever one is active.
        if (this.isShowBannerSoltatro)
        {
            HideBanner();
        }
        if (!this.isShowBanner)
        { 
            if (!this.initializedADGUnitySDK)
            {
                // Reached only if PrepareBanner never ran. initADG then uses the configured X and
                // Y and whatever Margin was last assigned.
                ADGUnitySDK.initADG();
                this.initializedADGUnitySDK = true;
            }
            else
            {
                // Re-showing after Prepare or Hide replaces the 10000 park margin with all zeros
                // before showADG.
                ADGUnitySDK.changeMarginADG(new int[4]);
                ADGUnitySDK.showADG();
            }
            this.isShowBanner = true;
        }
    }

    /// <summary>
    /// バナーを表示する.
    /// </summary>
    public void ShowBannerSoltatro()
    {
        Debug.Log("AdManager#ShowBannerSoltatro");
        if (this.isShowBanner)
        {
            HideBanner();
        }
        if (!this.isShowBannerSoltatro)
        {
            // AdSoltatro is started only here. It is stopped by HideBanner or on quit.
            adSoltatro.StartAD();
            this.isShowBannerSoltatro = true;
        }
    }

    /// <summary>
    /// バナーを非表示にする.
    /// </summary>
    public void HideBanner()
    {
        Debug.Log("AdManager#HideBanner");
        if (this.isShowBanner)
        {
            // Pauses the slot and parks it with the same 10000 margin used by CoPrepareBanner.
            // initializedADGUnitySDK stays set, so the next ShowBanner only resets the margin.
            ADGUnitySDK.pauseADG();
            ADGUnitySDK.changeMarginADG(new int[] { 0, 0, 0, 10000 });
            this.isShowBanner = false;
        }
        if (this.isShowBannerSoltatro)
        {
            adSoltatro.StopAD();
            this.isShowBannerSoltatro = false;
        }
    }

    /// <summary>
    /// レクタングルの準備をする.
    /// </summary>
    public void PrepareRectangle()
    {
        Debug.Log("AdManager#PrepareRectangle");

        // Same pattern as PrepareBanner, but the height-minus-one value goes in the second margin
        // slot, the slot that CoPrepareRectangle and HideRectangle later set to 10000.
        if (!initializedADGUnitySDK2)
        {
            UpdateScreenSize();
            int margin = (int)(this.screenSizePoint.y - 1.0f);
            ADGUnitySDK2.Margin = new int[] { 0, margin, 0, 0 };
            ADGUnitySDK2.initADG();
            ADGUnitySDK2.pauseADG();
            this.initializedADGUnitySDK2 = true;

            StartCoroutine(CoPrepareRectangle());
        }
    }

    private IEnumerator CoPrepareRectangle()
    {
        yield return new WaitForSeconds(1.0f);
        if (!this.isShowRectangle)
        {
            ADGUnitySDK2.pauseADG();
            ADGUnitySDK2.changeMarginADG(new int[] { 0, 10000, 0, 0 });
        }
    }

    /// <summary>
    /// レクタングルを中央に表示する.
    /// 準備はしていない.
    /// </summary>
    public void ShowRectangleCenter()
    {
        Debug.Log("AdManager#ShowRectangleCenter");

        if (!this.isShowRectangle)
        {
            // Centers a 300 x 250 rectangle, then shifts it 20 points down. For 568 x 320 points,
            // x = 134 and y = 35 + 20 = 55. The second margin becomes 50 scaled by density, which
            // is 100 at density 2.
            UpdateScreenSize();
            int x = (int)((this.screenSizePoint.x - 300) / 2);
            int y = (int)((this.screenSizePoint.y - 250) / 2);
            y = y + 20;

            ADGUnitySDK2.X = x;
            ADGUnitySDK2.Y = y;
            int[] margin = new int[] { 0, (int)(50 * this.screenScale), 0, 0 };
            ADGUnitySDK2.Margin = margin;

            // Without a prior PrepareRectangle, the first show runs initADG with these values.
            // Otherwise location and margin are changed before showADG.
            if (!this.initializedADGUnitySDK2)
            {
                ADGUnitySDK2.initADG();
                this.initializedADGUnitySDK2 = true;
            }
            else
            {
                ADGUnitySDK2.changeLocationADG(x, y);
                ADGUnitySDK2.changeMarginADG(margin);
                ADGUnitySDK2.showADG();
            }
            this.isShowRectangle = true;
        }
    }

    /// <summary>
    /// レクタングルを非表示にする.
    /// </summary>
    public void HideRectangle()
    {
        Debug.Log("AdManager#HideRectangle");
        if (this.isShowRectangle)
        {
            // Parks the slot through the second margin slot, the same one used during preparation.
            ADGUnitySDK2.pauseADG();
            ADGUnitySDK2.changeMarginADG(new int[] { 0, 10000, 0, 0 });
            this.isShowRectangle = false;
        }
    }

    /// <summary>
    /// アイコンの準備をする.
    /// </summary>
    public void PrepareIcon()
    {
        Debug.Log("AdManager#PrepareIcon");

        if (!initializedADGUnitySDK4)
        {
            // Unlike PrepareBanner, this does not refresh the screen size, so it uses the size
            // read in Awake.
            int margin = (int)(this.screenSizePoint.y - 1.0f);
            ADGUnitySDK4.Margin = new int[] { 0, margin, 0, 0 };
            ADGUnitySDK4.initADG();
            ADGUnitySDK4.pauseADG();
            this.initializedADGUnitySDK4 = true;

            StartCoroutine(CoPrepareIcon());
        }
    }

    private IEnumerator CoPrepareIcon()
    {
        yield return new WaitForSeconds(1.0f);
        if (!this.isShowIcon)
        {
            ADGUnitySDK4.pauseADG();
            ADGUnitySDK4.changeMarginADG(new int[] { 0, 10000, 0, 0 });
        }
    }

    /// <summary>
    /// 商品アイコンを表示する.
    /// </summary>
    public void ShowIcon()
    {
        Debug.Log("AdManager#ShowIcon");

        if (!this.isShowIcon)
        {
            UpdateScreenSize();

            // Centers the icon panel on the point at 50% of the width and 46% of the height. With
            // 568 x 320 points that point is (284, 147.2), so X = 284 - 171 = 113 and Y =
            // (int)(147.2 - 34) = 113.
            var width = this.screenSizePoint.x * 0.50f;
            var height = this.screenSizePoint.y * 0.46f;

            var adgWidth = ADGUnitySDK4.Width;
            var adgHeight = ADGUnitySDK4.Height;
            int x = (int)(width - adgWidth * 0.5f);
            int y = (int)(height - adgHeight * 0.5f);
            ADGUnitySDK4.X = x;
            ADGUnitySDK4.Y = y;

            // Margins repeat the centering with the panel size multiplied by density. At density 2
            // the panel is 684 x 136, giving marginX = 284 - 342 = -58 and marginY = (int)(147.2 -
            // 68) = 79, so margins can be negative.
            float adgScaleWidth = adgWidth * this.screenScale;
            float adgScaleHeight = adgHeight * this.screenScale;
            int marginX = (int)(width - adgScaleWidth * 0.5f);
            int marginY = (int)(height - adgScaleHeight * 0.5f);
            int[] margin = new int[] { marginX, marginY, 0, 0 };
            ADGUnitySDK4.Margin = margin;

            if (!this.initializedADGUnitySDK4)
            {
                ADGUnitySDK4.initADG();
                this.initializedADGUnitySDK4 = true;
            }
            else
            {
                ADGUnitySDK4.changeLocationADG(x, y);
                ADGUnitySDK4.changeMarginADG(margin);
                ADGUnitySDK4.showADG();
            }
            this.isShowIcon = true;
        }
    }

    /// <summary>
    /// アイコンを非表示にする.
    /// </summary>
    public void HideIcon()
    {
        Debug.Log("AdManager#HideIcon");

        if (this.isShowIcon)
        {
            ADGUnitySDK4.pauseADG();
            ADGUnitySDK4.changeMarginADG(new int[] { 0, 10000, 0, 0 });
            this.isShowIcon = false;
        }
    }

    /// <summary>
    /// アイコンの準備をする.
    /// </summary>
    public void PrepareIconSuccess()
    {
        Debug.Log("AdManager#PrepareIconSuccess");

        if (!initializedADGUnitySDK5)
        {
            // Mirrors PrepareIcon for the second icon slot and likewise uses the screen size read
            // in Awake.
            int margin = (int)(this.screenSizePoint.y - 1.0f);
            ADGUnitySDK5.Margin = new int[] { 0, margin, 0, 0 };
            ADGUnitySDK5.initADG();
            ADGUnitySDK5.pauseADG();
            this.initializedADGUnitySDK5 = true;

            StartCoroutine(CoPrepareIconSuccess());
        }
    }

    private IEnumerator CoPrepareIconSuccess()
    {
        yield return new WaitForSeconds(1.0f);
        if (!this.isShowIcon2)
        {
            ADGUnitySDK5.pauseADG();
            ADGUnitySDK5.changeMarginADG(new int[] { 0, 10000, 0, 0 });
        }
    }

    /// <summary>
    /// 商品アイコンを表示する.
    /// </summary>
    public void ShowIconSuccess()
    {
        Debug.Log("AdManager#ShowIconSuccess");

        if (!this.isShowIcon2)
        {
            UpdateScreenSize();

            // The left edge, not the center, is placed at half the width plus 10% of the height:
            // with 568 x 320 points, x = 284 + 32 = 316. The panel is centered vertically on 70%
            // of the height, giving y = (int)(224 - 34) = 190.
            var width = this.screenSizePoint.x * 0.50f + this.screenSizePoint.y * 0.10f;
            var height = this.screenSizePoint.y * 0.7f;

            var adgWidth = ADGUnitySDK5.Width;
            var adgHeight = ADGUnitySDK5.Height;
            int x = (int)width;
            int y = (int)(height - adgHeight * 0.5f);
            ADGUnitySDK5.X = x;
            ADGUnitySDK5.Y = y;

            // Only the vertical margin is scaled by density here; marginX equals x. At density 2,
            // marginY = 224 - 68 = 156.
            float adgScaleWidth = adgWidth * this.screenScale;
            float adgScaleHeight = adgHeight * this.screenScale;
            int marginX = (int)width;
            int marginY = (int)(height - adgScaleHeight * 0.5f);
            int[] margin = new int[] { marginX, marginY, 0, 0 };
            ADGUnitySDK5.Margin = margin;

            if (!this.initializedADGUnitySDK5)
            {
                ADGUnitySDK5.initADG();
                this.initializedADGUnitySDK5 = true;
            }
            else
            {
                ADGUnitySDK5.changeLocationADG(x, y);
                ADGUnitySDK5.changeMarginADG(margin);
                ADGUnitySDK5.showADG();
            }
            this.isShowIcon2 = true;
        }
    }

    /// <summary>
    /// アイコンを非表示にする.
    /// </summary>
    public void HideIconSuccess()
    {
        Debug.Log("AdManager#HideIconSuccess");

        if (this.isShowIcon2)
        {
            ADGUnitySDK5.pauseADG();
            ADGUnitySDK5.changeMarginADG(new int[] { 0, 10000, 0, 0 });
            this.isShowIcon2 = false;
        }
    }

    /// <summary>
    /// オファーウォールを起動する.
    /// </summary>
    public void LaunchOfferwall()
    {
        Debug.Log("AdManager#LaunchOfferwall");
    }

    /// <summary>
    /// ポップアップを起動する.
    /// </summary>
    public void LaunchPopup()
    {
        Debug.Log("AdManager#LaunchPopup");

        // isShowInterstitial blocks a second showInterADG until ADGInterstitialClose clears it.
        // OnApplicationFocus also reads it to pause and resume the popup.
        if (!this.isShowInterstitial)
        {
            ADGUnitySDK3.showInterADG();
            this.isShowInterstitial = true;
        }
    }

    /// <summary>
    /// ダイナップスを開く.
    /// </summary>
    public void OpenDynapps()
    {
        Debug.Log("AdManager#openDynapps");
        // Hands DYNAPPS_URL to the platform through Application.OpenURL.
        Application.OpenURL(DYNAPPS_URL);
    }

    void ADGInterstitialClose(string msg)
    {
        Debug.Log("ADGInterstitialClose msg: " + msg);
        // Clearing the flag lets LaunchPopup show the next interstitial. The broadcast notifies
        // any PlayMaker FSM waiting for AD_POPUP_CLOSED.
        this.isShowInterstitial = false;
        PlayMakerFSM.BroadcastEvent(AD_POPUP_CLOSED);
    }

    private void fakeADGInterstitialClose()
    {
        // Runs the same close path as a real interstitial close, passing a marker message.
        this.ADGInterstitialClose("fake close.");
    }

    /// <summary>
    /// アプリ終了時CROSSINGの広告を有効にする.
    /// </summary>
    public void EnableAppQuitAd()
    {
        // Sets the flag that Update checks together with the Escape key release.
        this.enableAppQuit = true;
    }

    /// <summary>
    /// アプリ終了時CROSSINGの広告を無効にする.
    /// </summary>
    public void DisableAppQuitAd()
    {
        this.enableAppQuit = false;
    }
}
