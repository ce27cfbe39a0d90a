/*
 * Icon choices for GTDraw.DrawLabelIcon, which draws nothing in a player.
 */
namespace MMO.Framework
{
    public enum LabelIcon
    {
        Orange
    }
}
