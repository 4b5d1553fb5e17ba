using System;
using System.IO;
using System.Reflection;
using Quest1;
using UnityEngine;
using Xunit;

// the game keeps static state (PlayerPrefs, the managers, CommonEvents): one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the player does: a new persistent data folder (so no PlayerPrefs),
// no objects or CommonEvents handlers left from the test before, and the start object run for a frame.
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// A new folder for each test instance, so PlayerPrefs saved by one test are never seen by the
	/// next.
	/// </summary>
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "quest1-tests", Guid.NewGuid().ToString("N"));

	/// <summary>
	/// xUnit makes a new instance for every test, so every test starts from Restart.
	/// </summary>
	protected GameTest ()
	{
		Restart();
	}

	// the game started again: the scene and the statics that outlive scenes are gone, PlayerPrefs are read back
	protected void Restart ()
	{
		// Loading the scene drops every object the previous run made.
		Application.LoadLevel("TestScene");
		// The manager is stopped before its static reference is dropped.
		if (ResourceManagerBehaviour.resourceManager != null)
			ResourceManagerBehaviour.resourceManager.StopToCheckNewConfig();
		ResourceManagerBehaviour.resourceManager = null;
		// The private static delegate fields behind CommonEvents' events are nulled, so handlers
		// from earlier tests no longer run.
		foreach (FieldInfo f in typeof(CommonEvents).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
		// Set before the manager is made, so it reads PlayerPrefs from this folder.
		Host.SetPersistentDataPath(dataPath);
		new GameObject("ResourceManager").AddComponent<ResourceManagerBehaviour>();
		// One frame lets the new manager wake and start.
		Host.Frame(0.02f);
	}

	public virtual void Dispose ()
	{
		Application.LoadLevel("TestScene");
		ResourceManagerBehaviour.resourceManager.StopToCheckNewConfig();
		ResourceManagerBehaviour.resourceManager = null;
		// Recursive, so saved files go with the folder.
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}

	// a scene object whose fields are set before it wakes, as a scene holds it
	protected static T Make<T> (string name, Action<T> setup = null) where T : Component
	{
		GameObject go = new GameObject(name);
		// Inactive, so the component does not wake before setup has set its fields.
		go.SetActive(false);
		T component = go.AddComponent<T>();
		if (setup != null) setup(component);
		// Activating wakes the component with the fields already set.
		go.SetActive(true);
		return component;
	}

	protected static void Frames (int count, float deltaTime = 0.02f)
	{
		for (int i = 0; i < count; i++)
			Host.Frame(deltaTime);
	}
}
