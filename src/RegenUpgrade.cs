/*
 * Raises a creature's health regeneration by 2.5 when applied and subtracts the same 2.5 when
 * removed.
 */
using Godot;

public partial class RegenUpgrade : UpgradeComponent
{
	public override void _Ready()
	{
		base._Ready();
	}
	public override void ApplyUpgrade(LivingCreature upgradee)
	{
		upgradee.HealthComponent.Regeneration += 2.5f;
	}
	public override void RemoveUpgrade(LivingCreature upgradee)
	{
		upgradee.HealthComponent.Regeneration -= 2.5f;
	}
}
