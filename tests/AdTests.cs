using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>AdIF, AdManager and GameFeatObserver, the AdSoltatro icon ads, and AdStorePlugin.</summary>
public class AdTests : World {
	/// <summary>
	/// Scales multiply axis by axis here, ignoring the parents' rotations, whereas Unity derives
	/// lossyScale from the rotated world matrix.
	/// </summary>
	const string Ads = "http://ads.example/", Feed = Ads + "geticon.php?p=13";
	AdSoltatro soltatro;
	GameObject root, ui;
	Image[] images = new Image[4];
	PlayMakerFSM game;

	/// <summary>The ad manager with its icon ads (under a hidden root); a UI object whose FSM calls AdIF.</summary>
	void BuildScene() {
		Screen.dpi = 320f;
		Application.targetFrameRate = 15;
		Host.Build(() => {
			var go = new GameObject("AdManager");
			root = new GameObject("AdSoltatroRoot");
			root.transform.parent = go.transform;
			// Starts hidden: ShowBannerSoltatro shows it, and ShowBanner or HideBanner hides it
			// again.
			root.SetActive(false);
			soltatro = go.AddComponent<AdSoltatro>();
			soltatro.adSoltatroRoot = root;
			soltatro.buttons = new GameObject[4];
			for (int i = 0; i < 4; i++) {
				GameObject button = soltatro.buttons[i] = new GameObject("Icon" + i);
				button.transform.parent = root.transform;
				images[i] = button.AddComponent<Image>();
			}
			go.AddComponent<AdManager>();
			ui = new GameObject("UI", typeof(PlayMakerFSM), typeof(AdIF), typeof(GameFeatObserver));
			game = new GameObject("Game").AddComponent<PlayMakerFSM>();
		});
	}
	void Send(string method) { ui.SendMessage(method); }
	static bool Logged(string text) { return Debug.logged.Any(l => l.Key != LogType.Log && l.Value.Contains(text)); }
	static string M(int[] margin) { return string.Join(",", margin); }

	[Fact]
	public void AdIFShowsPlacesAndHidesEachAd() {
		BuildScene();
		// Ads are prepared during the first second, and until shown the banner is parked at a
		// bottom margin of 10000.
		Host.RunSeconds(1.1f);
		Assert.Equal("0,0,0,10000", M(ADGUnitySDK.Margin));
		Send("ShowBanner");
		Assert.Equal("0,0,0,0", M(ADGUnitySDK.Margin));
		Send("ShowBannerSoltatro");
		// Showing the icon ads pauses the banner and parks it again.
		Assert.True(root.activeSelf && ADGUnitySDK.IsPaused);
		Assert.Equal("0,0,0,10000", M(ADGUnitySDK.Margin));
		Send("ShowBanner");
		Assert.False(root.activeSelf || ADGUnitySDK.IsPaused);
		Send("ShowRectangleCenter");
		Assert.Equal((418f, 215f, "0,100,0,0"), (ADGUnitySDK2.X, ADGUnitySDK2.Y, M(ADGUnitySDK2.Margin)));
		Send("ShowIcon");
		Assert.Equal((397f, 260f, "226,226,0,0"), (ADGUnitySDK4.X, ADGUnitySDK4.Y, M(ADGUnitySDK4.Margin)));
		Send("ShowIconSuccess");
		Assert.Equal((632f, 414f, "632,380,0,0"), (ADGUnitySDK5.X, ADGUnitySDK5.Y, M(ADGUnitySDK5.Margin)));

		Send("LaunchPopup");
		Host.Frames(10);
		Assert.True(ADGUnitySDK3.IsInterstitialShown);
		// The close event goes out only when the popup closes, not when it opens.
		Assert.Empty(game.Fsm.ReceivedEvents);
		ADGUnitySDK3.CloseInterstitial();
		// The close event reaches every FSM, both the game's and the UI's.
		Assert.All(new[] { game, ui.GetComponent<PlayMakerFSM>() }, f => Assert.Equal(new[] { AdManager.AD_POPUP_CLOSED }, f.Fsm.ReceivedEvents));
		Send("LaunchPopup");
		// A second popup shows at once, without the frames the first one waited.
		Assert.True(ADGUnitySDK3.IsInterstitialShown);

		Send("HideIconSuccess");
		Host.SendToAll("OnApplicationFocus", false);
		Assert.True(ADGUnitySDK.IsPaused && ADGUnitySDK2.IsPaused && ADGUnitySDK3.IsPaused && ADGUnitySDK4.IsPaused);
		Host.SendToAll("OnApplicationFocus", true);
		Assert.False(ADGUnitySDK.IsPaused || ADGUnitySDK2.IsPaused || ADGUnitySDK3.IsPaused || ADGUnitySDK4.IsPaused);
		// Once hidden, the icon-success ad stays paused when focus returns.
		Assert.True(ADGUnitySDK5.IsPaused);

		Send("OpenDynapps");
		Assert.Equal(new[] { AdManager.DYNAPPS_URL }, Application.openedURLs);
		// The flag is private, so reflection is the only way to read it.
		FieldInfo quit = typeof(AdManager).GetField("enableAppQuit", BindingFlags.Instance | BindingFlags.NonPublic);
		Send("EnableAppQuitAd");
		Assert.True((bool)quit.GetValue(AdManager.Instance));
		Send("DisableAppQuitAd");
		Assert.False((bool)quit.GetValue(AdManager.Instance));
		ui.SendMessage("didCloseGameFeatPopup", "closed");

		Send("ShowBannerSoltatro");
		Host.SendToAll("OnApplicationQuit");
		Assert.True(ADGUnitySDK.IsFinished && ADGUnitySDK2.IsFinished && ADGUnitySDK3.IsFinished && ADGUnitySDK4.IsFinished && ADGUnitySDK5.IsFinished);
		// Quitting also unloads the popup and hides the icon ads, even though they were just
		// shown.
		Assert.False(ADGUnitySDK3.IsInterstitialLoaded || root.activeSelf);
		// Every string contains "", so this fails on any warning or error at all.
		Assert.False(Logged(""));
	}

	[Fact]
	public void AnAdShownWhileBeingPreparedStays() {
		BuildScene();
		Send("ShowBanner");
		Host.RunSeconds(1.1f);
		Assert.Equal(("0,0,0,0", false), (M(ADGUnitySDK.Margin), ADGUnitySDK.IsPaused));
	}

	[Fact]
	public void IconsLoadRefreshAndOpenTheirLinks() {
		using (var server = new Server()) {
			server.pages[Feed] = Icons(("1.png", "a"), ("2.png", "b"), ("3.png", "c"), ("4.png", "d"));
			for (int i = 1; i <= 4; i++) { server.pages[Ads + i + ".png"] = Png(10 + i); }
			BuildScene();
			Send("ShowBannerSoltatro");
			// Fetching goes over real HTTP, so frames run in real time until the last icon
			// arrives.
			Pump(() => images[3].sprite != null);
			// Widths 11 to 14 show that each button got its own PNG.
			Assert.Equal(new[] { 11, 12, 13, 14 }, images.Select(i => i.sprite.texture.width));
			Assert.All(images, i => Assert.Equal(Color.white, i.color));
			Sprite[] first = images.Select(i => i.sprite).ToArray();
			Texture2D replaced = first[3].texture;

			// Refresh feed: an empty entry, a changed link refused as non-HTTP, an image that
			// gives 404, and a new image.
			server.pages[Feed] = Icons(("", ""), ("2.png", "ftp://ads.example/b"), ("gone.png", "c"), ("5.png", "e"));
			server.pages[Ads + "5.png"] = Png(20);
			Host.RunSeconds(29.5f);
			// Still five requests at 29.5 s: the feed and four images, with no refresh before the
			// countdown ends.
			Assert.Equal(5, server.requests.Count);
			Pump(() => images[3].sprite != first[3]);
			// The empty entry fetches nothing and the unchanged 2.png is not fetched again.
			Assert.Equal(new[] { Feed, Ads + "gone.png", Ads + "5.png" }, server.requests.Skip(5));
			Assert.Equal(first.Take(2), images.Take(2).Select(i => i.sprite));
			Assert.True(Logged("Invalid ad url."));
			Assert.Equal(Color.clear, images[2].color);
			Assert.Equal(20, images[3].sprite.texture.width);
			// Both the replaced sprite and its texture are destroyed, so they compare false.
			Assert.False(first[3] || replaced);
			for (int i = 0; i < 4; i++) { soltatro.gameObject.SendMessage("OnClickButton", i); }
			// Four clicks give three URLs. The empty entry keeps link a, the refused ftp link
			// leaves b in place, and the icon whose image failed opens nothing.
			Assert.Equal(new[] { Ads + "a", Ads + "b", Ads + "e" }, Application.openedURLs);

			Send("HideBanner");
			Host.RunSeconds(31f);
			Assert.False(root.activeSelf);
			// Hidden ads fetch nothing more: 5 first-round plus 3 refresh requests make 8.
			Assert.Equal(8, server.requests.Count);
		}
	}

	[Fact]
	public void AFailedFetchIsRetriedAfterTheCountdownKeptWhileStopped() {
		using (var server = new Server()) {
			BuildScene();
			soltatro.StartAD();
			// Starting twice still makes a single request, as Assert.Single shows below.
			soltatro.StartAD();
			Pump(() => Logged("Http error. error: 404"));
			server.pages[Feed] = new byte[0];
			Host.RunSeconds(15f);
			soltatro.StopAD();
			// These 30 s would pass the countdown if it ran while stopped.
			Host.RunSeconds(30f);
			soltatro.StartAD();
			// 15 s before the stop plus 14 s after make 29 s, one short of the retry, so the stop
			// neither reset nor ran the countdown.
			Host.RunSeconds(14f);
			Assert.Single(server.requests);
			Pump(() => Logged("No JSON"));
			Assert.Equal(2, server.requests.Count);
		}
	}

	[Fact]
	public void AdStoreTrackingReachesJniOnADevice() {
		Application.platform = RuntimePlatform.Android;
		BuildScene();
		Host.Frame();
		// The native library is absent here, so reaching it shows up as DllNotFoundException.
		Assert.True(Logged(nameof(DllNotFoundException)));
	}

	[Fact]
	public void EachAdStoreCallGoesToJniOnDevicesOnly() {
		Action[] calls = {
			() => AdStorePlugin.setConfig("id", false),
			() => AdStorePlugin.track("i", "a", "s"),
			() => AdStorePlugin.doEvent("i", "a", "e"),
			() => AdStorePlugin.doEvent("i", "a", "e", "m"),
			() => AdStorePlugin.addCourse("i", "a", "c", "m"),
			() => AdStorePlugin.changeCourse("i", "a", "c", "m"),
			() => AdStorePlugin.removeCourse("i", "a", "c", "m"),
			() => Assert.Null(AdStorePlugin.getBrowserUrl("i", "a", "s")),
			() => Assert.Null(AdStorePlugin.getDeviceId()),
		};
		foreach (var platform in new[] { RuntimePlatform.Android, RuntimePlatform.IPhonePlayer, RuntimePlatform.OSXEditor, RuntimePlatform.LinuxPlayer }) {
			Application.platform = platform;
			bool device = platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
			// On devices every call reaches the native library; elsewhere each call returns
			// without effect, and the getters return null.
			Assert.All(calls, call => { if (device) { Assert.Throws<DllNotFoundException>(call); } else { call(); } });
		}
	}

	static byte[] Icons(params (string img, string url)[] icons) {
		Func<string, string> abs = s => s == "" || s.Contains(':') ? s : Ads + s;
		// Icons are keyed "1", "2", ... in list order.
		var json = icons.Select((icon, i) => $"\"{i + 1}\":{{\"img\":\"{abs(icon.img)}\",\"url\":\"{abs(icon.url)}\"}}");
		return Encoding.UTF8.GetBytes("{\"icon\":{" + string.Join(",", json) + "}}");
	}
	/// <summary>A PNG header of that width (height 1): all that Texture2D reads.</summary>
	static byte[] Png(int width) {
		// The width is the low byte of IHDR's big-endian width, so it must stay below 256.
		return new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, (byte)width, 0, 0, 0, 1 };
	}
	/// <summary>Frames in real time until real HTTP has done its part.</summary>
	static void Pump(Func<bool> done) {
		for (var watch = System.Diagnostics.Stopwatch.StartNew(); !done(); Thread.Sleep(2)) {
			// Fails after 10 s of real time rather than hanging.
			Assert.True(watch.ElapsedMilliseconds < 10000);
			Host.Frame();
		}
	}

	/// <summary>The test's own proxy (HTTP_PROXY, restored after): GETs answered from its pages, else 404.</summary>
	sealed class Server : IDisposable {
		/// <summary>
		/// Port 0 lets the system pick a free port.
		/// </summary>
		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		readonly string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
		public readonly ConcurrentDictionary<string, byte[]> pages = new();
		public readonly ConcurrentQueue<string> requests = new();

		public Server() {
			listener.Start();
			// Through a proxy, the request line carries the absolute URL, which is what pages are
			// keyed by.
			Environment.SetEnvironmentVariable("HTTP_PROXY", "http://" + listener.LocalEndpoint);
			new Thread(Serve) { IsBackground = true }.Start();
		}
		void Serve() {
			try {
				while (true) {
					using (TcpClient client = listener.AcceptTcpClient()) {
						var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
						string url = reader.ReadLine().Split(' ')[1];
						// Skips the headers up to the blank line.
						while (!string.IsNullOrEmpty(reader.ReadLine())) { }
						requests.Enqueue(url);
						pages.TryGetValue(url, out byte[] body);
						string head = $"HTTP/1.1 {(body != null ? "200 OK" : "404 Not Found")}\r\nContent-Length: {body?.Length ?? 0}\r\nConnection: close\r\n\r\n";
						client.GetStream().Write(Encoding.ASCII.GetBytes(head).Concat(body ?? new byte[0]).ToArray());
					}
				}
			} catch (SocketException) { }
		}
		public void Dispose() {
			listener.Stop();
			Environment.SetEnvironmentVariable("HTTP_PROXY", proxy);
		}
	}
}
