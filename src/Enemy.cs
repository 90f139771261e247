/*
 * Chases the target each physics frame and, on death, credits the target with a kill, drops an
 * experience scene, hides itself and frees itself 0.2 seconds later.
 */
using Godot;

public partial class Enemy : LivingCreature
{
	public const float Speed = 150.0f;

	[Export] private Node2D target;
	[Export] private PackedScene experienceScene;
	[Export] private Sprite2D sprite;


	public Node2D Target
	{
		get => target;
		set => target = value;
	}

	public override void _PhysicsProcess(double delta)
	{
		var velocity = Velocity;
		var directionVector = target.GlobalPosition - GlobalPosition;

		// Beyond 32 units it moves at full speed; closer in, each axis slows by up to 150 per
		// frame, so a velocity of 120 stops at once.
		if (GlobalPosition.DistanceTo(target.GlobalPosition) >= 32)
		{
			velocity = directionVector.Normalized() * (Speed + SpeedBonus);
		}
		else
		{
			velocity.X = Mathf.MoveToward(Velocity.X, 0, Speed);
			velocity.Y = Mathf.MoveToward(Velocity.Y, 0, Speed);
		}

		Velocity = velocity;
		MoveAndSlide();
	}

	public override void Die()
	{
		// Hits can land again before its area leaves physics; a dying enemy dies once.
		if (ProcessMode == ProcessModeEnum.Disabled) return;
		((PlayerController)target).KillCount++;
		
		var experience = experienceScene.Instantiate<Node2D>();
		// Added three levels up so the experience outlives this enemy.
		GetParent().GetParent().GetParent().AddChild(experience);
		experience.GlobalPosition = GlobalPosition;

		sprite.Visible = false;

		Timer timer = new()
		{
			WaitTime = 0.2f,
			OneShot = true
		};
		
		AddChild(timer);
		timer.Timeout += base.Die;
		timer.Start();
		
		// Without Pausable, the timer would inherit Disabled and never fire.
		timer.ProcessMode = ProcessModeEnum.Pausable;
		ProcessMode = ProcessModeEnum.Disabled;
	}
}
