using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class Scratch
{
	readonly ITestOutputHelper o;
	public Scratch(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Run()
	{
		Fresh.Start();
		EngineHost.PersistentDataPath = Directory.CreateTempSubdirectory("jobs").FullName;
		var server = new GameServerStub.Server();
		Priberen.MobileFramework.PMF.ServerAddress = "http://127.0.0.1:" + server.Start(0) + "/";
		var w = new StringWriter();
		Program.Boot();
		foreach (string line in File.ReadAllLines("/tmp/jm-scratch.txt"))
		{
			if (line == "dump") { Dump(w); continue; }
			if (line.StartsWith("paint")) { var a = line.Split(' '); for (int i = 2; i < a.Length; i += 2) ColoredBlockBehaviour.ApplyColor(int.Parse(a[i]), int.Parse(a[i + 1]), a[1]); continue; }
			if (line.StartsWith("probe")) { Probe(w, line.Split(' ').Skip(1).Select(int.Parse).ToArray()); continue; }
			w.WriteLine("> " + line);
			Commands.Execute(line, w);
		}
		o.WriteLine(w.ToString());
		server.Stop();
	}

	void Probe(TextWriter w, int[] cells)
	{
		var g = CoreGameplay.Instance;
		for (int i = 0; i < cells.Length; i += 2)
		{
			var c = g.Grid.GetContainer(cells[i], cells[i + 1]);
			var p = new Vector2(c.VisualX * Screen.height / 2f + Screen.width / 2f, c.VisualY * Screen.height / 2f + Screen.height / 2f);
			EngineHost.Touch(p, i == 0 ? TouchPhase.Began : TouchPhase.Moved);
			EngineHost.Frame(); EngineHost.Frame();
			w.WriteLine("p " + p + " istab " + g.Input.IsTab + " sel " + string.Join(",", g.Logic.BlockSelection.CurrentlySelected.Select(b => b.BlockPositioner.BoardX + "/" + b.BlockPositioner.BoardY)) + " dism.locked " + g.Logic.Dismantler.Locked);
		}
		EngineHost.Touch(Input.mousePosition, TouchPhase.Ended);
		EngineHost.Frame(); EngineHost.Frame();
	}

	void Dump(TextWriter w)
	{
		var g = CoreGameplay.Instance;
		if (g == null) { w.WriteLine("no game"); return; }
		for (int y = g.LevelDataProvider.Rows - 1; y >= 0; y--)
		{
			string row = "";
			for (int x = 0; x < g.LevelDataProvider.Columns; x++) { var b = g.Grid.GetBlock(x, y); row += (b == null ? "--" : b.Behaviour.GetType().Name.Substring(0, 2) + (b.Color != null ? b.Color.Color.ToString().Substring(0, 1) : "?")) + " "; }
			w.WriteLine(row);
		}
		w.WriteLine("lockinput " + g.Input.LockInput + " sel.lock " + g.Logic.BlockSelection.Lock + " timescale " + g.CustomTime.Logic.TimeScale + " selected " + g.Logic.BlockSelection.CurrentlySelected.Count());
		var e = CombatHandler.Instance.Enemies.Current; var a = CombatHandler.Instance.Avatar;
		w.WriteLine("enemy " + (e == null ? "none" : e.HitPoints + "/" + e.MaxHitPoints) + " avatar " + a.HitPoints + "/" + a.MaxHitPoints + " score " + ScoreHandler.Instance.Score + " fever " + GameStateHandler.Instance.FeverTime.Fever + " water " + GameStateHandler.Instance.FeverTime.WaterHeight + " splash " + GameStateHandler.Instance.SplashTime.Running + " screen " + Screen.width + "x" + Screen.height);
	}
}
