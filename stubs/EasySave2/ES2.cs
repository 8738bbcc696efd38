// Stand-in for Easy Save 2 (ES2). An identifier is "file?encrypt=...&password=...&tag=...": every tag lives in the
// one file (the part before '?') under Application.persistentDataPath, kept as a JSON object of tag -> value and
// read again on every call, so values survive a restart. Encryption is off in the game and is not written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public static class ES2 {
	/// <summary>With a tag: whether the file holds it; without one: whether the file is there.</summary>
	public static bool Exists(string identifier) {
		Target path = Parse(identifier);
		return path.tag == null ? File.Exists(path.file) : Read(path.file).ContainsKey(path.tag);
	}
	/// <summary>Throws when the file or the tag is missing.</summary>
	public static T Load<T>(string identifier) {
		Target path = Parse(identifier);
		JsonObject data = Read(path.file);
		if (path.tag == null || !data.ContainsKey(path.tag)) {
			throw new KeyNotFoundException("ES2: no tag '" + path.tag + "' in " + path.file);
		}
		return data[path.tag].Deserialize<T>();
	}
	public static List<T> LoadList<T>(string identifier) { return Load<List<T>>(identifier); }
	public static void Save<T>(T data, string identifier) { Write(identifier, JsonSerializer.SerializeToNode(data)); }
	public static void Save<T>(List<T> data, string identifier) { Write(identifier, JsonSerializer.SerializeToNode(data)); }
	/// <summary>Removes the tag (the whole file without one); a missing tag or file is no error.</summary>
	public static void Delete(string identifier) {
		Target path = Parse(identifier);
		if (path.tag == null) { File.Delete(path.file); return; }
		JsonObject data = Read(path.file);
		if (data.Remove(path.tag)) { File.WriteAllText(path.file, data.ToJsonString()); }
	}

	struct Target { public string file, tag; }
	static Target Parse(string identifier) {
		string[] parts = identifier.Split(new[] { '?' }, 2);
		var path = new Target { file = Path.Combine(Application.persistentDataPath, parts[0]) };
		foreach (string pair in (parts.Length > 1 ? parts[1] : "").Split('&')) {
			string[] kv = pair.Split(new[] { '=' }, 2);
			if (kv.Length < 2) { continue; }
			if (kv[0] == "tag") { path.tag = kv[1]; }
			if (kv[0] == "encrypt" && kv[1] == "true") { throw new NotSupportedException("ES2 stand-in: encryption is not written."); }
		}
		return path;
	}
	static JsonObject Read(string file) {
		return File.Exists(file) ? (JsonObject)JsonNode.Parse(File.ReadAllText(file)) : new JsonObject();
	}
	static void Write(string identifier, JsonNode value) {
		Target path = Parse(identifier);
		if (path.tag == null) { throw new ArgumentException("ES2: no tag in " + identifier); }
		JsonObject data = Read(path.file);
		data[path.tag] = value;
		Directory.CreateDirectory(Path.GetDirectoryName(path.file));
		File.WriteAllText(path.file, data.ToJsonString());
	}
}
