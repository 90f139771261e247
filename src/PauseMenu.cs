/*
 * Pauses the whole scene tree while this menu is shown and resumes it when hidden.
 */
using Godot;

public partial class PauseMenu : Control
{
	public void Open()
	{
		GetTree().Paused = true;
		Visible = true;
	}

	public void Close()
	{
		Visible = false;
		GetTree().Paused = false;
	}
}
