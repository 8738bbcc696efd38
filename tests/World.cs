using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static: tests run one at a time, each from an empty world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of every test: an empty scene, persistent objects too, and a save folder of its own.</summary>
public abstract class World : IDisposable {
	protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected World() {
		Host.Reset();
		Directory.CreateDirectory(saveDir);
		Application.persistentDataPath = saveDir;
	}
	public virtual void Dispose() {
		Host.Reset();
		Directory.Delete(saveDir, true);
	}

	/// <summary>Builds objects as a scene file does: fields are set before the objects wake.</summary>
	protected static T Make<T>(string name, Action<T> setup = null) where T : Component {
		T component = null;
		Host.Build(() => { component = new GameObject(name).AddComponent<T>(); setup?.Invoke(component); });
		return component;
	}
}
