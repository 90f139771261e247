/*
 * Tests the level, health and upgrade rules, each building a fresh SceneTree and adding the
 * component under its root before exercising it. The level and health tests record events through
 * handlers, and the upgrade theory checks each stat before, during and after an upgrade.
 */
using System;
using System.Collections.Generic;
using Godot;
using Xunit;

// Input is global, as in the engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests
{
	[Fact]
	public void ExperienceAddsUpAndLevelsRiseAt100Then400Then900()
	{
		var levelComponent = new LevelComponent();
		new SceneTree().Root.AddChild(levelComponent);
		var levels = new List<int>();
		uint shown = 0;
		levelComponent.LevelUp += levels.Add;
		levelComponent.ExperienceGained += experience => shown = experience;
		// Running totals are 99, 100, 399, 400 and 900, so the thresholds 100, 400 and 900 are
		// each crossed once, giving levels 1, 2 and 3.
		foreach (var amount in new uint[] { 99, 1, 299, 1, 500 })
			levelComponent.AddExperience(amount);
		Assert.Equal([1, 2, 3], levels);
		Assert.Equal(900u, shown);
		// After 900 the next requirement is 1600, continuing 100 times the square of the next
		// level.
		Assert.Equal(1600, levelComponent.LevelUpRequirement);
	}

	[Fact]
	public void DamageDiesAtZeroAndRegenerationIsPerSecondUpToTheMaximum()
	{
		var tree = new SceneTree();
		var health = new HealthComponent();
		health.Set("maxHealth", 100f);
		tree.Root.AddChild(health);
		var deaths = 0;
		health.Die += () => deaths++;
		health.ApplyDamage(60);
		Assert.Equal((40f, 0), (health.HP, deaths));
		health.Regeneration = 6;
		for (var frame = 0; frame < 60; frame++)
			tree.RunFrame();
		// Sixty frames add 6, so each frame adds 0.1, or six per second over a sixtieth of a
		// second.
		Assert.Equal(46, health.HP, 3);
		health.ApplyDamage(46);
		Assert.Equal(1, deaths);
		// Regeneration keeps running after death and stops at the 100 maximum.
		health.Regeneration = 600;
		for (var frame = 0; frame < 60; frame++)
			tree.RunFrame();
		Assert.Equal(100f, health.HP);
	}

	/// <summary>
	/// Each row gives an upgrade, a reader for the stat it changes, and the expected bonus.
	/// </summary>
	public static TheoryData<UpgradeComponent, Func<LivingCreature, float>, float> Upgrades => new()
	{
		{ new DamageUpgrade(), creature => creature.AttackBonus, 50 },
		{ new FireworkUpgrade(), creature => creature.HasFirework ? 1 : 0, 1 },
		{ new HealthUpgrade(), creature => creature.HealthComponent.MaxHealth, 100 },
		{ new RegenUpgrade(), creature => creature.HealthComponent.Regeneration, 2.5f },
		{ new SpeedUpgrade(), creature => creature.SpeedBonus, 30 },
	};

	[Theory, MemberData(nameof(Upgrades))]
	public void AnUpgradeAddsItsBonusAndRemovingItTakesItBack(UpgradeComponent upgrade, Func<LivingCreature, float> stat, float bonus)
	{
		var creature = new LivingCreature();
		var health = new HealthComponent();
		var upgrades = new Node();
		health.Set("maxHealth", 100f);
		creature.AddChild(health);
		creature.AddChild(upgrades);
		creature.Set("healthComponent", health);
		creature.Set("upgrades", upgrades);
		new SceneTree().Root.AddChild(creature);
		var before = stat(creature);
		creature.AddUpgrade(upgrade);
		Assert.Equal(before + bonus, stat(creature));
		// Adding an upgrade moves it under the creature's upgrades node.
		Assert.Same(upgrades, upgrade.GetParent());
		creature.RemoveUpgrade(upgrade);
		Assert.Equal(before, stat(creature));
	}
}
