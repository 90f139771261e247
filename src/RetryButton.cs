/*
 * Unpauses the game and reloads the current scene, deferred, when pressed.
 */
using Godot;

public partial class RetryButton : Button
{
    public override void _Ready()
    {
        Pressed += Restart;
    }
    public void Restart()
    {
        GetTree().Paused = false;
        GetTree().CallDeferred("reload_current_scene");
    }
}
