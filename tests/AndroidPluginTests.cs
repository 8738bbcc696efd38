/*
 * With Application set to the Android platform, checks that DriAndroidPlugin reports the temporary
 * cache path as its external cache folder and saveDir as its files folder, copies a streaming
 * asset's text, and returns false for an absent asset without creating the target.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>DriAndroidPlugin's static calls.</summary>
public class AndroidPluginTests : World {
	[Fact]
	public void ThePluginGivesItsFoldersAndCopiesAnAsset() {
		// The two paths are saved so the finally block can put them back, since the test
		// overwrites Application properties that other tests also read.
		string assets = Application.streamingAssetsPath, cache = Application.temporaryCachePath;
		try {
			Application.platform = RuntimePlatform.Android;
			Application.streamingAssetsPath = Directory.CreateDirectory(Path.Combine(saveDir, "assets")).FullName;
			Application.temporaryCachePath = Path.Combine(saveDir, "cache");
			File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "table.csv"), "a,b");
			Assert.Equal(Application.temporaryCachePath, DriAndroidPlugin.GetExternalCacheDir());
			Assert.Equal(saveDir, DriAndroidPlugin.GetExternalFilesDir());
			Assert.True(DriAndroidPlugin.CopyAssetFile("table.csv", saveDir + "/copy"));
			Assert.Equal("a,b", File.ReadAllText(saveDir + "/copy"));
			Assert.False(DriAndroidPlugin.CopyAssetFile("missing.csv", saveDir + "/none"));
			Assert.False(File.Exists(saveDir + "/none"));
		} finally {
			Application.streamingAssetsPath = assets;
			Application.temporaryCachePath = cache;
		}
	}
}
