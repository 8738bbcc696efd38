/*
 * Shows four icon ads fetched from a JSON endpoint and refreshed on a timer. StartAD runs a
 * coroutine that, whenever the countdown in time reaches zero, requests the JSON and reads entries
 * "1" to "4" under "icon". It downloads each entry's image onto the matching button's Image and
 * stores that entry's link in urls. OnClickButton later opens the stored link for the pressed
 * button, and StopAD ends the loop and hides the root. Awake must run first because it builds
 * images and urls and makes every icon transparent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine.UI;

public class AdSoltatro : MonoBehaviour
{
  //外部公開サーバー(本番)
  const string AD_URL = "http://ads.example/geticon.php?p=13";

  const float INTERVAL = 30.0f;    //更新間隔[s]

  public GameObject adSoltatroRoot;
  public GameObject[] buttons;

  /// <summary>
  /// Holds the running update coroutine. Null means no loop is running: StartAD uses that to avoid
  /// a second loop, and StopAD needs the reference to stop it.
  /// </summary>
  IEnumerator coAdUpdate;
  Image[] images;
  string[] urls;

  /// <summary>
  /// Seconds left before the next fetch. It starts at zero so the first loop pass fetches at once,
  /// and StopAD does not reset it, so a restart resumes the countdown where it stopped.
  /// </summary>
  float time = 0.0f;

  void Awake()
  {
    DebugUtils.Assert(adSoltatroRoot != null);

    DebugUtils.Assert(buttons != null);
    DebugUtils.Assert(buttons.Length == 4);   //(1,2,3,4)
    coAdUpdate = null;
    urls = new string[buttons.Length];
    images = new Image[buttons.Length];

    for (int i=0; i<buttons.Length; i++)
    {
      images[i] = buttons [i].GetComponent<Image>();
      DebugUtils.Assert(images[i] != null);

      images[i].color = Color.clear;    //最初は見えなくしておく

      urls[i] = null;
    }

    time = 0.0f;
  }

  void Start()
  {

  }

  public void StartAD()
  {
    if (coAdUpdate != null)
    {
      return;
    }

    coAdUpdate = CoAdUpdate();
    StartCoroutine(coAdUpdate);

    adSoltatroRoot.SetActive(true);
  }

  public void StopAD()
  {
    if (coAdUpdate != null)
    {
      StopCoroutine(coAdUpdate);
      coAdUpdate = null;
    }

    adSoltatroRoot.SetActive(false);
  }

  IEnumerator CoAdUpdate()
  {
    // Waits one frame before the first request.
    yield return 0;

    while (true)
    {
      // After each fetch time is set to INTERVAL, so with 30 the loop takes thirty one-second
      // waits. Refreshes therefore come about 30 seconds plus download time apart.
      if (time <= 0.0f)
      {
        // Yielding the WWW suspends the coroutine until the request has finished or failed.
        WWW www = new WWW(AD_URL);
        yield return www;

        if (www.error != null)
        {
          //エラー
          Debug.LogError("Http error. error: " + www.error);

        }
        else if (www.text == null || www.text.Length == 0)
        {
          //エラー（何も入っていない）
          Debug.LogError("No JSON");

        }
        else
        {
          var dict = Json.Deserialize(www.text) as Dictionary<string, object>;
          // A body that is no object or has no icon entry is retried like a failed fetch.
          if (dict == null || !dict.ContainsKey("icon"))
          {
            Debug.LogError("Invalid JSON");
            time = INTERVAL;
            continue;
          }

          Dictionary<string, object> icon = (Dictionary<string, object>)dict ["icon"];

          // Index i matches JSON key i + 1, so button 0 shows entry "1" and button 3 shows entry
          // "4".
          for (int i = 0; i < buttons.Length; i++)
          {
            //アイコンの取得
            Dictionary<string, object> number = (Dictionary<string, object>)icon [(i + 1).ToString()];

            //取得したjsonからアドレスを取得する
            string img = (string)number ["img"];
            string url = (string)number ["url"];

            //桁溢れでNullCheckが必要
            if (img == null || img == string.Empty || url == null || url == string.Empty)
            {
              continue;
            }

            //http/https以外のアドレスは使わない
            if (!IsWebUrl(img) || !IsWebUrl(url))
            {
              Debug.LogError("Invalid ad url.");
              continue;
            }

            WWW www_img = new WWW(img);
            yield return www_img;

            if (www_img.error != null)
            {
              //エラー画像は見えなくする
              Debug.LogError("Http error image. error: " + www_img.error);
              images[i].color = Color.clear;
              urls[i] = null;
              continue;
            }else{
              Texture2D tex = www_img.texture;

              //取得した画像テクスチャからスプライトを作成し、表示する
              Rect r = new Rect(0, 0, tex.width, tex.height);

              Vector2 pivot = new Vector2(tex.width - 1, tex.height - 1);

              //スプライトを作成
              Sprite sp = Sprite.Create(tex, r, pivot);

              // The replaced sprite and its texture are released, or every refresh would keep them.
              if (images[i].sprite != null) { Destroy(images[i].sprite.texture); Destroy(images[i].sprite); }

              //スプライトを差し替え
              images[i].sprite = sp;
              images[i].color = Color.white;

              //クリックされたとき用
              urls[i] = url;
            }
          }

        }

        // Reached after HTTP errors and empty bodies as well as success, so every outcome waits a
        // full interval before the next try.
        time = INTERVAL;

      }else{
        yield return new WaitForSeconds(1.0f);

        time -= 1.0f;
      }
    }
  }

  static bool IsWebUrl(string url)
  {
    System.Uri uri;
    return System.Uri.TryCreate(url, System.UriKind.Absolute, out uri)
      && (uri.Scheme == System.Uri.UriSchemeHttp || uri.Scheme == System.Uri.UriSchemeHttps);
  }

  //広告バナーを押したとき
  public void OnClickButton(int buttonNo)
  {
    // buttonNo is a 0-based index into urls. A slot that was never loaded, or whose image download
    // failed, holds null, and the click is then ignored.
    DebugUtils.Assert(buttonNo < urls.Length);
    string url = urls[buttonNo];
    if (url != null && IsWebUrl(url)){
      //URLを開く
      Application.OpenURL(url);
    }
  }
}
