/*
 * Turns typed lines into simulated player input and frame steps, and prints what the game
 * currently shows. Run parses one line, sets mouse or key state through Input and advances frames
 * through PlayerLoop; hold, release and drag only change input state, while wait and key are the
 * commands here that step frames. Tap and Show find UI objects among the active components by
 * their object names, the names the scene gives them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the game as a player would, one typed command a line: wait SECONDS, hold, release,
/// drag DX, key NAME, tap NAME, show, quit.
/// </summary>
public class Driver
{
	/// <summary>
	/// Receives every line the commands print, including the messages for unknown commands and
	/// buttons that are missing or cannot be pressed.
	/// </summary>
	readonly TextWriter output;

	public Driver(TextWriter output)
	{
		this.output = output;
	}

	/// <summary>Runs one command; false once the player quits.</summary>
	public bool Run(string line)
	{
		// Splits on whitespace into at most two parts, the command and the rest of the line, so
		// "drag   -40" gives "drag" and an argument that is trimmed below.
		string[] words = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with # are skipped and still return true, so a script can
		// carry its own comments.
		if (words.Length == 0 || words[0].StartsWith("#"))
		{
			return true;
		}
		string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
		switch (words[0])
		{
			case "wait":
				// float.Parse with the invariant culture throws on a malformed number, so a bad
				// argument throws out of Run instead of printing a message.
				Wait(float.Parse(arg, CultureInfo.InvariantCulture));
				break;
			case "hold":
				// A hold that starts a press puts the pointer at mid-width, 30% up the screen; a
				// hold while already pressed keeps the pointer where earlier drags left it.
				if (!Input.GetMouseButton(0))
				{
					Input.mousePosition = new Vector3(Screen.width * 0.5f, Screen.height * 0.3f, 0);
				}
				Input.SetMouseButton(true);
				break;
			case "release":
				Input.SetMouseButton(false);
				break;
			case "drag":
				// Moves the pointer sideways by DX pixels without stepping a frame; the game sees
				// the move on the next frame that runs.
				Input.mousePosition += new Vector3(float.Parse(arg, CultureInfo.InvariantCulture), 0, 0);
				break;
			case "key":
				// Key names match KeyCode ignoring case; the key is down for exactly one frame and
				// is up again before Run returns.
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
				Input.SetKey(key, true);
				PlayerLoop.Frame();
				Input.SetKey(key, false);
				break;
			case "tap":
				Tap(arg);
				break;
			case "show":
				Show();
				break;
			case "quit":
				// Objects get OnApplicationQuit first, as on a real exit, and false tells the
				// caller to stop reading commands.
				PlayerLoop.SendAll("OnApplicationQuit", null);
				return false;
			default:
				output.WriteLine("unknown command: " + words[0]);
				break;
		}
		return true;
	}

	public static void Wait(float seconds)
	{
		// At least one frame always runs; if FrameTime were 0.02, wait 0.5 would run 25 frames and
		// wait 0 would run one.
		int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / PlayerLoop.FrameTime));
		for (int i = 0; i < frames; i++)
		{
			PlayerLoop.Frame();
		}
	}

	static IEnumerable<T> Active<T>() where T : Component
	{
		// FindObjectsOfType leaves out inactive objects, so hidden screens and their buttons are
		// not found.
		return UnityEngine.Object.FindObjectsOfType<T>();
	}

	/// <summary>Presses the active button of that name, when it can be pressed; a toggle of that name
	/// switches.</summary>
	public bool Tap(string name)
	{
		// A button wins over a toggle of the same name; a toggle is only switched when no such
		// button is active and the toggle is interactable.
		Button button = Active<Button>().FirstOrDefault(b => b.name == name);
		Toggle toggle = Active<Toggle>().FirstOrDefault(t => t.name == name);
		if (button == null && toggle != null && toggle.interactable)
		{
			toggle.isOn = !toggle.isOn;
			return true;
		}
		if (button == null)
		{
			output.WriteLine("no button " + name);
			return false;
		}
		if (!button.interactable)
		{
			output.WriteLine("button " + name + " cannot be pressed");
			return false;
		}
		button.onClick.Invoke();
		return true;
	}

	public void Show()
	{
		// The game-over type is added only outside the main menu.
		output.WriteLine("state: " + The.gameLogic.gameState + (The.gameLogic.gameState == GameState.MainMenu ? string.Empty : " (" + The.gameLogic.gameOverType + ")"));
		// LoadingScreen is not a MenuScreen, so it is added by hand while it is active.
		output.WriteLine("screens: " + string.Join(", ", Active<MenuScreen>().Select(s => s.name).Concat(The.guiControl.loadingScreen.activeInHierarchy ? new[] { "LoadingScreen" } : new string[0])));
		output.WriteLine("coins: " + Var.totalScore.ToString(CultureInfo.InvariantCulture) + "  gems: " + Var.secondCurrency + "  level: " + Var.startingLevel + "  boat: " + Var.selectedShipName);
		PlayerControl player = The.playerControl;
		RectTransform bar = The.guiControl.distanceSlider;
		// The bar shrinks through a negative right offset; with an area 500 wide and offsetMax.x
		// of -150, fill is 1 - 0.3, printed as 70%. Max(1, ...) keeps a zero-width area from
		// dividing by zero.
		float fill = 1f + bar.offsetMax.x / Mathf.Max(1f, The.guiControl.distanceFillArea.rect.width);
		output.WriteLine(string.Format(CultureInfo.InvariantCulture, "boat: z {0:F0} x {1:F1} height {2:F1} speed {3:F1}{4}{5}  distance bar: {6:P0}  place: {7}",
			player.transform.position.z, player.transform.position.x, player.transform.position.y, player.rb.velocity.z,
			player.inAir ? "  in the air" : string.Empty, player.crashed ? "  crashed" : string.Empty, fill, player.racePosition));
		output.WriteLine("texts:");
		foreach (Text text in Active<Text>())
		{
			if (!string.IsNullOrEmpty(text.text))
			{
				output.WriteLine("  " + text.name + ": " + text.text.Replace("\n", " / "));
			}
		}
		// Buttons that cannot be pressed are marked (off); toggles show their current state.
		output.WriteLine("buttons: " + string.Join(", ", Active<Button>().Select(b => b.interactable ? b.name : b.name + " (off)")
			.Concat(Active<Toggle>().Select(t => t.name + (t.isOn ? " [on]" : " [off]")))));
	}
}
