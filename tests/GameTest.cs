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

	/// <summary>
	/// Starts a launch whose save has finished the tutorial, past the loading screen and with the
	/// day's missions closed, waiting on the menu.
	/// </summary>
	protected Driver LaunchToMenu()
	{
		Var.tutorialCompleted = true;
		Var.SaveData();
		Driver game = Launch();
		game.Run("wait 3");
		if (The.missionScreen.open)
		{
			game.Run("wait 3");
			game.Run("tap closeButton");
		}
		return game;
	}

	/// <summary>
	/// Rides as a player would, with the host's commands, until done or the time is up: holds on
	/// the water and drags toward lane(z); lets go when climbing a wave or nearing a ramp, so the
	/// boat takes off without a backflip; with flip, holds in the air until the spin left would
	/// bring it round upright.
	/// </summary>
	protected static void Ride(Driver game, Func<bool> done, float seconds, Func<float, float> lane = null, bool flip = false)
	{
		PlayerControl player = The.playerControl;
		game.Run("hold");
		game.Run("wait 0.2");
		for (float t = 0; t < seconds && !done(); t += 0.1f)
		{
			bool hold;
			if (player.inAir)
			{
				Vector3 forward = player.transform.forward;
				float angle = Mathf.Repeat(Mathf.Atan2(forward.y, forward.z) * Mathf.Rad2Deg, 360f);
				float left = -player.rb.angularVelocity.x * Mathf.Rad2Deg / Mathf.Max(0.1f, player.rb.angularDrag);
				float landing = Mathf.Repeat(angle + left, 360f);
				hold = flip && landing > 60f && landing < 330f;
			}
			else
			{
				bool rampAhead = false;
				foreach (JumpRamp ramp in UnityEngine.Object.FindObjectsOfType<JumpRamp>())
				{
					float ahead = ramp.transform.position.z - player.transform.position.z;
					rampAhead |= ahead > -8f && ahead < 12f;
				}
				hold = flip || (player.rb.velocity.y < 0.5f && !rampAhead);
			}
			game.Run(hold ? "hold" : "release");
			float targetX = lane == null ? 0f : lane(player.transform.position.z);
			float wanted = Mathf.Clamp((targetX - player.transform.position.x) * 4f, -30f, 30f);
			float dx = (wanted - player.direction) / 0.74f;
			if (!player.inAir && hold && Mathf.Abs(dx) > 0.5f)
			{
				game.Run("drag " + dx.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}
			game.Run("wait 0.1");
		}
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
