using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a save folder of its own and the static state of the game and the engine
/// stand-in as a new process has it.
/// </summary>
public abstract class GameTest : IDisposable
{
	static readonly Dictionary<FieldInfo, object> initial = new Dictionary<FieldInfo, object>();

	protected readonly string saveFolder;

	static GameTest()
	{
		foreach (Assembly assembly in new[] { typeof(Var).Assembly, typeof(PlayerLoop).Assembly })
		{
			foreach (Type type in assembly.GetTypes())
			{
				if (type.ContainsGenericParameters)
				{
					continue;
				}
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsLiteral && !field.IsInitOnly)
					{
						initial[field] = Copy(field.GetValue(null));
					}
				}
			}
		}
	}

	protected GameTest()
	{
		saveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		PlayerLoop.Reset();
		ResetStatics();
	}

	static object Copy(object value)
	{
		if (value is Array array)
		{
			return array.Clone();
		}
		if (value is ICollection && value.GetType().IsGenericType)
		{
			return Activator.CreateInstance(value.GetType(), value);
		}
		return value;
	}

	/// <summary>
	/// Puts every static field back to its initial value, with the save folder of this test.
	/// </summary>
	protected void ResetStatics()
	{
		foreach (KeyValuePair<FieldInfo, object> pair in initial)
		{
			pair.Key.SetValue(null, Copy(pair.Value));
		}
		Application.persistentDataPath = saveFolder;
		Var.savePath = Application.persistentDataPath + "/saveData.bin";
	}

	/// <summary>
	/// Starts the game as the host does, on this test's save folder, and returns a driver that
	/// types the host's commands. Calling it again is a new launch of the game on the same folder.
	/// </summary>
	protected Driver Launch()
	{
		PlayerLoop.Reset();
		ResetStatics();
		UnityEngine.Random.InitState(7);
		GameScene.Launch();
		return new Driver(new StringWriter());
	}

	public void Dispose()
	{
		try
		{
			Directory.Delete(saveFolder, true);
		}
		catch (IOException)
		{
		}
	}
}
