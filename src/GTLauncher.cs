/*
 * Boots the framework from one scene object that persists across scenes. Awake sets runtime
 * options and a quality level, records the startup screen size and game mode, loads user
 * preferences, picks the resource mode and then runs the setup step. Start runs a coroutine that
 * parents the async, coroutine, window and audio services under this object, waits one frame and
 * loads the main scene. From then on, this object's Update, FixedUpdate and LateUpdate drive the
 * framework's timer, update, async, resource and action loops.
 */
using System.Collections;
using MMO.Framework;
using MMO.Framework.Audio;
using MMO.Framework.Log;
using MMO.Framework.Resource;
using MMO.Framework.Timer;
using MMO.Framework.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// GT框架启动器
/// </summary>
public class GTLauncher : MonoBehaviour
{
    public GameMode gameMode;

    [SerializeField()] public ResourceType ResType = ResourceType.TYPE_ASSETDATABASE;

    private void Awake()
    {
        Time.timeScale = 1;
        Application.runInBackground = true;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Optimize();

        GTApp.IsLaunched = true;
        GTApp.OriginScreenWidth = Screen.width;
        GTApp.OriginScreenHeight = Screen.height;
        GTData.Mode = gameMode;
        
        //GTData
        GTData.Instance.Init();

        // 资源模式选择
        GTResourceManager.Instance.Type = ResType;

        // Keeps the launcher alive when LoadMainScene replaces the current scene, so the per-frame
        // manager loops keep running.
        DontDestroyOnLoad(gameObject);

        ShowFPS();

        GameSetup.StartSetup();

    }

    public enum MobileQuality
    {
        VeryLow,
        Low,
        Medium,
        High,
        VeryHigh,
        Ultra
    }
    void Optimize()
    {
       // Quality is fixed here, so the switch below always sets quality level 4.
       MobileQuality quality = MobileQuality.VeryHigh;
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                int screenWidth = Screen.width;
                int screenHeight = Screen.height;

                // Only a 1080x2220 Android screen is scaled, by 0.8 to 864x1776 full screen; other
                // sizes are left as they are.
                if(screenWidth == 1080 && screenHeight == 2220) {
                    int setHeight = (int)(screenHeight * 0.8f);
                    int setWidth = (int)(screenWidth * 0.8f);

                    Screen.SetResolution(setWidth, setHeight, true);
                }
                break;
            case RuntimePlatform.IPhonePlayer:
                break;
            default:
                break;

        }

        // Each MobileQuality value maps to the level of its position, from VeryLow at 0 up to
        // Ultra at 5.
        switch (quality)
        {
            case MobileQuality.VeryLow:
                QualitySettings.SetQualityLevel(0);
                break;
            case MobileQuality.Low:
                QualitySettings.SetQualityLevel(1);
                break;
            case MobileQuality.Medium:
                QualitySettings.SetQualityLevel(2);
                break;
            case MobileQuality.High:
                QualitySettings.SetQualityLevel(3);
                break;
            case MobileQuality.VeryHigh:
                QualitySettings.SetQualityLevel(4);
                break;
            case MobileQuality.Ultra:
                QualitySettings.SetQualityLevel(5);
                break;

        }
    }

    private void Start()
    {
        StartCoroutine(StartGame());
    }

    IEnumerator LoadMainScene()
    {
        yield return SceneManager.LoadSceneAsync( "MainScene");
    }
    
    IEnumerator StartGame()
    {
        // 异步服务根
        GTAsync.Instance.SetRoot(this.transform);
        GTCoroutinue.Instance.SetRoot(this.transform);
        // 窗口管理根
        GTWindowManager.Instance.Init();
        GTWindowManager.Instance.AddRoot();
        // Waits one frame after creating the window roots, before tags and managers are
        // initialised.
        yield return null;
        // 初始化标签
        InitTag();
        // 初始化管理器
        InitManager();
        yield return LoadMainScene();
    }
    /// <summary>
    /// 初始化TAG
    /// </summary>
    void InitTag()
    {
        GTLog.Open("TAG_ACTOR");
    }

    /// <summary>
    /// 初始化管理器
    /// </summary>
    void InitManager()
    {
        GTAudioManager.Instance.SetRoot(this.transform);
        // SecondTick runs every second and GCCollect every 20 seconds, both starting at once.
        InvokeRepeating("SecondTick", 0, 1);
        InvokeRepeating("GCCollect", 0, 20);

    }

    void SecondTick()
    {
       
    }

    void ShowFPS()
    {
       
    }

    private void Update()
    {
        // Runs each framework loop once per frame, in this order: timers, then updates, then async
        // work, then resource loading.
        GTTimerManager.Instance.Execute();
        GTUpdate.Instance.Execute();
        GTAsync.Instance.Execute();
        GTResourceManager.Instance.Execute();
    }

    private void FixedUpdate()
    {
        GTAction.Update();
    }

    private void LateUpdate()
    {
        GTUpdate.Instance.ExecuteLateUpdate();
    }

    void OnApplicationQuit()
    {
        GTTimerManager.Instance.DelTimer(SecondTick);
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    private void GCCollect()
    {
        System.GC.Collect();
    }
}
