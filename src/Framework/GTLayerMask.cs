namespace MMO.Framework
{
    /// <summary>
    /// Layer numbers by role; they match GTLayer.
    /// </summary>
    public enum GTLayerMask
    {
        LAYER_GROUND = GTLayer.LayerDefault,
        LAYER_BULLET = GTLayer.LayerTankBullet
    }
}
