/*
 * Shows the end-of-game panel with one of two result objects, chosen by which side won. While
 * enabled, it listens for the scene-refresh event, which closes the panel and hides both objects.
 * Callers should open it through the overload that takes a winner, so the matching object is
 * active before the base menu opens. Toggling does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverMenu : Menu
{
    public GameObject HeroWins;
    public GameObject HeroLoses;

    public enum E_Winner
    {
        Boss,
        Hero
    }

    private void OnEnable()
    {
        EventManager.RefreshScene += Refresh;
    }

    private void OnDisable()
    {
        EventManager.RefreshScene -= Refresh;
    }

    public override void Init()
    {
        base.Init();

        HeroLoses.SetActive(false);
        HeroWins.SetActive(false);
    }

    public void Refresh()
    {
        CloseMenu();

        HeroLoses.SetActive(false);
        HeroWins.SetActive(false);
    }


    public override void ToggleMenu()
    {
    }

    public override void OpenMenu()
    {
        Debug.LogWarning("Do not use GameOverMenu.OpenMenu() without winner value!");
        base.OpenMenu();
    }

    public void OpenMenu(E_Winner winner)
    {
        UpdateWinnerText(winner);
        base.OpenMenu();
    }

    private void UpdateWinnerText(E_Winner winner)
    {
        // A value that matches neither case leaves both objects as they were.
        switch (winner)
        {
            case E_Winner.Boss:
                HeroWins.SetActive(false);
                HeroLoses.SetActive(true);
                break;
            case E_Winner.Hero:
                HeroWins.SetActive(true);
                HeroLoses.SetActive(false);
                break;
        }
    }
}
