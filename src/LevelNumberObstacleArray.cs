/*
 * Builds one row of up to five numbered blocks from the NumberData slots that
 * Level.ImportLevelData fills in. Generate clears existing children and calls CreateNumberObstacle
 * for each slot with a positive number. That method takes a block from the resource manager,
 * parents, scales and places it, and then passes it the slot's data through SetIndex.
 */
using MMO.Framework;
using MMO.Framework.Resource;
using UnityEngine;

public class LevelNumberObstacleArray : MonoBehaviour
{
    public LevelNumberObstacleData.NumberData numberData0 = new LevelNumberObstacleData.NumberData();
    public LevelNumberObstacleData.NumberData numberData1 = new LevelNumberObstacleData.NumberData();
    public LevelNumberObstacleData.NumberData numberData2 = new LevelNumberObstacleData.NumberData();
    public LevelNumberObstacleData.NumberData numberData3 = new LevelNumberObstacleData.NumberData();
    public LevelNumberObstacleData.NumberData numberData4 = new LevelNumberObstacleData.NumberData();

    public void Generate()
    {
        GTTools.DestroyChildren(this.transform);

        // A slot with a number of 0 or less gets no block, but the other slots keep their
        // positions, so an empty slot leaves a gap.
        if (numberData0.number > 0)
        {
            CreateNumberObstacle(numberData0, 0);
        }

        if (numberData1.number > 0)
        {
            CreateNumberObstacle(numberData1, 1);
        }

        if (numberData2.number > 0)
        {
            CreateNumberObstacle(numberData2, 2);
        }

        if (numberData3.number > 0)
        {
            CreateNumberObstacle(numberData3, 3);
        }

        if (numberData4.number > 0)
        {
            CreateNumberObstacle(numberData4, 4);
        }
    }

    public void CreateNumberObstacle(LevelNumberObstacleData.NumberData numberData, int index)
    {
        string prefabPath = string.Empty;
        float size = 1;

        // Tank8 uses the small prefab at 0.7 size, giving a scale of 1.68 × 0.7 = 1.176 instead of
        // 1.68.
        if (GTData.Mode == GameMode.Tank8)
        {
            prefabPath = "Prefabs/Components/Obstacle_number_small";
            size = 0.7f;
        }
        else
        {
            prefabPath = "Prefabs/Components/Obstacle_number";
            size = 1f;
        }
        
        GameObject prefabResource = GTSingleton<GTResourceManager>.Instance.GetObject(prefabPath);
        prefabResource.transform.parent = this.transform;

        LevelNumberObstacle levelNumberObstacle = GTTools.GET<LevelNumberObstacle>(prefabResource);

        prefabResource.transform.localEulerAngles = Vector3.zero;
        prefabResource.transform.localScale = Vector3.one * 1.68f * size;

        if (GTData.Mode == GameMode.Tank8)
        {
            // Slots sit 1.7 apart, centred on the row: index 0 at x = -3.4, index 2 at 0, index 4
            // at 3.4. Tank8 blocks sit at y = 1.08 instead of 1.36.
            prefabResource.transform.localPosition = new Vector3((1.7f * index - 3.4f), 1.08f, 0);
        }
        else
        {
            prefabResource.transform.localPosition = new Vector3((1.7f * index - 3.4f), 1.36f, 0);
        }

        // Called last, after parenting and placement, because a Move tween aims relative to the
        // block's position at that moment.
        levelNumberObstacle.SetIndex(index, numberData);
    }
}
