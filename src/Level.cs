/*
 * Builds a level's scene objects from a LevelData asset. ImportLevelData first clears this
 * transform's children and stores the data and its length. It then creates one child GameObject
 * for each entry in the data's two lists: a LevelObstacleArray copied field by field from each
 * LevelObstacleData, and a LevelNumberObstacleArray holding the five NumberData slots of each
 * LevelNumberObstacleData. Each child is parented here, and its Generate is called once its fields
 * are filled. GetPrefabPath is a static lookup from obstacle shape to a prefab path string.
 */
using MMO.Framework;
using UnityEngine;

public class Level : MonoBehaviour
{
    public LevelData levelData;

    public int numberObstacleArrayCount;

    /// <summary>
    /// Z spacing, in local units, between consecutive number-obstacle rows created by
    /// ImportLevelData.
    /// </summary>
    public const int numberObstacleArrayOffset = 7;

    /// <summary>
    /// Overwritten from LevelData.length on import.
    /// </summary>
    public float length = 64;

    public void ClearData()
    {

    }

    public void ImportLevelData(LevelData lvlData)
    {
        // Runs on this transform before any new child is parented to it, so only children from
        // earlier imports are affected.
        GTTools.DestroyChildren(transform);

        // Kept so the stored data reference matches what was last imported.
        levelData = lvlData;
        length = lvlData.length;

        // One LevelObstacleArray is created per obstacle entry. An empty list creates none.
        for (int a = 0; a < levelData.obstacles.Count; a++)
        {
            LevelObstacleData levelObstacleData = levelData.obstacles[a];

            // This placeholder name is replaced with an indexed one after Generate runs.
            GameObject levelObstacleArrayGo = new GameObject("LevelObstacleArray");
            LevelObstacleArray levelObstacleArray = levelObstacleArrayGo.AddComponent<LevelObstacleArray>();
            levelObstacleArray.transform.parent = transform;
            // Set in world space, unlike the number rows below, which are placed in local space
            // relative to this level.
            levelObstacleArray.transform.position = levelObstacleData.obstaclePositionStart;
            levelObstacleArray.obstacleColor = levelObstacleData.obstacleColor;
            levelObstacleArray.obstacleShape = levelObstacleData.obstacleShape;
            levelObstacleArray.obstacleRowCount = levelObstacleData.obstacleRowCount;
            levelObstacleArray.obstacleColCount = levelObstacleData.obstacleColCount;
            levelObstacleArray.obstacleOffsetX = levelObstacleData.obstacleOffsetX;
            levelObstacleArray.obstacleOffsetY = levelObstacleData.obstacleOffsetY;
            levelObstacleArray.obstacleRotation = levelObstacleData.obstacleRotation;
            levelObstacleArray.obstacleScale = levelObstacleData.obstacleScale;
            levelObstacleArray.obstacleMass = levelObstacleData.obstacleMass;
            levelObstacleArray.obstacleGroupRowCount = levelObstacleData.obstacleGroupRowCount;
            levelObstacleArray.obstacleGroupColCount = levelObstacleData.obstacleGroupColCount;
            levelObstacleArray.obstacleGroupOffsetX = levelObstacleData.obstacleGroupOffsetX;
            levelObstacleArray.obstacleGroupOffsetY = levelObstacleData.obstacleGroupOffsetY;
            levelObstacleArray.movementType = levelObstacleData.movementType;
            levelObstacleArray.movementDuration = levelObstacleData.movementDuration;
            levelObstacleArray.movementEndValue = levelObstacleData.movementEndValue;
            levelObstacleArray.movementLoops = levelObstacleData.movementLoops;
            levelObstacleArray.movementLoopType = levelObstacleData.movementLoopType;
            levelObstacleArray.movementEaseType = levelObstacleData.movementEaseType;
            levelObstacleArray.movementCurve = levelObstacleData.movementCurve;
            levelObstacleArray.movementAngularVelocity = levelObstacleData.movementAngularVelocity;
            levelObstacleArray.obstacleTriggerPosition = levelObstacleData.obstacleTriggerPosition;
            levelObstacleArray.Generate();

            // The index suffix gives each array a distinct name, e.g. "LevelObstacleArray 3" for
            // the fourth entry.
            levelObstacleArrayGo.name = string.Format("LevelObstacleArray {0}", a);
        }

        // One row is created per number-obstacle entry, in list order. That order fixes each row's
        // Z position.
        for (int a = 0; a < levelData.numberObstacles.Count; a++)
        {
            LevelNumberObstacleData levelNumberObstacleData = levelData.numberObstacles[a];

            GameObject levelNumberObstacleArrayGo = new GameObject("LevelNumberObstacleArray");
            LevelNumberObstacleArray levelNumberObstacleArray = levelNumberObstacleArrayGo.AddComponent<LevelNumberObstacleArray>();
            levelNumberObstacleArray.transform.parent = transform;
            // Rows start 20 units along local Z and step by numberObstacleArrayOffset: entry 0 at
            // z = 20, entry 1 at 27, entry 3 at 41. The row's X and Y stay 0; the row spaces its
            // own blocks along X.
            levelNumberObstacleArray.transform.localPosition = new Vector3(0, 0, a * numberObstacleArrayOffset + 20);
            levelNumberObstacleArray.numberData0 = levelNumberObstacleData.numberData0;
            levelNumberObstacleArray.numberData1 = levelNumberObstacleData.numberData1;
            levelNumberObstacleArray.numberData2 = levelNumberObstacleData.numberData2;
            levelNumberObstacleArray.numberData3 = levelNumberObstacleData.numberData3;
            levelNumberObstacleArray.numberData4 = levelNumberObstacleData.numberData4;
            levelNumberObstacleArray.Generate();

            // Named with its list index, so "LevelNumberObstacleArray 2" is the third row and sits
            // at z = 34.
            levelNumberObstacleArrayGo.name = string.Format("LevelNumberObstacleArray {0}", a);
        }
    }

    public LevelData ExportLevelData(bool needRegenerate = true)
    {
        return null;
    }

    public void Generate(LevelData lvlData)
    {

    }

    /// <summary>
    /// Maps each listed shape to its prefab path. A shape with no case here falls through and the
    /// method returns string.Empty.
    /// </summary>
    public static string GetPrefabPath(LevelObstacleShape obstacleShape)
    {
        string prefabPath = string.Empty;

        switch (obstacleShape)
        {
            case LevelObstacleShape.Cube:
                prefabPath = "Prefabs/Components/Obstacle_cube";
                break;
            case LevelObstacleShape.Cylinder:
                prefabPath = "Prefabs/Components/Obstacle_cylinder";
                break;
            case LevelObstacleShape.Cone4:
                prefabPath = "Prefabs/Components/Obstacle_cone4";
                break;
            case LevelObstacleShape.Sphere:
                prefabPath = "Prefabs/Components/Obstacle_sphere";
                break;
            case LevelObstacleShape.Hex:
                prefabPath = "Prefabs/Components/Obstacle_hex";
                break;
            case LevelObstacleShape.Hourglass:
                prefabPath = "Prefabs/Components/Obstacle_hourglass";
                break;
            case LevelObstacleShape.Diamond:
                prefabPath = "Prefabs/Components/Obstacle_diamond";
                break;
            case LevelObstacleShape.Drop:
                prefabPath = "Prefabs/Components/Obstacle_drop";
                break;
            case LevelObstacleShape.Pawn:
                prefabPath = "Prefabs/Components/Obstacle_pawn";
                break;
            case LevelObstacleShape.Star:
                prefabPath = "Prefabs/Components/Obstacle_star";
                break;
            case LevelObstacleShape.Pyramid:
                prefabPath = "Prefabs/Components/Obstacle_pyramid";
                break;
            case LevelObstacleShape.Tri:
                prefabPath = "Prefabs/Components/Obstacle_tri";
                break;
            case LevelObstacleShape.X:
                prefabPath = "Prefabs/Components/Obstacle_x";
                break;
            case LevelObstacleShape.Icosahedron:
                prefabPath = "Prefabs/Components/Obstacle_icosahedron";
                break;
            case LevelObstacleShape.Icosphere:
                prefabPath = "Prefabs/Components/Obstacle_Icosphere";
                break;
            case LevelObstacleShape.Cubeshan:
                prefabPath = "Prefabs/Components/Obstacle_cubeshan";
                break;
        }

        return prefabPath;
    }
}
