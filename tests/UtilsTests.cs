/*
 * Tests for the static helpers in Utils, iOSUtils and DebugUtils. Stream writers and readers are
 * checked as matched pairs over one MemoryStream. The other tests cover CSV parsing and list
 * printing, the scene hierarchy helpers, the iOS screen and bundle queries, and Assert in debug
 * and non-debug builds. Each test inherits World, so it starts from a freshly reset Host and its
 * own save folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Utils, iOSUtils and DebugUtils.Assert.</summary>
public class UtilsTests : World {
	[Fact]
	public void EveryStreamWriteReadPairRoundTrips() {
		// All values share one stream back to back, so every read must follow the order of its
		// write; a size mismatch in any pair would shift every later read.
		var s = new MemoryStream();
		Utils.WriteStreamBool(s, true);
		Utils.WriteStreamByte(s, 200);
		Utils.WriteStreamChar(s, 'あ');
		Utils.WriteStreamShort(s, -3);
		Utils.WriteStreamInt(s, 123456789);
		Utils.WriteStreamLong(s, -9876543210L);
		Utils.WriteStreamFloat(s, 1.5f);
		Utils.WriteStreamDouble(s, -2.25);
		Utils.WriteStreamArrayBool(s, new[] { true, false });
		Utils.WriteStreamArrayByte(s, new byte[] { 1, 255 });
		Utils.WriteStreamArrayShort(s, new short[] { -1, 2 });
		Utils.WriteStreamArrayInt(s, new[] { 7, -8 });
		Utils.WriteStreamArrayLong(s, new[] { 1L << 40 });
		Utils.WriteStreamArrayFloat(s, new[] { 0.25f });
		Utils.WriteStreamArrayDouble(s, new[] { 3.5 });
		Utils.WriteStreamString(s, "宝物 ok");
		Utils.WriteStreamVector3(s, new Vector3(1, 2, 3));
		Utils.WriteStreamQuaternion(s, new Quaternion(0, 0, 0.6f, 0.8f));
		Utils.WriteStreamSerialize(s, new List<string> { "a", "b" });
		// Rewinds to the start, since writing left the position at the end.
		s.Position = 0;
		Assert.True(Utils.ReadStreamBool(s));
		Assert.Equal(200, Utils.ReadStreamByte(s));
		Assert.Equal('あ', Utils.ReadStreamChar(s));
		Assert.Equal(-3, Utils.ReadStreamShort(s));
		Assert.Equal(123456789, Utils.ReadStreamInt(s));
		Assert.Equal(-9876543210L, Utils.ReadStreamLong(s));
		Assert.Equal(1.5f, Utils.ReadStreamFloat(s));
		Assert.Equal(-2.25, Utils.ReadStreamDouble(s));
		Assert.Equal(new[] { true, false }, Utils.ReadStreamArrayBool(s));
		Assert.Equal(new byte[] { 1, 255 }, Utils.ReadStreamArrayByte(s));
		Assert.Equal(new short[] { -1, 2 }, Utils.ReadStreamArrayShort(s));
		Assert.Equal(new[] { 7, -8 }, Utils.ReadStreamArrayInt(s));
		Assert.Equal(new[] { 1L << 40 }, Utils.ReadStreamArrayLong(s));
		Assert.Equal(new[] { 0.25f }, Utils.ReadStreamArrayFloat(s));
		Assert.Equal(new[] { 3.5 }, Utils.ReadStreamArrayDouble(s));
		Assert.Equal("宝物 ok", Utils.ReadStreamString(s));
		Assert.Equal(new Vector3(1, 2, 3), Utils.ReadStreamVector3(s));
		Assert.Equal(new Quaternion(0, 0, 0.6f, 0.8f), Utils.ReadStreamQuaternion(s));
		Assert.Equal(new List<string> { "a", "b" }, Utils.ReadStreamDeserialize<List<string>>(s));
		// Equal position and length show the reads consumed exactly the written bytes, with
		// nothing left over.
		Assert.Equal(s.Length, s.Position);
	}

	[Fact]
	public void CsvSkipsCommentsAndBlankLinesAndListsPrint() {
		// Comma, semicolon and tab all split cells, and the lines starting with # or // are
		// dropped along with the empty line, so five lines give two rows.
		string[][] rows = Utils.ParceCSV("a,b\n# note\n\n// note\nc;d\te");
		Assert.Equal(new[] { new[] { "a", "b" }, new[] { "c", "d", "e" } }, rows);
		// The printed list ends with a newline, and an empty list prints as just the brackets.
		Assert.Equal("[1, 2, 3]" + Environment.NewLine, Utils.ToString(new List<int> { 1, 2, 3 }));
		Assert.Equal("[]" + Environment.NewLine, Utils.ToString(new List<int>()));
		Assert.Equal(5, Utils.Clamp(9, 0, 5));
		Assert.Equal(0, Utils.Clamp(-9, 0, 5));
		// The two clock reads happen at slightly different times, so they are compared within a
		// second either side.
		long now = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
		Assert.InRange(Utils.NowMilliseconds(), now - 1000, now + 1000);
		Assert.Equal(new Vector2(Screen.width, Screen.height), (Vector2)(Vector3)Utils.GetScreenSize());
	}

	[Fact]
	public void HierarchyHelpersWalkTheSceneObjects() {
		GameObject root = null, child = null, grandchild = null;
		// Other is a root object too, but it is inactive, so FindRootGameObjects is expected to
		// skip it.
		Host.Build(() => {
			root = new GameObject("Root");
			child = new GameObject("Child");
			child.transform.parent = root.transform;
			grandchild = new GameObject("Grandchild");
			grandchild.transform.parent = child.transform;
			new GameObject("Other").SetActive(false);
		});
		Assert.Equal(new[] { root }, Utils.FindRootGameObjects());
		// With false only the root changes layer and the child stays on 0; the later call with
		// true reaches the grandchild.
		Utils.SetLayer(root, 5, false);
		Assert.Equal(new[] { 5, 0 }, new[] { root.layer, child.layer });
		Utils.SetLayer(root, 8, true);
		Assert.Equal(8, grandchild.layer);
		// EnumGameObject lists the root and then its descendants, while GetChildren returns only
		// direct children, for both the GameObject and Transform overloads.
		Assert.Equal(new[] { root, child, grandchild }, Utils.EnumGameObject(root));
		Assert.Equal(new[] { child }, Utils.GetChildren(root));
		Assert.Equal(new[] { grandchild.transform }, Utils.GetChildren(child.transform));
	}

	[Fact]
	public void IosUtilsReadTheScreenAndGiveTheFixedValues() {
		// The iOS width and height follow Screen, the scale stays 1, and the bundle, platform and
		// resource queries give null.
		Screen.width = 2048;
		Screen.height = 1536;
		Assert.Equal(2048f, iOSUtils.screenWidth());
		Assert.Equal(1536f, iOSUtils.screenHeight());
		Assert.Equal(1f, iOSUtils.screenScale());
		Assert.Null(iOSUtils.bundleID());
		Assert.Null(iOSUtils.platform());
		Assert.Null(iOSUtils.pathForResource("a", "png"));
		// Opening a URL adds nothing to Application.openedURLs.
		iOSUtils.openURL("http://localhost/");
		Assert.Empty(Application.openedURLs);
	}

	[Fact]
	public void AssertThrowsWithItsMessageOnlyInADebugBuild() {
		Assert.Equal("broken", Assert.Throws<Exception>(() => DebugUtils.Assert(false, "broken")).Message);
		Assert.Throws<Exception>(() => DebugUtils.Assert(false));
		DebugUtils.Assert(true, "fine");
		// Once this is false, the failing asserts below return without throwing.
		Debug.isDebugBuild = false;
		DebugUtils.Assert(false, "ignored");
		DebugUtils.Assert(false);
	}
}
