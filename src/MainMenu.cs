/*
 * Main menu panel that shows the hero and boss health bars when it closes. On a scene-refresh
 * event it closes and deactivates its own game object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : Menu
{

    private void OnEnable()
    {
        EventManager.RefreshScene += Refresh;
    }

    private void OnDisable()
    {
        EventManager.RefreshScene -= Refresh;
    }

    public void Refresh()
    {
        CloseMenu();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Empty override, so toggling leaves this menu as it is.
    /// </summary>
    public override void ToggleMenu()
    {
    }

    public override void CloseMenu()
    {
        Singleton<GameManager>.Instance.heroHealthUI.Show();
        Singleton<GameManager>.Instance.bossHealthUI.Show();
        base.CloseMenu();
    }
}
