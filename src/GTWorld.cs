/*
 * Runs one runner round as a three-state machine (main menu, gameplay, game over) and exposes its
 * scene objects through the static Instance. Start calls EnterMainMenu, which loads the level
 * chosen by GTData.Mode, reuses or creates the player and, in some modes, six pawns, then places
 * the distance labels and refreshes the menu window. FixedUpdate moves a "Move" object that the
 * camera follows; players and pawns are positioned relative to it at setup. The level must load
 * before the labels are placed, because the labels read level.length. FixedUpdate detects a win
 * when the pawns or the single player cross the finish z; other game-over types come in through
 * EnterGameOverState.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using MMO.Framework;
using MMO.Framework.UI;
using MMO.Framework.Timer;

public class GTWorld : MonoBehaviour
{
    /// <summary>
    /// Awake assigns this, so if more than one GTWorld exists, the last one to wake is the one held
    /// here.
    /// </summary>
    public static GTWorld Instance;
    public Level level;
    public GameState state;

    public CameraController gameCamera;
    public Ball ball;
    public TankBase tank;
    public ShipBase ship;

    public List<Pawn> pawns = new List<Pawn>();

    /// <summary>
    /// The z of the start line. The 25/50/75% marks, the finish line, the win checks and progress
    /// are all measured from it, so the finish sits at startPositionZ + level.length.
    /// </summary>
    private const float startPositionZ = 14f;

    public GameOverType gameOverType;

    /// <summary>
    /// Static, so the value survives between rounds and is not reset by EnterMainMenu. It is
    /// recomputed only during gameplay and shrunk toward zero during game over.
    /// </summary>
    public static Vector3 camVelocity = new Vector3(0f, 0f, 2f);

    /// <summary>
    /// Static cache filled by GetMaterialByColor with one material per distinct Color32. It is
    /// shared by every GTWorld and is never cleared here.
    /// </summary>
    public static Dictionary<Color32, Material> obstacleMaterials = new Dictionary<Color32, Material>();
    /// <summary>
    /// Created on the first InitLevel if not assigned, then reused. Every round moves it back to
    /// (0, 1, 10) and makes it the camera target.
    /// </summary>
    public GameObject move;
    public TextMeshPro stageNumber, percent25TextMesh, percent50TextMesh, percent75TextMesh, stageStartLine;
    public GameObject endFinishLine;
    public UIMainMenu mainMenuWindow;
    /// <summary>
    /// Percentage 0..100 written by GenerateProgress only in the Tank5–Tank8, Ship2 and Ship3
    /// modes. It is zeroed at each main-menu entry.
    /// </summary>
    public int progress;
    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        EnterMainMenu();
    }

    /// <summary>
    /// Returns the cached material for a colour, or clones the Obstacle material from Resources,
    /// tints its "_Color" and caches it. Unity's == null is also true for a destroyed material, so
    /// a destroyed cache entry is rebuilt and overwritten.
    /// </summary>
    public static Material GetMaterialByColor(Color32 color32)
    {
        Material mat = null;
        obstacleMaterials.TryGetValue(color32, out mat);

        if (mat == null)
        {
            mat = Instantiate(Resources.Load<Material>("Materials/Obstacle"));
            mat.name = color32.ToString();

            mat.SetColor("_Color", color32);
            obstacleMaterials[color32] = mat;
        }

        return mat;
    }

    #region Main state

    /// <summary>
    /// Resets a round: state, game-over type and progress first, then level, player, pawns, labels
    /// and menu, in that order. Tank5–Tank8, Ship2 and Ship3 skip InitPawns, so any pawns from an
    /// earlier round in another mode stay in the list and in the scene.
    /// </summary>
    public void EnterMainMenu()
    {
        state = GameState.MainMenu;
        gameOverType = GameOverType.None;
        progress = 0;

        InitLevel();
        switch (GTData.Mode)
        {
            case GameMode.Ball:
                InitPlayer();
                InitPawns();
                break;
            case GameMode.Ball_Cartoon:
                InitPlayer();
                InitPawns();
                break;
            case GameMode.Tank1:
                InitPlayer();
                InitPawns();
                break;
            case GameMode.Tank2:
                InitPlayer();
                InitPawns();
                break;
            case GameMode.Tank3:
                InitPlayer();
                InitPawns();
                break;
            case GameMode.Tank4:
                InitPlayer();
                InitPawns();
                break;
            case GameMode.Tank5:
                InitPlayer();
                break;
            case GameMode.Tank6:
                InitPlayer();
                break;
            case GameMode.Tank7:
                InitPlayer();
                break;
            case GameMode.Tank8:
                InitPlayer();
                break;
            case GameMode.Ship1:
                InitPlayer();
                InitPawns();
                break;
            case GameMode.Ship2:
                InitPlayer();
                break;
            case GameMode.Ship3:
                InitPlayer();
                break;
            case GameMode.Ship4:
                InitPlayer();
                InitPawns();
                break;
        }


        // Must follow InitLevel, because the label positions use the freshly loaded level.length.
        InitTextMeshs();
        InitMainMenu();
    }

    /// <summary>
    /// Moves the camera to the origin and the Move object to its start point, then replaces the old
    /// Level with a new "Level" object filled from the LevelData resource for the current mode.
    /// Destroy only takes effect at the end of the frame, so for the rest of this frame the old
    /// level object still exists beside the new one.
    /// </summary>
    private void InitLevel()
    {

        if (gameCamera != null)
        {
            gameCamera.transform.position = Vector3.zero;
        }
        if (move == null)
        {
            move = new GameObject("Move");
        }


        move.transform.position = new Vector3(0f, 1f, 10f);

        // Dereferences gameCamera unconditionally, unlike the null check above.
        gameCamera.target = move.transform;

        if (level != null)
        {
            Destroy(level.gameObject);
            level = null;
        }
        string path = string.Empty;
        switch (GTData.Mode)
        {
            case GameMode.Ball:
                path = "Data/Level_5";
                break;
            case GameMode.Ball_Cartoon:
                path = "Data/Level_5";
                break;
            case GameMode.Tank1:
                path = "Data/Level_5";
                break;
            case GameMode.Tank2:
                path = "Data/Level_5";
                break;
            case GameMode.Tank3:
                path = "Data/Level_5";
                break;
            case GameMode.Tank4:
                path = "Data/Level_6";
                break;
            case GameMode.Tank5:
                path = "Data/Level_6";
                break;
            case GameMode.Tank6:
                path = "Data/Level_5";
                break;
            case GameMode.Tank7:
                path = "Data/Level_5";
                break;
            case GameMode.Tank8:
                path = "Data/Level_5";
                break;

            case GameMode.Ship1:
                path = "Data/Level_1";
                break;
            case GameMode.Ship2:
                // A stored level of 0 is raised to 1 and written back into the prefs before it is
                // used in the path.
                if (GTData.Prefs.level == 0) GTData.Prefs.level = 1;
                // Levels 1..5 load their own obstacle file. A higher level picks one of
                // Level_1..Level_5 at random, because Random.Range with int arguments excludes the
                // upper bound of 6. For example, level 8 loads any of the five.
                path = string.Format("Data/LevelObstacle/Level_{0}", GTData.Prefs.level <= 5 ? GTData.Prefs.level : UnityEngine.Random.Range(1, 6));
                break;
            case GameMode.Ship3:
                path = "Data/Level_3";
                break;
            case GameMode.Ship4:
                path = "Data/Level_4";
                break;
        }

        level = new GameObject("Level").AddComponent<Level>();
        level.ImportLevelData(Resources.Load<LevelData>(path));

    }

    /// <summary>
    /// Creates the player only when its field is null, so the component type (Tank1, Tank3, Ship1
    /// and so on) is fixed when the object is first built. Later rounds in another mode of the same
    /// family reuse that object and only reposition it. The offsets are from the Move position:
    /// tanks sit 0.25 lower and either 2 ahead or 0.48 behind, and ships sit 0.5 higher.
    /// </summary>
    private void InitPlayer()
    {
        switch (GTData.Mode)
        {

            case GameMode.Ball:
            case GameMode.Ball_Cartoon:
                if (ball == null)
                {
                    var go = Instantiate(Resources.Load<GameObject>("Prefabs/Players/Ball"));
                    // The ball gets its Ball component added at runtime rather than fetched
                    // through GTTools.GET as tanks and ships are.
                    ball = go.AddComponent<Ball>();

                }
                ball.transform.localPosition = move.transform.position + new Vector3(0f, 0f, 2f);
                ball.rb.velocity = Vector3.zero;

                // Players go on the player layer and pawns on the pawn layer. Any collision or
                // camera setup that depends on these layers must match.
                GTTools.SetLayer(ball.gameObject, GTLayer.LayerPlayer);


                break;
            case GameMode.Tank1:
                if (tank == null)
                {
                    var go = Instantiate(Resources.Load<GameObject>("Prefabs/Players/Tank Optimized"));
                    tank = GTTools.GET<Tank1>(go);

                }
                tank.transform.localPosition = move.transform.position + new Vector3(0f, -0.25f, 2f);
                break;
            case GameMode.Tank2:
                if (tank == null)
                {
                    var go = Instantiate(Resources.Load<GameObject>("Prefabs/Players/Tank Optimized"));
                    tank = GTTools.GET<Tank2>(go);

                }
                tank.transform.localPosition = move.transform.position + new Vector3(0f, -0.25f, 2f);
                break;
            case GameMode.Tank3:
                if (tank == null)
                {
                    var go = Instantiate(Resources.Load<GameObject>("Prefabs/Players/Tank Optimized"));
                    tank = GTTools.GET<Tank3>(go);

                }
                tank.transform.localPosition = move.transform.position + new Vector3(0f, -0.25f, 2f);
                break;
            case GameMode.Tank4:
                if (tank == null)
                {
                    var go = Instantiate(Resources.Load<GameObject>("Prefabs/Players/Tank Optimized"));
                    tank = GTTools.GET<Tank4>(go);

                }
                tank.transform.localPosition = move.transform.position + new Vector3(0f, -0.25f, 2f);
                break;
            case GameMode.Tank5:
                if (tank == null)
                {
                    var go = Instantiate(Resources.Load<GameObject>("Prefabs/Players/Tank Optimized"));
                    tank = GTTools.GET<Tank5>(go);

                }
                tank.transform.localPosition = move.transform.position + new Vector3(0f, -0.25f, -0.48f);
                break;
            case GameMode.Tank6:
                if (tank == null)
                {
                    var go = Instantiate(Resources.Load<GameObject>("Prefabs/Players/Tank Optimized"));
                    tank = GTTools.GET<Tank3>(go);

                }
                tank.transform.localPosition = move.transform.position + new Vector3(0f, -0.25f, -0.48f);
                break;
            case GameMode.Tank7:
                if (tank == null)
                {
                    var go = Instantiate(Resources.Load<GameObject>("Prefabs/Players/Tank Optimized"));
                    tank = GTTools.GET<Tank3>(go);

                }
                tank.transform.localPosition = move.transform.position + new Vector3(0f, -0.25f, -0.48f);
                break;
            case GameMode.Tank8:
                if (tank == null)
                {
                    var go = Instantiate(Resources.Load<GameObject>("Prefabs/Players/Tank Optimized"));
                    tank = GTTools.GET<Tank3>(go);

                }
                tank.transform.localPosition = move.transform.position + new Vector3(0f, -0.25f, -0.48f);
                break;

            case GameMode.Ship1:
                if (ship == null)
                {
                    var go = Instantiate(Resources.Load<GameObject>("Prefabs/Players/Ship"));
                    ship = GTTools.GET<Ship1>(go);

                }
                ship.transform.localPosition = move.transform.position + new Vector3(0f, 0.5f, 0f);
                break;
            case GameMode.Ship2:
                if (ship == null)
                {
                    var go = Instantiate(Resources.Load<GameObject>("Prefabs/Players/Ship"));
                    ship = GTTools.GET<Ship1>(go);
                }
                ship.transform.localPosition = move.transform.position + new Vector3(0f, 0.5f, -0.48f);
                break;
            case GameMode.Ship3:
                if (ship == null)
                {
                    var go = Instantiate(Resources.Load<GameObject>("Prefabs/Players/Ship"));
                    ship = GTTools.GET<Ship1>(go);

                }
                ship.transform.localPosition = move.transform.position + new Vector3(0f, 0.5f, -0.48f);
                break;
            case GameMode.Ship4:
                if (ship == null)
                {
                    var go = Instantiate(Resources.Load<GameObject>("Prefabs/Players/Ship"));
                    ship = GTTools.GET<Ship1>(go);

                }
                ship.transform.localPosition = move.transform.position + new Vector3(0f, 0.5f, 0f);
                break;
        }

        // These resets run for whichever of tank and ship is set, not just the one for the current
        // mode. A tank left from an earlier tank round is still zeroed, reset and relayered here
        // during a ship round.
        if (tank != null)
        {
            tank.rb.velocity = Vector3.zero;
            tank.ResetPlayer();

            GTTools.SetLayer(tank.gameObject, GTLayer.LayerPlayer);
        }
        if (ship != null)
        {
            ship.rb.velocity = Vector3.zero;

            ship.ResetPlayer();
            GTTools.SetLayer(ship.gameObject, GTLayer.LayerPlayer);
        }



    }

    /// <summary>
    /// Destroys all existing pawns and builds six new ones in a 1-2-3 wedge behind Move, each then
    /// shifted another 0.5 back. For example, with Move at (0, 1, 10), pawn 0 lands at (0, 0.51,
    /// 8.5) and pawns 3–5 at z 6.787 with x −1, 0 and 1.
    /// </summary>
    private void InitPawns()
    {
        for (int i = 0; i < pawns.Count; i++)
        {
            Destroy(pawns[i].gameObject);
        }

        pawns.Clear();
        for (int i = 0; i < 6; i++)
        {
            GameObject go = null;
            if (GTData.Mode == GameMode.Ball_Cartoon)
            {
                // Cartoon mode gives each slot its own prefab, ch_01_01 through ch_06_01, from i +
                // 1. Every other mode uses the same Pawn_1 prefab.
                go = Instantiate(Resources.Load<GameObject>(string.Format("Prefabs/Players/ch_0{0}_01", i + 1)));
            }
            else
            {
                go = Instantiate(Resources.Load<GameObject>("Prefabs/Players/Pawn_1"));
            }
            Pawn pawn = GTTools.GET<Pawn>(go);
            pawns.Add(pawn);
            switch (i)
            {
                case 0:
                    pawn.transform.localPosition = new Vector3(0f, -0.49f, -1f) + move.transform.position;
                    break;
                case 1:
                    pawn.transform.localPosition = new Vector3(-0.5f, -0.49f, -1.8565f) + move.transform.position;
                    break;
                case 2:
                    pawn.transform.localPosition = new Vector3(0.5f, -0.49f, -1.8565f) + move.transform.position;
                    break;
                case 3:
                    pawn.transform.localPosition = new Vector3(-1f, -0.49f, -2.713f) + move.transform.position;
                    break;
                case 4:
                    pawn.transform.localPosition = new Vector3(0f, -0.49f, -2.713f) + move.transform.position;
                    break;
                case 5:
                    pawn.transform.localPosition = new Vector3(1f, -0.49f, -2.713f) + move.transform.position;
                    break;
            }
            pawn.transform.localPosition += new Vector3(0f, 0f, -.5f);
            // Cartoon pawns already run in the menu while the others idle. Each pawn gets its own
            // random value from 0 to 0.9 as the second PlayAnimation argument, so the six are not
            // started identically.
            if (GTData.Mode == GameMode.Ball_Cartoon)
            {
                pawns[i].PlayAnimation("run@loop", UnityEngine.Random.Range(0f, .9f));
            }
            else
            {
                pawns[i].PlayAnimation("idle@loop", UnityEngine.Random.Range(0f, .9f));
            }
            GTTools.SetLayer(pawn.gameObject, GTLayer.LayerPawn);
        }
    }

    /// <summary>
    /// Places the level number, start line, quarter marks and finish line along the track. Each
    /// object is skipped if unassigned or destroyed. With level.length 200, the 25%, 50% and 75%
    /// marks go to z 64, 114 and 164 and the finish line to 214. The level label sits 0.5 past the
    /// start line.
    /// </summary>
    private void InitTextMeshs()
    {
        if (stageNumber)
        {
            stageNumber.text = "Level " + GTData.Prefs.level;
            stageNumber.transform.localPosition = new Vector3(0f, .51f, startPositionZ + 0.5f);
        }
        if (stageStartLine)
        {
            stageStartLine.text = "- - - - - - - - - - - - - - - - - - - - - - - -";
            stageStartLine.transform.localPosition = new Vector3(0f, .51f, startPositionZ);
        }
        //25%
        if (percent25TextMesh)
        {
            percent25TextMesh.text = "25%\n- - - - - ";
            percent25TextMesh.transform.localPosition = new Vector3(-1, .51f, startPositionZ + level.length * .25f);
        }
        // 50%
        if (percent50TextMesh)
        {
            percent50TextMesh.text = "50%\n- - - - - ";

            percent50TextMesh.transform.localPosition = new Vector3(-1, .51f, startPositionZ + level.length * .5f);
        }
        // 75%
        if (percent75TextMesh)
        {
            percent75TextMesh.text = "75%\n- - - - - ";

            percent75TextMesh.transform.localPosition = new Vector3(-1, .51f, startPositionZ + level.length * .75f);
        }

        if (endFinishLine)
        {
            endFinishLine.transform.localPosition = new Vector3(0f, .51f, startPositionZ + level.length);
        }


    }

    /// <summary>
    /// The window is opened through the window manager only once and then cached; every later call
    /// just refreshes it.
    /// </summary>
    private void InitMainMenu()
    {
        if (mainMenuWindow == null)
        {
            mainMenuWindow = (UIMainMenu)GTSingleton<GTWindowManager>.Instance.OpenWindow(EWindowID.UIMainMenu);
        }
        mainMenuWindow.RefreshUI();

    }

    #endregion

    #region Gameplay

    /// <summary>
    /// Entered from FixedUpdate on the first physics step in the menu with the left mouse button
    /// held. It restarts each pawn's run loop with a fresh random value.
    /// </summary>
    private void EnterGameplayState()
    {
        state = GameState.Gameplay;
        for (int i = 0; i < pawns.Count; i++)
        {
            pawns[i].PlayAnimation("run@loop", UnityEngine.Random.Range(0f, 0.9f));
        }
        mainMenuWindow.RefreshUI();

    }
    #endregion


    #region GameOver
    /// <summary>
    /// A crash shakes the camera. A win raises the saved level by one and saves at once, which
    /// changes the level file InitLevel picks for Ship2 next round. Any other type only changes
    /// state. The menu refresh waits delayRefreshUI seconds (default 1) via the timer manager, so
    /// the UI updates after the state is already GameOver.
    /// </summary>
    public void EnterGameOverState(GameOverType type, float delayRefreshUI = 1f)
    {
        switch (type)
        {
            case GameOverType.Crash:
                gameCamera.Shake(EZCameraShake.CameraShakePresets.Bump);
                break;
            case GameOverType.Win:
                GTData.Prefs.level++;
                GTData.Prefs.Save();
                break;
        }

        state = GameState.GameOver;
        gameOverType = type;
        GTSingleton<GTTimerManager>.Instance.AddTimer(delayRefreshUI, () =>
        {
            mainMenuWindow.RefreshUI();
        }, 1);
    }
    /// <summary>
    /// Called each gameplay step only in the single-runner modes; it writes the shared progress
    /// field that nothing else here updates.
    /// </summary>
    private void GenerateProgress(Transform p)
    {
        // Progress is the percentage of level length covered, measured from startPositionZ. For
        // example, with length 200 and the tank at z = 114, (114 - 14) * 100 / 200 gives 50.
        progress = Mathf.FloorToInt((p.position.z - startPositionZ) * 100f / level.length);
        // The clamp keeps the value in 0..100 both before the runner reaches startPositionZ and
        // after it passes the end of the track.
        progress = Mathf.Clamp(progress, 0, 100);
    }
    #endregion
    /// <summary>
    /// Runs the per-state logic on the physics step, so the Move speed and all finish checks follow
    /// fixedDeltaTime rather than the frame rate.
    /// </summary>
    private void FixedUpdate()
    {
        switch (state)
        {
            case GameState.MainMenu:
                if (Input.GetMouseButton(0))
                {
                    EnterGameplayState();
                }
                break;
            case GameState.Gameplay:
                // character moving
                move.transform.position += camVelocity * Time.fixedDeltaTime;
                // Speed grows with distance: 2 plus z/41, so at z = 82 it is 4 units per second.
                // Each step applies the value computed on the previous step. On a round's first
                // step, that is whatever the static field still holds, such as the near-zero value
                // left by a previous game over.
                camVelocity = new Vector3(0f, 0f, 2f) + new Vector3(0, 0, move.transform.position.z / 41f);

                switch (GTData.Mode)
                {
                    case GameMode.Ball:
                    case GameMode.Tank1:
                    case GameMode.Tank2:
                    case GameMode.Tank3:
                    case GameMode.Tank4:
                    case GameMode.Ball_Cartoon:
                    case GameMode.Ship1:
                    case GameMode.Ship4:
                        // Only the pawns decide a win in these modes. A pawn is marked finished
                        // once its z reaches the finish line and is not checked again. With an
                        // empty pawn list, hasWin stays true and the round is won on the first
                        // gameplay step.
                        bool hasWin = true;
                        for (int i = 0; i < pawns.Count; i++)
                        {
                            var pawn = pawns[i];
                            if (pawn.isFinishRace == false)
                            {
                                if (pawn.transform.position.z >= level.length + startPositionZ)
                                {
                                    pawn.isFinishRace = true;
                                }
                                else
                                {
                                    hasWin = false;
                                }
                            }
                        }
                        if (hasWin)
                        {
                            // Moving to GameOver stops this check from running again, so the level
                            // increment in EnterGameOverState happens once per detected win.
                            EnterGameOverState(GameOverType.Win);
                        }
                        break;
                    case GameMode.Tank5:
                    case GameMode.Tank6:
                    case GameMode.Tank7:
                    case GameMode.Tank8:
                        // The single player is both the progress source and the win condition
                        // here. Progress is updated before the finish test, so it can read 100 on
                        // the winning step.
                        GenerateProgress(tank.transform);
                        if (tank.transform.position.z >= level.length + startPositionZ)
                        {
                            EnterGameOverState(GameOverType.Win);
                        }
                        break;

                    case GameMode.Ship2:
                    case GameMode.Ship3:
                        GenerateProgress(ship.transform);
                        if (ship.transform.position.z >= level.length + startPositionZ)
                        {
                            EnterGameOverState(GameOverType.Win);
                        }
                        break;
                }
                break;
            case GameState.GameOver:
                // character moving
                move.transform.position += camVelocity * Time.fixedDeltaTime;

                // Move keeps coasting after the round ends. Unity's Slerp interpolates magnitude
                // linearly, so each step multiplies speed by 1 − 10·dt: 0.8 at the default 0.02
                // step. From a speed of 4, it falls under 0.01 after 27 steps, about 0.54 seconds.
                float lastSpeed = camVelocity.magnitude;
                camVelocity = Vector3.Slerp(camVelocity, Vector3.zero, Time.fixedDeltaTime * 10f);
                // On the step that speed drops below 0.01, each pawn gets one tumbling timer after
                // a win.
                if (camVelocity.magnitude < 0.01f && lastSpeed >= 0.01f)
                {
                    // After a crash this loop still runs but adds no timers. After a win, each
                    // pawn tumbles after its own random delay of up to 0.5 seconds.
                    for (int i = 0; i < pawns.Count; i++)
                    {
                        var pawn = pawns[i];
                        if (gameOverType == GameOverType.Win)
                        {
                            GTSingleton<GTTimerManager>.Instance.AddTimer(UnityEngine.Random.Range(0f, 0.5f), () => { pawn.PlayAnimation("tumbling", 0f); }, 1);
                        }
                    }
                }

                break;
        }
    }
}
