/*
 * Adds 30 to a creature's speed bonus when applied and takes 30 back when removed.
 */
using Godot;

public partial class SpeedUpgrade : UpgradeComponent
{
	public override void _Ready()
	{
		base._Ready();
	}
	public override void ApplyUpgrade(LivingCreature upgradee)
	{
		upgradee.SpeedBonus += 30;
	}
	public override void RemoveUpgrade(LivingCreature upgradee)
	{
		upgradee.SpeedBonus -= 30;
	}
}
