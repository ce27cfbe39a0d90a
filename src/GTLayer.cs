/*
 * Names physics layer indices, such as the obstacle layer that tank collisions test, and stores
 * the last awakened instance in a static field.
 */
using UnityEngine;

public class GTLayer : MonoBehaviour
{
	public static GTLayer Instance = null;
	//Layer setting
	public const int LayerDefault = 0;
	public const int LayerTransparentFX = 1;
	public const int LayerIgnoreRaycast = 2;
	public const int LayerWater = 4;
	public const int LayerUI = 5;
	public const int LayerPlayer = 8;
	public const int LayerPawn = 9;
	public const int LayerObstacle = 10;
	public const int LayerBottomLimit = 11;
	public const int LayerObstacleTrigger = 12;
    public const int LayerMotionTrigger = 13;
    public const int LayerObstacleDynamic = 14;
    public const int LayerTankBullet = 15;

    void Awake()
    {
        Instance = this;
    }
}
