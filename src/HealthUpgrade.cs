/*
 * Apply adds 100 to maximum health and calls ApplyDamage(-100); removal subtracts 100 from the
 * maximum without calling ApplyDamage.
 */
using Godot;

public partial class HealthUpgrade : UpgradeComponent
{
	public override void _Ready()
	{
		base._Ready();
	}

	public override void ApplyUpgrade(LivingCreature upgradee)
	{
		upgradee.HealthComponent.MaxHealth += 100;
		upgradee.HealthComponent.ApplyDamage(-100);

	}
	
	public override void RemoveUpgrade(LivingCreature upgradee)
	{
		upgradee.HealthComponent.MaxHealth -= 100;
    }
}
