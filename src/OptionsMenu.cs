/*
 * Swaps visibility between this options panel and the menu container, so only one of them shows.
 */
using Godot;

public partial class OptionsMenu : Control
{
    [Export] private Control menuContainer;
    public override void _Ready()
    {
    }

    public void Open()
    {
        menuContainer.Visible = false;

        Visible = true;
    }

    public void Close()
    {
        Visible = false;
        menuContainer.Visible = true;
    }
}
