/*
 * Tracks health, emitting HealthChanged on every change, including each physics frame, and emits
 * Die on every hit that leaves health at or below zero.
 */
using Godot;

public partial class HealthComponent : Node
{
	[Signal]
	public delegate void HealthChangedEventHandler(float hp);
	[Signal]
	public delegate void DieEventHandler();

	[Export] private float maxHealth;
	private float hp;

	public float MaxHealth
	{
		get => maxHealth;
		set => maxHealth = value;
	}

	public float HP
	{
		get => hp;
		private set
		{
			hp = value;
			EmitSignal(SignalName.HealthChanged, hp);
		}
	}

	public bool IsRegenerating => Regeneration != 0;

	public float Regeneration { get; set; }

	public override void _Ready()
	{
		HP = maxHealth;
	}

	public override void _PhysicsProcess(double delta)
	{
		// Regeneration is per second: 2 at delta 0.5 adds 1, and the clamp also lifts negative
		// health back to 0.
		HP = Mathf.Clamp(HP + (float)(Regeneration * delta), 0, maxHealth);
	}

	public void ApplyDamage(float damage)
	{
		HP -= damage;
		if (HP <= 0)
		{
			EmitSignal(SignalName.Die);
		}
	}
}
