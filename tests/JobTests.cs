using System;
using System.IO;
using System.Linq;
using Godot;
using Xunit;

// Each job as a player plays it: the start's scenes, driven by its commands.
public class JobTests
{
	readonly SceneTree tree = Start.Open();

	static JobTests() => Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);

	/// <summary>
	/// Feeds each line of a multi-line string to Start.Command and returns everything written, one
	/// line per report.
	/// </summary>
	string Play(string commands)
	{
		var output = new StringWriter();
		foreach (var line in commands.Split('\n'))
			Start.Command(tree, line, output);
		return output.ToString();
	}

	/// <summary>
	/// Casts through object so any T compiles; a wrong type throws InvalidCastException and a
	/// missing path gives null.
	/// </summary>
	T Node<T>(string path) => (T)(object)tree.CurrentScene.GetNode(path);
	PlayerController Player => Node<PlayerController>("Player");
	Spawner Spawner => Node<Spawner>("Spawners/Spawner");
	/// <summary>
	/// Skips enemies set to Disabled; First throws when none is left.
	/// </summary>
	Enemy FirstEnemy => Spawner.GetChildren().OfType<Enemy>().First(enemy => enemy.ProcessMode != Godot.Node.ProcessModeEnum.Disabled);

	[Fact]
	public void TitleOpensOptionsGoesBackStartsAndQuits()
	{
		Play("click Menu/OptionsButton");
		Assert.True(Node<Control>("OptionsMenu").Visible && !Node<Control>("Menu").Visible);
		Play("click OptionsMenu/BackButton");
		Assert.True(!Node<Control>("OptionsMenu").Visible && Node<Control>("Menu").Visible);
		// Quit only sets ExitCode. Command keeps working, so the same tree can still start the
		// game.
		Play("click Menu/QuitButton");
		Assert.Equal(0, tree.ExitCode);
		Play("click Menu/StartButton");
		Assert.Equal("res://Scenes/main_scene.tscn", tree.CurrentScene.SceneFilePath);
	}

	[Fact]
	public void EveryWayOfWalkingIsFasterByTheSpeedBonus()
	{
		Play("click Menu/StartButton");
		Player.AddUpgrade(new SpeedUpgrade());
		// Ten frames of 1/60 s covering 55 units means 330 units per second with the speed
		// upgrade.
		Play("press move_right\nwait 10\nrelease move_right");
		Assert.Equal(55, Player.Position.X, 3);
		// Holding move with the mouse at (55, 300) walks toward it. After release the player keeps
		// going until it ends within 8 of y = 300, and a click inside that range leaves it there.
		Play("mouse 55 300\npress move\nwait 10");
		Assert.Equal(55, Player.Position.Y, 3);
		Play("release move\nwait 10");
		Assert.Equal(110, Player.Position.Y, 3);
		Play("wait 50");
		Assert.InRange(Player.Position.Y, 292, 308);
		Play("mouse 55 305\npress move\nrelease move\nwait 10");
		Assert.InRange(Player.Position.Y, 292, 308);
	}

	[Fact]
	public void TheSpawnerSpawnsUnderItsCapIntoAnEmptyArea()
	{
		Play("click Menu/StartButton\nwait 10");
		// The spawner's children include its SpawnArea, so 2 means one enemy and 6 means five, the
		// maxEnemies cap.
		Assert.Equal(2, Spawner.GetChildCount());
		Play("wait 150");
		Assert.Equal(6, Spawner.GetChildCount());
		Player.KillCount = 100;
		Play("wait 30");
		// With 100 kills, one enemy beyond the cap of five appears; with 1500, the next one
		// spawned has max health 60.
		Assert.Equal(7, Spawner.GetChildCount());
		Player.KillCount = 1500;
		Play("wait 1");
		Assert.Equal([30, 30, 30, 30, 30, 30, 60], Spawner.GetChildren().OfType<Enemy>().Select(enemy => enemy.HealthComponent.MaxHealth));
	}

	[Fact]
	public void EnemiesChaseStopAndHurtThePlayer()
	{
		Play("click Menu/StartButton\nwait 200");
		// Enemies halt about 30 from the player, inside the 36 at which hitbox (20) and hurtbox
		// (16) meet, so the player loses health.
		Assert.InRange(FirstEnemy.GlobalPosition.DistanceTo(Player.GlobalPosition), 29.5, 32);
		var screen = Play("show");
		Assert.InRange(Player.HealthComponent.HP, 80, 99);
		Assert.Contains($"HealthBar (HealthBar) {Player.HealthComponent.HP:0.#}/100", screen);
		// The Blood particles under the player's hurtbox report (0, 0) because the player has not
		// moved.
		Assert.Contains("Blood (GpuParticles2D) at (0, 0) emitting", screen);
	}

	[Fact]
	public void AFireworkExplodesOppositeTheMouseAndHurtsWhileArmed()
	{
		Play("click Menu/StartButton\nwait 100\nmouse -100 0\npress attack\nrelease attack\nwait 1");
		var hitbox = Node<Hitbox>("Player/ExplosionHitbox");
		Assert.True(Node<GpuParticles2D>("Player/Pivot/Firework").Emitting);
		// With the mouse at (-100, 0) the explosion lands at (80, 0), the opposite side at the
		// ExplosionPoint's distance from the Pivot.
		Assert.True(hitbox.GlobalPosition.DistanceTo(new Vector2(80, 0)) < 0.01);
		var enemy = FirstEnemy;
		Play("mouse 100 0\npress attack\nrelease attack\nwait 20");
		// A second attack toward (100, 0) within those 20 frames leaves the hitbox on the first
		// side, and it is not yet monitoring.
		Assert.True(!hitbox.Monitoring && hitbox.GlobalPosition.X > 79);
		// Waits frame by frame for the hitbox to switch on, then lets it hit for 6 frames, taking
		// the enemy from 30 to 20.
		while (!hitbox.Monitoring)
			Play("wait 1");
		Play("wait 6");
		Assert.Equal(20, enemy.HealthComponent.HP, 3);
		Play("wait 30");
		// Thirty frames later the hitbox is off again and that enemy has died, counting one kill.
		Assert.False(hitbox.Monitoring);
		Assert.Equal(1ul, Player.KillCount);
	}

	[Fact]
	public void ADyingEnemyCountsDropsItsOrbAndGoes()
	{
		Play("click Menu/StartButton\nwait 60");
		var enemy = FirstEnemy;
		var position = enemy.GlobalPosition;
		var hurtbox = Node<Hurtbox>("Spawners/Spawner/" + enemy.Name + "/Hurtbox");
		hurtbox.TakeDamage(30);
		// A hit before its area leaves physics kills it no more.
		hurtbox.TakeDamage(30);
		Assert.Equal(1ul, Player.KillCount);
		// The orb appears at the scene root where the enemy stood.
		Assert.Equal(position, tree.CurrentScene.GetChildren().OfType<ExperiencePoint>().Single().GlobalPosition);
		Assert.False(enemy.GetNode("Sprite2D") is CanvasItem { Visible: true });
		// The dead enemy stays in place for at least 6 frames and is detached from its parent
		// within 14.
		Play("wait 6");
		Assert.Equal(position, enemy.GlobalPosition);
		Play("wait 8");
		Assert.Null(enemy.GetParent());
	}

	[Fact]
	public void OrbsGiveExperienceAndALevelUpOffersUpgrades()
	{
		Play("click Menu/StartButton\nwait 150");
		FirstEnemy.HealthComponent.ApplyDamage(30);
		// Each orb holds 50 experience, half of the 100 needed for the first level.
		Assert.Contains("ExperienceBar (ExperienceBar) 50/100", Play("wait 1\nshow"));
		Play("wait 20");
		FirstEnemy.HealthComponent.ApplyDamage(30);
		Play("wait 1");
		// The second orb fills the bar: the tree pauses and the upgrade menu offers three choices.
		Assert.True(tree.Paused && Node<Control>("UpgradeMenu").Visible);
		var names = Enumerable.Range(1, 3).Select(i => Node<Button>($"UpgradeMenu/Buttons/Upgrade{i}").Text).ToList();
		Assert.All(names, name => Assert.Contains(name, new[] { "Damage", "Health", "Regeneration", "Speed" }));
		Play("click UpgradeMenu/Buttons/Upgrade1");
		Assert.True(!tree.Paused && !Node<Control>("UpgradeMenu").Visible);
		// Expected values after one pick: Damage raises AttackBonus to 150, Health raises
		// MaxHealth to 200, Regeneration raises it to 2.5, and Speed raises SpeedBonus to 30.
		Assert.Equal(names[0] switch { "Damage" => 150, "Health" => 200, "Regeneration" => 2.5f, _ => 30 },
			names[0] switch { "Damage" => Player.AttackBonus, "Health" => Player.HealthComponent.MaxHealth, "Regeneration" => Player.HealthComponent.Regeneration, _ => Player.SpeedBonus });
	}

	[Fact]
	public void PauseStopsTheGameUntilResumed()
	{
		// The release counts as just released only during the next frame, so "wait 1" is needed
		// for the pause to take effect.
		Play("click Menu/StartButton\nwait 10\npress pause\nrelease pause\nwait 1");
		Assert.True(tree.Paused && Node<Control>("PauseMenu").Visible);
		var position = FirstEnemy.GlobalPosition;
		Play("wait 10");
		Assert.Equal(position, FirstEnemy.GlobalPosition);
		// ResumeButton can be clicked while paused because Hidden made its menu WhenPaused.
		Play("click PauseMenu/ResumeButton\nwait 10");
		Assert.True(!tree.Paused && FirstEnemy.GlobalPosition != position);
		Play("press pause\nrelease pause\nwait 1\nclick PauseMenu/QuitButton");
		Assert.Equal(0, tree.ExitCode);
	}

	[Fact]
	public void DeathShowsTheScoreKeepsTheHighScoreAndRetries()
	{
		Play("click Menu/StartButton");
		Player.KillCount = 2;
		Node<LevelComponent>("Player/LevelComponent").AddExperience(30);
		Node<Hurtbox>("Player/Hurtbox").TakeDamage(100);
		// Taking 100 damage empties the player's 100 health at once, pausing the tree and showing
		// the game-over menu.
		Assert.True(tree.Paused && Node<Control>("GameOverMenu").Visible);
		Assert.Equal(("130", "130"), (Node<Label>("GameOverMenu/ScoreLabel").Text, Node<Label>("GameOverMenu/HighScoreLabel").Text));
		var next = new JobTests();
		next.Play("click Menu/StartButton");
		next.Node<Hurtbox>("Player/Hurtbox").TakeDamage(100);
		Assert.Equal(("0", "130"), (next.Node<Label>("GameOverMenu/ScoreLabel").Text, next.Node<Label>("GameOverMenu/HighScoreLabel").Text));
		next.Play("click GameOverMenu/QuitButton");
		Assert.Equal(0, next.tree.ExitCode);
		var scene = tree.CurrentScene;
		Play("click GameOverMenu/RetryButton");
		// Retry builds a new scene instance, unpaused and with full health.
		Assert.True(!tree.Paused && tree.CurrentScene != scene && Player.HealthComponent.HP == 100);
	}

	[Fact]
	public void WrongCommandsAreReportedAndTheStartGoesOn()
	{
		// While paused, the title buttons (Pausable by default) refuse clicks, and so does the
		// hidden options menu's Back button.
		tree.Paused = true;
		// "wait" with no count is reported as a bad command rather than thrown, and the later
		// commands still run.
		var screen = Play("click Menu/StartButton\nclick OptionsMenu/BackButton\nclick Menu/Nowhere\njump\nwait");
		Assert.Equal(["Menu/StartButton is hidden or paused and can't be clicked", "OptionsMenu/BackButton is hidden or paused and can't be clicked",
			"no button at Menu/Nowhere", "unknown command: jump", "bad command: wait"], screen.TrimEnd().Split(Environment.NewLine));
		tree.Paused = false;
		Play("click Menu/StartButton");
		Assert.Equal("res://Scenes/main_scene.tscn", tree.CurrentScene.SceneFilePath);
	}
}
