/*
 * Serializable level description: a ScriptableObject holding the level length, a list of obstacle
 * settings and a list of number-obstacle rows. Level.ImportLevelData reads all three field by
 * field.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class LevelData : ScriptableObject
{
    public List<LevelObstacleData> obstacles = new List<LevelObstacleData>();

    /// <summary>
    /// Copied into Level.length when the asset is imported.
    /// </summary>
    public float length = 64;

    public List<LevelNumberObstacleData> numberObstacles = new List<LevelNumberObstacleData>();
}

[System.Serializable]
public class LevelObstacleData
{
    public Vector3 obstaclePositionStart;
    /// <summary>
    /// Defaults to zero rather than one, so a new entry has zero scale until it is set.
    /// </summary>
    public Vector3 obstacleScale = Vector3.zero;
    public Vector3 obstacleRotation;
    public Color32 obstacleColor = new Color32(255, 255, 255, 255);
    public LevelObstacleShape obstacleShape;

    public float obstacleOffsetX = 1;
    public float obstacleOffsetY = 1;
    public int obstacleRowCount = 1;
    public int obstacleColCount = 1;
    public float obstacleMass = 1;

    public int obstacleGroupRowCount = 1;
    public int obstacleGroupColCount = 1;
    public float obstacleGroupOffsetX = 1;
    public float obstacleGroupOffsetY = 1;

    public float obstacleTriggerPosition;

    public LevelObstacleMovementType movementType;

    public float movementDuration = 1;
    public Vector3 movementEndValue = Vector3.zero;
    public Ease movementEaseType = Ease.InBack;
    public LoopType movementLoopType = LoopType.Yoyo;
    public int movementLoops = 1;
    public Vector3 movementAngularVelocity = Vector3.zero;
    /// <summary>
    /// Holds the value 0 over the whole time range 0 to 1.
    /// </summary>
    public AnimationCurve movementCurve = AnimationCurve.Constant(0, 1, 0);
}

[System.Serializable]
public class LevelNumberObstacleData
{
    /// <summary>
    /// Each row has exactly five slots. LevelNumberObstacleArray places slot n at local x = 1.7n -
    /// 3.4 and skips any slot whose number is not positive.
    /// </summary>
    public NumberData numberData0 = new NumberData();
    public NumberData numberData1 = new NumberData();
    public NumberData numberData2 = new NumberData();
    public NumberData numberData3 = new NumberData();
    public NumberData numberData4 = new NumberData();

    [System.Serializable]
    public class NumberData
    {
        /// <summary>
        /// The starting hit count and the number shown. A value of 0 or below leaves the slot
        /// empty.
        /// </summary>
        public int number = 1;
        public LevelObstacleMovementType movementType;

        public float movementDuration = 1;
        public Vector3 movementEndValue = Vector3.zero;
        /// <summary>
        /// LevelNumberObstacle applies movementCurve only when this is Ease.INTERNAL_Custom.
        /// </summary>
        public Ease movementEaseType = Ease.InBack;
        public LoopType movementLoopType = LoopType.Yoyo;
        public int movementLoops = 1;
        public Vector3 movementAngularVelocity = Vector3.zero;
        public AnimationCurve movementCurve = AnimationCurve.Constant(0, 1, 0);
    }
}
