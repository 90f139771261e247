/*
 * Adds 50 to a creature's attack bonus on apply and subtracts the same 50 on removal.
 */
using Godot;

public partial class DamageUpgrade : UpgradeComponent
{
	public override void _Ready()
	{
		base._Ready();
	}

	public override void ApplyUpgrade(LivingCreature upgradee)
	{
		upgradee.AttackBonus += 50;
    }
	
	public override void RemoveUpgrade(LivingCreature upgradee)
	{
		upgradee.AttackBonus -= 50;
    }
}
