/*
 * Loads every enemy scene in the enemies folder once, then each physics frame spawns one random
 * enemy at the spawner while enabled, under the cap and with the area clear; kill count raises
 * both the cap and the range of enemy types.
 */
using Godot;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Spawner : Node2D
{
	// PATHS
	private const string ENEMIES_PATH = "res://Assets/Enemies";
	// EXPORT VARIABLES
	[Export]
	private uint maxEnemies;
	[Export]
	private PackedScene enemyScene;
	[Export]
	private Area2D area;
	[Export]
	private Node2D player;
	[Export]
	private bool isEnabled;
	// VARIABLES
	private List<PackedScene> enemies;

	// Called when the node enters the scene tree for the first time.
	public override void _Ready()
	{
		enemies = new List<PackedScene>();
		foreach (string s in DirAccess.GetFilesAt(ENEMIES_PATH))
		{
			// Exported builds list scenes with a .remap suffix, so trimming it keeps them
			// loadable.
			var filename = s.TrimSuffix(".remap");
			if (filename.GetExtension().Equals("tscn"))
			{
				PackedScene preload = ResourceLoader.Load<PackedScene>(ENEMIES_PATH + "/" + filename);
				enemies.Add(preload);
			}
		}
	}

	public override void _PhysicsProcess(double delta)
	{
		// Minus one leaves out one non-enemy child.
		if (isEnabled && (GetChildCount() - 1) < GetMaxEnemies() && area.GetOverlappingAreas().Count == 0)
		{
			Spawn();
		}
	}
	
	public uint GetMaxEnemies()
	{
		// Example: maxEnemies 5 and 250 kills gives 5 + 2 = 7, never above 100.
		return (uint)Math.Min(maxEnemies + Mathf.Floor((float)(((PlayerController)player).KillCount / 100)), 100); // 1 new enemy per 100 kills
	}


	public void Spawn()
	{
		var rand = new Random();
		// Upper bound is exclusive: at 1000 kills this is Next(0, 2), picking index 0 or 1; below
		// 500 kills Next(0, 0) returns 0.
		var index = rand.Next(Math.Min((int)(((PlayerController)player).KillCount / 1500), 1), Math.Min((int)(((PlayerController)player).KillCount / 500), enemies.Count)); // each 500 kills, new enemy
		var enemy = (Enemy)enemies[index].Instantiate();
		AddChild(enemy);
		enemy.Name = "Enemy" + GetChildCount().ToString();
		enemy.GlobalPosition = this.GlobalPosition;
		enemy.Target = player;
	}
}
