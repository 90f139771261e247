/*
 * Drives the player every physics frame: it moves toward the held mouse, by keys, or along a path
 * set on release, launches a firework away from the cursor when attack is released, and opens the
 * pause menu. explosionTimer enables the explosion hitbox, and particleTimer disables it and
 * rearms firing. Dying opens the game-over menu.
 */
using Godot;

public partial class PlayerController : LivingCreature
{
    public const float Speed = 300.0f;
    [Export] GpuParticles2D fireworkParticle;
    [Export] Timer particleTimer;
    [Export] Timer explosionTimer;
    [Export] Hitbox explosionHitbox;
    [Export] Node2D explosionPositionNode;
    /// <summary>
    /// Cleared on firing and set again only when particleTimer ends, allowing one shot per cycle.
    /// </summary>
    bool canEmit = true;
    [Export] GameOverMenu gameOverMenu;
    [Export] PauseMenu pauseMenu;
    public ulong KillCount { get; set; }

    public override void _Ready()
    {
        base._Ready();
        HealthComponent.Die += gameOverMenu.Open;
        particleTimer.Timeout += () =>
        {
            explosionHitbox.Monitoring = false;
            canEmit = true;
        };
        explosionTimer.Timeout += () =>
        {
            explosionHitbox.Monitoring = true;
        };
    }
    private Vector2 pathingLocation;
    private bool isPathing = false;
    public override void _PhysicsProcess(double delta)
    {
        var mousePos = GetViewport().GetCamera2D().GetGlobalMousePosition(); // get world mouse position
        var mouseDir = (mousePos - GlobalPosition); // get the direction of target based on mouse - position
        Move(mousePos, mouseDir);

        if (HasFirework)
        {
            if (Input.IsActionPressed("attack")) // while we hold attack
            {
                ShowAttackArea(mouseDir.Normalized());
            }
            if (Input.IsActionJustReleased("attack") && canEmit) // upon release
            {
                Attack(-mouseDir.Normalized());
            }
        }
        if (Input.IsActionJustReleased("pause"))
        {
            pauseMenu.Open();
        }
    }
    void Move(Vector2 mousePos, Vector2 mouseDir)
    {
        var velocity = new Vector2();

        if (Input.IsActionPressed("move"))
        {
            velocity = mouseDir;
        }
        else
        {
            // Keys are read only when move is not held; -1 uses the actions' own deadzones.
            velocity = Input.GetVector("move_left", "move_right", "move_up", "move_down", -1);
        }


        if (velocity != Vector2.Zero)
        {
            isPathing = false;
            // The bonus adds to base speed, so 300 plus a 50 bonus gives a vector of length 350.
            velocity = velocity.Normalized() * (Speed + SpeedBonus);
        }
        else
        {
            // flip to 0 if we are not holding
            velocity.X = Mathf.MoveToward(Velocity.X, 0, Speed);
            velocity.Y = Mathf.MoveToward(Velocity.Y, 0, Speed);
        }



        if (Input.IsActionJustReleased("move"))
        {
            pathingLocation = mousePos;
            // Paths to points within 8 units of the player are not started.
            isPathing = pathingLocation.DistanceTo(GlobalPosition) > 8f;
        }
        // Any nonzero input already cleared isPathing above, so steering overrides the path.
        if (isPathing)
        {
            // pathing to node
            velocity = (pathingLocation - GlobalPosition).Normalized() * (Speed + SpeedBonus);
            isPathing = pathingLocation.DistanceTo(GlobalPosition) > 8f;
        }

        Velocity = velocity;
        MoveAndSlide();
    }

    public void ShowAttackArea(Vector2 attackDir)
    {
    }
    public void Attack(Vector2 attackDir)
    {
        // Rotates the emitter's parent so its up axis points along attackDir.
        fireworkParticle.GetParent<Node2D>().Rotation = -attackDir.AngleTo(Vector2.Up);
        fireworkParticle.Emitting = true;
        particleTimer.Start();
        explosionTimer.Start();
        // The hitbox is placed now but only enabled once explosionTimer fires.
        explosionHitbox.GlobalPosition = explosionPositionNode.GlobalPosition;
        canEmit = false;

    }
    public override void Die()
    {
    }
}
