// Plays the engine's part: builds the scenes that the scripts name, opens the title scene, runs
// frames and takes commands on standard input.
using System;
using System.IO;
using Godot;

public static class Start
{
	/// <summary>
	/// Reads commands until the input ends or a command sets the tree's ExitCode; a run that ends
	/// with the input returns 0.
	/// </summary>
	public static int Main()
	{
		var tree = Open();
		string line;
		while (tree.ExitCode == null && (line = Console.ReadLine()) != null)
			Command(tree, line, Console.Out);
		return tree.ExitCode ?? 0;
	}

	public static SceneTree Open()
	{
		// ChangeSceneToFile loads the title scene by path from what these saves store, so they
		// must come first.
		SaveScenes();
		var tree = new SceneTree();
		tree.ChangeSceneToFile("res://Scenes/title_scene.tscn");
		// ChangeSceneToFile only queues the new scene's entry into the root. Without this Flush,
		// CurrentScene stays null and the first click or show would fail on it.
		tree.Flush();
		return tree;
	}

	/// <summary>
	/// Words are split on spaces with empty ones dropped, so "wait  3" and " wait 3" both run three
	/// frames. A missing argument or an unparsable number is reported as a bad command and the run
	/// goes on. Any other exception reaches the caller.
	/// </summary>
	public static void Command(SceneTree tree, string line, TextWriter output)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (words.Length > 0 ? words[0] : "")
			{
				case "press": Input.ActionPress(words[1]); break;
				case "release": Input.ActionRelease(words[1]); break;
				// Only records the position, which scripts read back through
				// GetGlobalMousePosition; float.Parse follows the current culture.
				case "mouse": tree.Root.WarpMouse(new Vector2(float.Parse(words[1]), float.Parse(words[2]))); break;
				case "wait":
					// A zero or negative count runs no frames. "wait 10" advances the game by
					// 10/60 of a second, since each frame passes FrameTime.
					for (var frame = int.Parse(words[1]); frame > 0; frame--)
						tree.RunFrame();
					break;
				case "click": Click(tree, words[1], output); break;
				case "show":
					output.WriteLine(tree.CurrentScene.SceneFilePath + (tree.Paused ? " paused" : ""));
					Show(tree.CurrentScene, 0, output);
					break;
				case "": break;
				default: output.WriteLine($"unknown command: {line}"); break;
			}
		}
		catch (Exception error) when (error is FormatException or IndexOutOfRangeException)
		{
			// For example, "wait" lacks words[1] and "wait x" fails int.Parse; both end here.
			output.WriteLine($"bad command: {line}");
		}
	}

	/// <summary>
	/// Clicks as a player could. The node must be a Button, visible through all its ancestors, and
	/// allowed to process in the current pause state. So a title button is refused while the tree
	/// is paused, and a button under a WhenPaused menu works only then. A missing path gives null,
	/// which fails the pattern.
	/// </summary>
	static void Click(SceneTree tree, string path, TextWriter output)
	{
		if (tree.CurrentScene.GetNode(path) is not Button button)
			output.WriteLine($"no button at {path}");
		else if (!button.IsVisibleInTree() || !button.CanProcess())
			output.WriteLine($"{path} is hidden or paused and can't be clicked");
		else
		{
			button.EmitSignal("pressed");
			// A press can defer work such as a scene change; flushing applies it before the next
			// command.
			tree.Flush();
		}
	}

	/// <summary>
	/// Writes each visible CanvasItem, indented two spaces per depth, with its position, text or
	/// bar value. A hidden item cuts off its whole subtree. Nodes that are not CanvasItems, such as
	/// timers or the Upgrades holder, print nothing but still pass their children one level deeper.
	/// </summary>
	static void Show(Node node, int depth, TextWriter output)
	{
		if (node is CanvasItem { Visible: false })
			return;
		// Case order matters: an emitting GpuParticles2D is also a Node2D, so it must come first,
		// and one that is not emitting prints as a plain Node2D. A bar with Value 87.5 and
		// MaxValue 100 prints " 87.5/100".
		if (node is CanvasItem)
			output.WriteLine(new string(' ', depth * 2) + $"{node.Name} ({node.GetType().Name})" + node switch
			{
				GpuParticles2D { Emitting: true } particles => $" at {particles.GlobalPosition} emitting",
				Node2D node2D => $" at {node2D.GlobalPosition}",
				Label label => $" \"{label.Text}\"",
				Button button => $" \"{button.Text}\"",
				TextureProgressBar bar => $" {bar.Value:0.#}/{bar.MaxValue}",
				_ => "",
			});
		foreach (var child in node.GetChildren())
			Show(child, depth + 1, output);
	}

	/// <summary>
	/// Names the node before attaching it so that GetNode paths and show find it, and returns it
	/// with its own type so calls can chain.
	/// </summary>
	static T Add<T>(Node parent, string name, T node) where T : Node
	{
		node.Name = name;
		parent.AddChild(node);
		return node;
	}

	// As a scene file sets an [Export] member.
	static T With<T>(this T node, string member, object value) where T : Node
	{
		// Throws MissingMemberException when no field or property of that name exists on the type
		// or its bases, so a misspelt member fails while the scene is built.
		node.Set(member, value);
		return node;
	}

	/// <summary>
	/// Gives the area a single circle shape. One area reports another only when its mask shares a
	/// bit with the other's layer and the centres are closer than the sum of the radii. Here layer
	/// 1 is the player's hurtbox, 2 the enemies' hurtboxes and 4 experience points, so an enemy
	/// hitbox (mask 1, radius 20) reaches the player once the centres are within 20 + 16 = 36.
	/// </summary>
	static T Area<T>(Node parent, string name, T area, uint layer, uint mask, float radius) where T : Area2D
	{
		area.CollisionLayer = layer;
		area.CollisionMask = mask;
		Add(Add(parent, name, area), "CollisionShape2D", new CollisionShape2D { Shape = new CircleShape2D { Radius = radius } });
		return area;
	}

	/// <summary>
	/// With mask 0 the hurtbox never detects anything itself; it is only found by areas whose mask
	/// includes its layer. The Blood particles are its child, so they sit at the creature's
	/// position.
	/// </summary>
	static Hurtbox AddHurtbox(Node creature, uint layer, HealthComponent health)
	{
		var hurtbox = Area(creature, "Hurtbox", new Hurtbox(), layer, 0, 16).With("healthComponent", health);
		return hurtbox.With("bloodSplatterParticle", Add(hurtbox, "Blood", new GpuParticles2D()));
	}

	/// <summary>
	/// Hides a menu and lets it process only while the tree is paused, so its buttons can be
	/// clicked exactly then.
	/// </summary>
	static T Hidden<T>(T menu) where T : Control
	{
		menu.Visible = false;
		menu.ProcessMode = Node.ProcessModeEnum.WhenPaused;
		return menu;
	}

	/// <summary>
	/// The PackedScene keeps the builder, not a node tree, so every Instantiate calls it again and
	/// yields fresh nodes. A second Save to the same path replaces the first.
	/// </summary>
	static void Save(string path, Func<Node> build) => ResourceSaver.Save(new PackedScene(build), path);

	static void SaveScenes()
	{
		Save("res://Scenes/title_scene.tscn", TitleScene);
		Save("res://Scenes/main_scene.tscn", MainScene);
		Save("res://Assets/experience_point.tscn", () =>
		{
			var point = new ExperiencePoint { Name = "ExperiencePoint" }.With("ExperienceValue", 50u);
			Area(point, "Area2D", new Area2D(), 4, 0, 8);
			return point;
		});
		// The two enemy kinds differ only in maximum health, 30 and 60.
		Save("res://Assets/Enemies/enemy_a.tscn", () => Enemy(30));
		Save("res://Assets/Enemies/enemy_b.tscn", () => Enemy(60));
		Save("res://Assets/UpgradeComponents/damage_upgrade.tscn", () => new DamageUpgrade().With("UpgradeName", "Damage"));
		Save("res://Assets/UpgradeComponents/firework_upgrade.tscn", () => new FireworkUpgrade().With("UpgradeName", "Firework"));
		Save("res://Assets/UpgradeComponents/health_upgrade.tscn", () => new HealthUpgrade().With("UpgradeName", "Health"));
		Save("res://Assets/UpgradeComponents/regen_upgrade.tscn", () => new RegenUpgrade().With("UpgradeName", "Regeneration"));
		Save("res://Assets/UpgradeComponents/speed_upgrade.tscn", () => new SpeedUpgrade().With("UpgradeName", "Speed"));
	}

	/// <summary>
	/// Options and Back are plain Buttons wired here to the options menu's Open and Close;
	/// menuContainer hands it the main menu.
	/// </summary>
	static Node TitleScene()
	{
		var title = new Control { Name = "Title" };
		var menu = Add(title, "Menu", new VBoxContainer());
		Add(menu, "StartButton", new StartButton { Text = "Start" });
		var options = Add(menu, "OptionsButton", new Button { Text = "Options" });
		Add(menu, "QuitButton", new QuitButton { Text = "Quit" });
		var optionsMenu = Add(title, "OptionsMenu", new OptionsMenu { Visible = false }).With("menuContainer", menu);
		options.Pressed += optionsMenu.Open;
		Add(optionsMenu, "BackButton", new Button { Text = "Back" }).Pressed += optionsMenu.Close;
		return title;
	}

	/// <summary>
	/// Runs at each instantiation, so every enemy gets its own health, areas and sprite. The
	/// experience scene is looked up then, after SaveScenes has stored it.
	/// </summary>
	static Node Enemy(float maxHealth)
	{
		var enemy = new Enemy { Name = "Enemy" };
		var health = Add(enemy, "HealthComponent", new HealthComponent()).With("maxHealth", maxHealth);
		AddHurtbox(enemy, 2, health);
		Area(enemy, "Hitbox", new Hitbox(), 0, 1, 20).With("damage", 0.1f).With("user", enemy);
		return enemy.With("healthComponent", health)
			.With("experienceScene", ResourceLoader.Load<PackedScene>("res://Assets/experience_point.tscn"))
			.With("sprite", Add(enemy, "Sprite2D", new Sprite2D()));
	}

	/// <summary>
	/// Assembles the player and its components, a spawner, the bars and three menus hidden until
	/// paused, then wires the exported members by name.
	/// </summary>
	static Node MainScene()
	{
		var main = new Node2D { Name = "Main" };
		var player = Add(main, "Player", new PlayerController());
		var health = Add(player, "HealthComponent", new HealthComponent()).With("maxHealth", 100f);
		var level = Add(player, "LevelComponent", new LevelComponent());
		AddHurtbox(player, 1, health).With("levelComponent", level);
		Area(player, "ItemPickupArea", new ItemPickupArea(), 0, 4, 32).With("levelComponent", level);
		var upgrades = Add(player, "Upgrades", new Node());
		Add(upgrades, "FireworkUpgrade", new FireworkUpgrade());
		var pivot = Add(player, "Pivot", new Node2D());
		// Mask 2 targets enemy hurtboxes. The hitbox starts with Monitoring off, so it hits
		// nothing until switched on.
		var hitbox = Area(player, "ExplosionHitbox", new Hitbox { Monitoring = false }, 0, 2, 60).With("damage", 1f).With("user", player);
		Add(player, "Camera2D", new Camera2D());
		// The explosion point sits 80 units along the Pivot's local up axis, so its global
		// position follows the Pivot's rotation.
		player.With("healthComponent", health).With("upgrades", upgrades).With("explosionHitbox", hitbox)
			.With("fireworkParticle", Add(pivot, "Firework", new GpuParticles2D { OneShot = true, Lifetime = 1 }))
			.With("explosionPositionNode", Add(pivot, "ExplosionPoint", new Node2D { Position = new Vector2(0, -80) }))
			.With("particleTimer", Add(player, "ParticleTimer", new Timer { WaitTime = 1, OneShot = true }))
			.With("explosionTimer", Add(player, "ExplosionTimer", new Timer { WaitTime = 0.5, OneShot = true }));

		// The spawn area sees enemy hurtboxes (mask 2) whose centres are within 24 + 16 = 40 of
		// the spawner's.
		var spawner = Add(Add(main, "Spawners", new Node2D()), "Spawner", new Spawner { Position = new Vector2(400, 0) });
		spawner.With("maxEnemies", 5u).With("isEnabled", true).With("player", player).With("area", Area(spawner, "SpawnArea", new Area2D(), 0, 2, 24));

		Add(main, "HealthBar", new HealthBar()).With("healthComponent", health);
		Add(main, "ExperienceBar", new ExperienceBar()).With("levelComponent", level);
		var upgradeMenu = Add(main, "UpgradeMenu", Hidden(new UpgradeMenu())).With("upgradee", player).With("levelComponent", level);
		var buttons = Add(upgradeMenu, "Buttons", new VBoxContainer());
		upgradeMenu.With("upgradeButtonContainer", buttons);
		// Three buttons, which the tests reach as Upgrade1 to Upgrade3.
		for (var i = 1; i <= 3; i++)
			Add(buttons, $"Upgrade{i}", new UpgradeButton());

		var pauseMenu = Add(main, "PauseMenu", Hidden(new PauseMenu()));
		Add(pauseMenu, "ResumeButton", new Button { Text = "Resume" }).Pressed += pauseMenu.Close;
		Add(pauseMenu, "QuitButton", new QuitButton { Text = "Quit" });
		var gameOverMenu = Add(main, "GameOverMenu", Hidden(new GameOverMenu())).With("levelComponent", level);
		gameOverMenu.With("highScoreLabel", Add(gameOverMenu, "HighScoreLabel", new Label()))
			.With("scoreLabel", Add(gameOverMenu, "ScoreLabel", new Label()));
		Add(gameOverMenu, "RetryButton", new RetryButton { Text = "Retry" });
		Add(gameOverMenu, "QuitButton", new QuitButton { Text = "Quit" });
		player.With("gameOverMenu", gameOverMenu).With("pauseMenu", pauseMenu);
		return main;
	}
}
