/*
 * Show modes; with HideOther, OpenWindow hides the windows it opened before.
 */
namespace MMO.Framework.UI
{
    public enum EWindowShowMode
    {
        HideOther
    }
}
