/*
 * Runs a game session's pause, win, defeat and revive flow, sharing state through Info.gameOver,
 * Info.pause and Time.timeScale. SetDNA accumulates progress and calls Win at 1. Win and Defeat
 * both open the game-over panel through GameOver, which freezes time. A revive goes through the ad
 * plug's RewardVideo and ends in ResumeGame, which restores health, stamina and time and marks the
 * revive as used.
 */
using UnityEngine;
using UnityEngine.UI;

public class Controller : MonoBehaviour
{
    [Header("State")]
    [Range(0, 1)]
    public float DNA;
    [Header("Requirement")]
    public GameObject enemySound;
    public GameObject menu;
    public GameObject gameOver;
    public GameObject pauseIcon;
    public GameObject loadingText;
    bool gameComplited;
    bool reviveUsed;
    void Update()
    {
        // Escape is ignored once the game is over, so pausing cannot reopen the menu over the
        // game-over panel.
        if (Input.GetKeyDown(KeyCode.Escape) && !Info.gameOver)
            Pause();
    }
    public void PlayEnemySound(Vector3 position)
    {
        Destroy(Instantiate(enemySound, position, Quaternion.identity), 0.384f);
    }
    public void SetDNA(float value)
    {
        DNA += value;
        if (DNA >= 1)
            Win();
    }
    public void Defeat()
    {
        GameOver("Game Over");
        // The revive option is kept only for the first defeat and only with a network connection,
        // because revive requests a rewarded ad.
        if (reviveUsed || Application.internetReachability == NetworkReachability.NotReachable)
            HideReviveOption();
    }
    void GameOver(string communique)
    {
        gameOver.SetActive(true);
        gameOver.GetComponentInChildren<Text>().text = communique;
        if(pauseIcon) pauseIcon.SetActive(false);
        Info.gameOver = true;
        Time.timeScale = 0;
    }
    public void HideReviveOption()
    {
        gameOver.transform.Find("Revive").gameObject.SetActive(false);
    }
    public void ResumeGame()
    {
        gameOver.SetActive(false);
        if (pauseIcon) pauseIcon.SetActive(true);
        loadingText.SetActive(false);
        Library.player.health = Library.player.maxHealth;
        Library.player.SetStamina(100);
        Library.ui.UpdateHealthBar();
        Library.ui.UpdateStaminaBar();
        reviveUsed = true;
        Info.gameOver = false;
        Time.timeScale = 1;
    }
    public void Win()
    {
        HideReviveOption();
        // Missions count from 0, so mission 38 advances to 39, while mission 39 is the last and
        // ends the game.
        if (Progress.mission + 1 < 40)
        {
            Progress.NextMission(1);
            GameOver("Stage Completed");
        }
        else
        {
            gameComplited = true;
            GameOver("Last Level Reached");
        }
    }
    public void LoadEditorScene()
    {
        OnSceneQuit();
        Scene.Load(SceneName.CreatureEditor);
    }
    void OnSceneQuit()
    {
        Info.gameOver = Info.pause = false;
        Time.timeScale = 1;
    }
    public void Pause()
    {
        if (pauseIcon) pauseIcon.SetActive(Info.pause);
        // Time scale is taken from the flag's old value, before it flips.
        Time.timeScale = Info.pause.ToInt();
        Info.pause = !Info.pause;
        menu.SetActive(Info.pause);
    }
    public void Restart()
    {
        OnSceneQuit();
        // After the last level, restarting goes to the menu instead of replaying.
        Scene.Load(gameComplited ? SceneName.Menu : SceneName.Game);
    }
    public void Quit()
    {
        OnSceneQuit();
        Scene.Load(SceneName.Menu);
    }
    public void RewardVideo()
    {
        gameOver.SetActive(false);
        loadingText.SetActive(true);
        Library.plug.RewardVideo();
    }
}
