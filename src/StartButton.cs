/*
 * Replaces the current scene with the main scene file when this button is pressed.
 */
using Godot;

public partial class StartButton : Button
{
	public override void _Ready()
	{
		Pressed += StartGame;
	}

	public void StartGame()
	{
		GetTree().ChangeSceneToFile("res://Scenes/main_scene.tscn");
	}
}
