/*
 * Builds a grid of obstacles under a child container and, when needed, a trigger zone that starts
 * their motion. Generate resolves a material for the colour and clears or creates the container.
 * It then lays out groupRows × groupCols groups, each of rows × cols obstacles, initialising each
 * obstacle and recording it in m_Obstacles. For movement other than Static it adds a
 * LevelObstacleTrigger child if none is set, and that trigger calls ApplyMotionTrigger, which
 * passes this array's movement settings to every recorded obstacle. Generate must run first, since
 * only it fills the list.
 */
using DG.Tweening;
using MMO.Framework;
using MMO.Framework.Resource;
using System.Collections.Generic;
using UnityEngine;

public class LevelObstacleArray : MonoBehaviour
{
    public LevelObstacleShape obstacleShape;
    public Vector3 obstacleRotation = Vector3.zero;
    public Vector3 obstacleScale = Vector3.one;
    public Color32 obstacleColor = new Color32(255, 255, 255, 255);
    public float obstacleOffsetX = 1;
    public float obstacleOffsetY = 1;
    public int obstacleRowCount = 1;
    public int obstacleColCount = 1;
    public float obstacleMass = 1;

    public int obstacleGroupRowCount = 1;
    public int obstacleGroupColCount = 1;
    public float obstacleGroupOffsetX = 2;
    public float obstacleGroupOffsetY = 2;
    
    public LevelObstacleMovementType movementType;
    public LevelObstacleTrigger obstacleTrigger;
    public float obstacleTriggerPosition = -10;
    public float movementDuration = 1;
    public Vector3 movementEndValue = Vector3.zero;
    public Ease movementEaseType = Ease.InBack;
    public LoopType movementLoopType = LoopType.Yoyo;
    public int movementLoops = 1;
    public Vector3 movementAngularVelocity = Vector3.zero;
    public AnimationCurve movementCurve = AnimationCurve.Constant(0, 1, 0);

    private Transform m_ObstacleChildTransform;
    /// <summary>
    /// Cleared and refilled only by Generate, so it holds just the current layout.
    /// </summary>
    private List<LevelObstacle> m_Obstacles = new List<LevelObstacle>();
    private Material m_ObstacleMaterial;

    public void Generate()
    {
        m_ObstacleMaterial = GTWorld.GetMaterialByColor(obstacleColor);
        m_Obstacles.Clear();

        // Reuses the cached container, or else finds one by name or creates it. Regenerating
        // therefore replaces old obstacles instead of stacking new ones.
        if (m_ObstacleChildTransform != null)
        {
            m_ObstacleChildTransform.DestroyChildren();
        }
        else
        {
            m_ObstacleChildTransform = transform.Find("ObstacleChildTransform");

            if (m_ObstacleChildTransform == null)
            {
                m_ObstacleChildTransform = new GameObject("ObstacleChildTransform").transform;
            }
            else
            {
                m_ObstacleChildTransform.DestroyChildren();
            }

            // The container is reparented and reset so that obstacle local positions are measured
            // from this object.
            m_ObstacleChildTransform.transform.parent = this.transform;
            m_ObstacleChildTransform.transform.localPosition = Vector3.zero;
            m_ObstacleChildTransform.transform.localEulerAngles = Vector3.zero;
            m_ObstacleChildTransform.transform.localScale = Vector3.one;
        }

        string path = Level.GetPrefabPath(obstacleShape);

        for (int g = 0; g < obstacleGroupRowCount; ++g)
        {
            for (int h = 0; h < obstacleGroupColCount; ++h)
            {
                //We arrange diff. groups of objects here
                float newXO = g * obstacleGroupOffsetX;
                float newYO = h * obstacleGroupOffsetY;

                for (int i = 0; i < obstacleRowCount; ++i)
                {
                    for (int j = 0; j < obstacleColCount; ++j)
                    {
                        GameObject instance = GTResourceManager.Instance.GetObject(path);
                        // The obstacle layer makes Pawn and Ship1 die on contact, and LevelObstacle
                        // treats it as another obstacle.
                        instance.layer = GTLayer.LayerObstacle;
                        instance.transform.parent = m_ObstacleChildTransform;
                        // Group offsets add to the spacing between items; x uses the row index and
                        // z the column index. Example: group (1, 0) and item (2, 1) with default
                        // offsets give x = 2·1 + 1·2 = 4 and z = 1·1 + 0 = 1.
                        instance.transform.localPosition = new Vector3(i * obstacleOffsetX + newXO, 0, j * obstacleOffsetY + newYO);
                        instance.transform.localEulerAngles = obstacleRotation;
                        instance.transform.localScale = obstacleScale;
                        instance.GetComponentInChildren<MeshRenderer>().material = m_ObstacleMaterial;

                        LevelObstacle obstacle = instance.gameObject.GET<LevelObstacle>();
                        // Mass is set before Init, which zeroes velocity and locks X and Z
                        // rotation.
                        obstacle.rb.mass = obstacleMass;
                        obstacle.Init();
                        m_Obstacles.Add(obstacle);
                    }
                }

            }
        }
        
        // A trigger is built only when the array moves and none was assigned; an existing one is
        // kept.
        if (movementType != LevelObstacleMovementType.Static && obstacleTrigger == null)
        {
            GameObject trigger = new GameObject("LevelObstacleTrigger");
            trigger.layer = GTLayer.LayerObstacleTrigger;
            obstacleTrigger = trigger.AddComponent<LevelObstacleTrigger>();
            obstacleTrigger.gameObject.GET<BoxCollider>();
            obstacleTrigger.transform.parent = this.transform;
            // The trigger sits at world x 0, y 0, offset along z by obstacleTriggerPosition. The
            // default of -10 places it 10 units before the array.
            obstacleTrigger.transform.position = new Vector3(0, 0, this.transform.position.z + obstacleTriggerPosition);
            // A box 10 wide spans the ±4.5 x range that the player bodies are clamped to.
            obstacleTrigger.SetSize(new Vector3(10, 5, 2));
        }
    }

    public void ApplyMotionTrigger()
    {
        for (int i = 0; i < m_Obstacles.Count; ++i)
        {
            m_Obstacles[i].ApplyMotionTrigger(movementDuration, movementEndValue, movementEaseType, movementLoops, movementLoopType, movementAngularVelocity, movementCurve);
        }
    }

    void OnDrawGizmos()
    {
        // The object is renamed by sibling index every time gizmos draw, so editor names follow
        // hierarchy order.
        name = string.Format("LevelObstacleArray {0}", transform.GetSiblingIndex());
        GTDraw.DrawLabelIcon(gameObject, LabelIcon.Orange);
    }
}
