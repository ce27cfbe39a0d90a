/// <summary>
/// Window ids; OpenWindow creates the GTWindow class whose name matches the id.
/// </summary>
public enum EWindowID
{
    UIMainMenu
}
