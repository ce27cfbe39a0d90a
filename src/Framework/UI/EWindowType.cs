/*
 * Window kind that a GTWindow declares through its Type field.
 */
namespace MMO.Framework.UI
{
    public enum EWindowType
    {
        Window
    }
}
