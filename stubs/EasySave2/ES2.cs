// Stand-in for Easy Save 2 (declarations; behaviour to come).
using System.Collections.Generic;

public static class ES2 {
	public static bool Exists(string identifier) { throw new System.NotImplementedException(); }
	public static T Load<T>(string identifier) { throw new System.NotImplementedException(); }
	public static List<T> LoadList<T>(string identifier) { throw new System.NotImplementedException(); }
	public static void Save<T>(T data, string identifier) { throw new System.NotImplementedException(); }
	public static void Save<T>(List<T> data, string identifier) { throw new System.NotImplementedException(); }
	public static void Delete(string identifier) { throw new System.NotImplementedException(); }
}
