/*
 * Assertions that throw an Exception on a false condition in debug builds only, and do nothing
 * otherwise.
 */
using UnityEngine;
using System;

public static class DebugUtils {
	public static void Assert(bool condition) {
		if (Debug.isDebugBuild && !condition) { throw new Exception(); }
	}
	public static void Assert(bool condition, string message) {
		if (Debug.isDebugBuild && !condition) { throw new Exception(message); }
	}
}
