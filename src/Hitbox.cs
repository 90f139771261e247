/*
 * Each frame while monitoring, damages one overlapping creature's hurtbox, scaled by frame time
 * and the user's attack bonus.
 */
using System.Linq;
using Godot;

public partial class Hitbox : Area2D
{
	[Export]
	private float damage = 1;
	[Export]
	private LivingCreature user;

	public override void _Ready()
	{

	}

	public override void _Process(double delta)
	{
		if (Monitoring)
		{
			var areas = GetOverlappingAreas();
			if (areas.Count > 0)
			{
				// Only the first matching hurtbox is hit; damage 1, bonus 100 and delta 0.5 deal
				// 50.
				areas.OfType<Hurtbox>().FirstOrDefault((area) => area.GetParent() is LivingCreature)?.TakeDamage(100 * damage * (user.AttackBonus / 100f) * (float)delta);
			}
		}
	}
}
