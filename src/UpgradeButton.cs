/*
 * Button that instantiates a random upgrade scene from UpgradeComponents, shows its name and icon,
 * and when pressed gives it to Upgradee and emits Upgraded. CreateUpgrade must run before any
 * press.
 */
using Godot;
using System;
using System.Collections.Generic;

public partial class UpgradeButton : Button
{
	[Signal]
	public delegate void UpgradedEventHandler();

	private UpgradeComponent upgrade;

	public LivingCreature Upgradee { get; set; }
	public List<PackedScene> UpgradeComponents { get; set; }
	public override void _Ready()
	{
		this.Pressed += Upgrade;
	}

	public void CreateUpgrade()
	{
		Random dice = new();
        int diceRoll = dice.Next(this.UpgradeComponents.Count);

		upgrade = UpgradeComponents[diceRoll].Instantiate<UpgradeComponent>();

		// A firework rolled for a creature that already has one is removed from UpgradeComponents,
		// freed and rerolled once from the shortened list.
		if (upgrade is FireworkUpgrade && this.Upgradee.HasFirework)
		{
			UpgradeComponents.RemoveAt(diceRoll);
			upgrade.QueueFree();
            diceRoll = dice.Next(this.UpgradeComponents.Count);
			upgrade = UpgradeComponents[diceRoll].Instantiate<UpgradeComponent>();
        }

		AddChild(upgrade);

		this.Text = upgrade.UpgradeName;
		this.Icon = upgrade.UpgradeIcon;
    }

	public void RemoveUpgrade()
	{
		this.Text = "";
		this.upgrade.QueueFree();
	}

	public void Upgrade()
	{
		Upgradee.AddUpgrade(this.upgrade);
		this.EmitSignal(nameof(Upgraded));
    }
}
