/*
 * Mask kind that a window declares through its MaskType field.
 */
namespace MMO.Framework.UI
{
    public enum EWindowMaskType
    {
        None
    }
}
