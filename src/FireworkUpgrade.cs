/*
 * Turns a creature's firework flag on when applied and off when removed; repeated applies are not
 * counted.
 */
using Godot;

public partial class FireworkUpgrade : UpgradeComponent
{
	public override void _Ready()
	{
		base._Ready();
	}

	public override void ApplyUpgrade(LivingCreature upgradee)
	{
		upgradee.HasFirework = true;
	}
	
	public override void RemoveUpgrade(LivingCreature upgradee)
	{
		upgradee.HasFirework = false;
	}
}
