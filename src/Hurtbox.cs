/*
 * Passes damage to the health component and shows a short blood splatter burst.
 */
using Godot;

public partial class Hurtbox : Area2D
{
	[Export]
	private HealthComponent healthComponent;
	[Export]
	private LevelComponent levelComponent;
	[Export]
	private GpuParticles2D bloodSplatterParticle;

	public void TakeDamage(float damage)
	{
		healthComponent.ApplyDamage(damage);
		// Skipping while emitting keeps one timer at a time; it stops emission after 0.25 s and
		// frees itself.
		if (!bloodSplatterParticle.Emitting)
		{
			var timer = new Timer() { WaitTime = 0.25, OneShot = true };
			bloodSplatterParticle.AddChild(timer);
			timer.Timeout += () =>
			{
				bloodSplatterParticle.Emitting = false;
				timer.QueueFree();
			};
			timer.Start();
			bloodSplatterParticle.Emitting = true;
		}
	}
}
