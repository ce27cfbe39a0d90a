/*
 * Window that switches between a main-menu panel and a game-over panel according to GTWorld's game
 * state. The constructor sets the window's type, prefab path and show mode. OnAwake looks up the
 * child objects by path. RefreshUI is public and applies the current state each time it is called.
 * Tapping the game-over text sends the world back to the main menu.
 */
using DG.Tweening;
using MMO.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

public class UIMainMenu : GTWindow
{
    private GameObject mainMenuGameObject;
    private GameObject gameOverGameObject;

    private Text mainMenuText;
    private Text gameOverText;

    private Text gameOverLevelText;
    private Text gameOverLevelCompleteText;

    private Image gameOverLevelComplete;
    private Image gameOverBackground;

    private RectTransform handTransform;
    private Tweener handTweener;

    public UIMainMenu()
    {
        Type = EWindowType.Window;
        Path = "UI/UIMainMenu";
        MaskType = EWindowMaskType.None;
        ShowMode = EWindowShowMode.HideOther;
    }

    protected override void OnAwake()
    {
        // These child paths must match the prefab hierarchy. If a child is missing, Find returns
        // null and the lookup that follows throws.
        this.mainMenuGameObject = this.transform.Find("MainMenu").gameObject;
        this.gameOverGameObject = this.transform.Find("GameOver").gameObject;
        this.gameOverText = this.gameOverGameObject.transform.Find("GameOverText").GetComponent<Text>();
        this.mainMenuText = this.mainMenuGameObject.transform.Find("MainMenuText").GetComponent<Text>();

        this.gameOverBackground = this.gameOverGameObject.transform.Find("Background").GetComponent<Image>();
        this.gameOverLevelComplete = this.gameOverGameObject.transform.Find("LevelComplete").GetComponent<Image>();

        this.gameOverLevelText = this.gameOverGameObject.transform.Find("LevelComplete/Level").GetComponent<Text>();
        this.gameOverLevelCompleteText = this.gameOverGameObject.transform.Find("LevelComplete/LevelCompleted").GetComponent<Text>();

        this.handTransform = this.mainMenuGameObject.transform.Find("Hand").GetComponent<RectTransform>();
    }

    protected override void OnAddButtonListener()
    {
        // The game-over text itself works as the continue or restart button.
        UIEventListener.Get(this.gameOverText.gameObject).onClick = OnTapToContinueClick;
    }

    public void RefreshUI()
    {
        switch (GTWorld.Instance.state)
        {
            case GameState.MainMenu:
                {
                    this.mainMenuGameObject.SetActive(true);
                    this.gameOverGameObject.SetActive(false);

                    // The earlier loop is killed so repeated refreshes don't stack hand tweens.
                    if (handTweener != null)
                    {
                        handTweener.Kill();
                    }

                    // Reset to the left end first. After 0.1 seconds the hand moves to x = 90 and
                    // back without end, because -1 loops with Yoyo repeats indefinitely.
                    handTransform.anchoredPosition3D = new Vector3(-90, -262, 0);
                    PlayInvoke(0.1f, () =>
                    {
                        handTweener = handTransform.DOAnchorPos3D(new Vector3(90, -262, 0), 1).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
                    });
                }
                break;
            case GameState.Gameplay:
                {
                    this.mainMenuGameObject.SetActive(false);
                    this.gameOverGameObject.SetActive(false);
                }
                break;
            // Panels are left as they are while the result is being worked out.
            case GameState.GameOverCalculate:
                {

                }
                break;
            case GameState.GameOver:
                {
                    this.mainMenuGameObject.SetActive(false);
                    this.gameOverGameObject.SetActive(true);

                    // Staggered fades: the background reaches 60% alpha over 0.2 s, the level
                    // panel fades in from 0.2 s, and the tap text from 0.4 s, so everything is
                    // visible by 0.6 s.
                    this.gameOverBackground.color = new Color(0.03f, 0.03f, 0.03f, 0);
                    this.gameOverBackground.DOFade(0.6f, 0.2f);

                    this.gameOverLevelComplete.color = new Color(1, 1, 1, 0);
                    this.gameOverLevelComplete.DOFade(1, 0.2f).SetDelay(0.2f);

                    this.gameOverText.color = new Color(1, 1, 1, 0);
                    this.gameOverText.DOFade(1, 0.2f).SetDelay(0.4f);

                    // Only Win and Crash set texts. Any other result keeps whatever text was last
                    // shown.
                    switch (GTWorld.Instance.gameOverType)
                    {
                        case GameOverType.Win:
                            {
                                this.gameOverText.text = "Tap To Continue";
                                this.gameOverLevelText.text = string.Format("Level {0}", GTData.Prefs.level);
                                this.gameOverLevelCompleteText.text = "Completed!";
                            }
                            break;
                        case GameOverType.Crash:
                            {
                                this.gameOverText.text = "Tap To Restart";
                                this.gameOverLevelText.text = string.Format("Level {0}", GTData.Prefs.level);
                                // Progress is shown as it is, followed by %; e.g. 45 gives "45%
                                // Completed".
                                this.gameOverLevelCompleteText.text = string.Format("{0}% Completed", GTWorld.Instance.progress);
                            }
                            break;
                    }
                }
                break;
        }
    }

    private void OnTapToContinueClick(GameObject go)
    {
        GTWorld.Instance.EnterMainMenu();
    }
}
