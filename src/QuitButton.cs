/*
 * Quits the game with exit code 0 when this button is pressed.
 */
using Godot;

public partial class QuitButton : Button
{
	public override void _Ready()
	{
		Pressed += QuitGame;
	}

	public void QuitGame()
	{
		GetTree().Quit(0);
	} 
}
