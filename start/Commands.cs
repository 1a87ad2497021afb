// The start's commands: what a player does and sees, typed one per line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Commands
{
	/// <summary>Runs one command line; false ends the program.</summary>
	public static bool Execute(string line, TextWriter output)
	{
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0 || words[0].StartsWith("#"))
			return true;
		switch(words[0])
		{
		case "quit":
			return false;
		case "frames":
			EngineHost.RunFrames(words.Length > 1 ? int.Parse(words[1]) : 1);
			break;
		case "click":
			Click(string.Join(" ", words.Skip(1)), output);
			break;
		case "key":
			EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
			EngineHost.RunFrames(2);
			break;
		case "touch":
			Drag(new List<Vector2> { new Vector2(float.Parse(words[1]), float.Parse(words[2])) });
			break;
		case "tap":
			Tap(words.Skip(1).Select(int.Parse).ToArray(), output);
			break;
		case "show":
			Show(output);
			break;
		default:
			output.WriteLine("unknown command: " + words[0]);
			break;
		}
		return true;
	}

	static void Click(string name, TextWriter output)
	{
		// the newest of that name: a popup's button before the screen's under it
		GameObject button = UnityEngine.Object.FindObjectsOfType<GameObject>().LastOrDefault(g => g.name == name && g.activeInHierarchy);
		// `click NAME TEXT`: of several of that name, the one whose parent holds a label with that text (a list's cell)
		int space = name.IndexOf(' ');
		if(button == null && space > 0)
			button = UnityEngine.Object.FindObjectsOfType<GameObject>().LastOrDefault(g => g.name == name.Substring(0, space) && g.activeInHierarchy && g.transform.parent != null
				&& g.transform.parent.GetComponentsInChildren<UILabel>().Any(label => label.text == name.Substring(space + 1)));
		if(button == null)
		{
			// else a button the scripts draw with the immediate-mode GUI (OnGUI), found by its text
			if(!EngineHost.PressGUIButton(name))
				output.WriteLine("no active object named " + name);
			else
				EngineHost.RunFrames(2);
			return;
		}
		// as a touch on it: NGUI buttons run their onClick, dfGUI controls raise Click
		foreach(UIButton nguiButton in button.GetComponents<UIButton>())
			nguiButton.Click();
		foreach(dfControl control in button.GetComponents<dfControl>())
			control.DoClick();
		EngineHost.RunFrames(2);
	}

	/// <summary>Board input: the finger goes down on the first cell, moves over the others and lifts on the last.</summary>
	static void Tap(int[] cells, TextWriter output)
	{
		if(CoreGameplay.Instance == null || cells.Length < 2 || cells.Length % 2 != 0)
		{
			output.WriteLine("tap needs the board and COLUMN ROW pairs");
			return;
		}
		var points = new List<Vector2>();
		for(int i = 0; i < cells.Length; i += 2)
		{
			GridElementContainer container = CoreGameplay.Instance.Grid.GetContainer(cells[i], cells[i + 1]);
			if(container == null)
			{
				output.WriteLine("no cell " + cells[i] + " " + cells[i + 1]);
				return;
			}
			// inverse of GridElementContainer.IsInVisual: the screen height spans 2 units, centred on the screen
			points.Add(new Vector2(container.VisualX * Screen.height / 2f + Screen.width / 2f, container.VisualY * Screen.height / 2f + Screen.height / 2f));
		}
		Drag(points);
	}

	static void Drag(List<Vector2> points)
	{
		EngineHost.Touch(points[0], TouchPhase.Began);
		EngineHost.RunFrames(2);
		for(int i = 1; i < points.Count; i++)
		{
			EngineHost.Touch(points[i], TouchPhase.Moved);
			EngineHost.RunFrames(2);
		}
		EngineHost.Touch(points[points.Count - 1], TouchPhase.Ended);
		EngineHost.RunFrames(2);
	}

	static void Show(TextWriter output)
	{
		output.WriteLine("scene: " + Application.loadedLevelName + " (loaded: " + string.Join(", ", Galvomex.LoadSceneHelper.Instance.LoadedScenes) + ")");
		ShowBoard(output);
		foreach(UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
			ShowText(label, label.text, output);
		foreach(dfLabel label in UnityEngine.Object.FindObjectsOfType<dfLabel>())
			ShowText(label, label.Text, output);
		foreach(dfButton button in UnityEngine.Object.FindObjectsOfType<dfButton>())
			ShowText(button, button.Text, output);
		foreach(tk2dTextMesh mesh in UnityEngine.Object.FindObjectsOfType<tk2dTextMesh>())
			ShowText(mesh, mesh.text, output);
		// the world map's level icons (a lock or an open level)
		IEnumerable<WorldmapLevel> levels = UnityEngine.Object.FindObjectsOfType<WorldmapLevel>().Where(l => l.gameObject.activeInHierarchy).OrderBy(l => l.ID);
		if(levels.Any())
			output.WriteLine("  levels: " + string.Join(", ", levels.Select(l => l.ID + " " + l.UnlockedState)));
		// what a click can reach, by the names that the click command takes
		IEnumerable<Component> buttons = UnityEngine.Object.FindObjectsOfType<UIButton>().Where(b => b.isEnabled).Cast<Component>().Concat(UnityEngine.Object.FindObjectsOfType<dfButton>());
		output.WriteLine("  buttons: " + string.Join(", ", buttons.Where(b => b.gameObject.activeInHierarchy).Select(b => b.name).Distinct()));
	}

	/// <summary>The board as the player sees it, top row first: each cell's colour initial, then 'b' after a burn block, 'k' after a killer block,
	/// '*' after another block that isn't a plain coloured one ('.' for an empty cell), then 'i' for ice, 'p' for plating, 'f' for a burned field on it.</summary>
	static void ShowBoard(TextWriter output)
	{
		if(CoreGameplay.Instance == null || !CoreGameplay.Instance.Grid.Initialized)
			return;
		LevelDataProvider level = CoreGameplay.Instance.LevelDataProvider;
		for(int y = level.Rows - 1; y >= 0; y--)
		{
			var cells = new List<string>();
			for(int x = 0; x < level.Columns; x++)
			{
				Block block = CoreGameplay.Instance.Grid.GetBlock(x, y);
				GridElementContainer container = CoreGameplay.Instance.Grid.GetContainer(x, y);
				cells.Add((block == null || block.Color == null ? "." : block.Color.Color.ToString().Substring(0, 1) + (block.Behaviour is ColoredBlockBehaviour ? "" : block.Behaviour is BurnBehaviour ? "b" : block.Behaviour is KillerBlockBehaviour ? "k" : "*"))
					+ (container.ContainsGridElement(typeof(IceGridElement)) ? "i" : "") + (container.ContainsGridElement(typeof(PlatingGridElement)) ? "p" : "") + (container.ContainsGridElement(typeof(BurnGridElement)) ? "f" : ""));
			}
			output.WriteLine("  row " + y + ": " + string.Join(" ", cells));
		}
	}

	static void ShowText(Component widget, string text, TextWriter output)
	{
		if(widget.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text))
			output.WriteLine("  " + widget.name + ": " + text);
	}
}
