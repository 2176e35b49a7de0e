using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A panel of buttons driven by the hero's menu input. One menu is active at a time; while one is
/// open the hero's input goes to it instead of the hero.
/// </summary>
public class Menu : MonoBehaviour
{
    [Tooltip("Shown while the menu is open.")]
    public GameObject panel;
    [Tooltip("In selection order; the first is selected when the menu opens.")]
    public Button[] buttons;
    protected int selectedButton;

    void Start()
    {
        Init();
    }

    /// <summary>
    /// Opens the menu if the GameManager starts with it active, otherwise hides it.
    /// </summary>
    public virtual void Init()
    {
        if (Singleton<GameManager>.Instance.activeMenu == this)
        {
            OpenMenu();
        }
        else
        {
            panel.SetActive(false);
        }
    }

    public virtual void OpenMenu()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        // Another open menu is closed first, so only one panel shows.
        if (gameManager.activeMenu != null && gameManager.activeMenu != this)
        {
            gameManager.activeMenu.CloseMenu();
        }
        gameManager.activeMenu = this;
        gameManager.heroGamestate = GameManager.E_State.Menu;
        panel.SetActive(true);
        Select(0);
    }

    /// <summary>
    /// Closing a menu that is not the active one only hides it.
    /// </summary>
    public virtual void CloseMenu()
    {
        panel.SetActive(false);
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager.activeMenu == this)
        {
            gameManager.activeMenu = null;
            gameManager.heroGamestate = GameManager.E_State.Gameplay;
        }
    }

    /// <summary>
    /// Opens only while no other menu is open: the main and game-over menus close by their own buttons.
    /// </summary>
    public virtual void ToggleMenu()
    {
        if (Singleton<GameManager>.Instance.activeMenu == this)
        {
            CloseMenu();
        }
        else if (Singleton<GameManager>.Instance.activeMenu == null)
        {
            OpenMenu();
        }
    }

    public void ConfirmSelection()
    {
        buttons[selectedButton].onClick.Invoke();
    }

    /// <summary>
    /// Past the last button the selection wraps to the first.
    /// </summary>
    public void SelectNext()
    {
        Select((selectedButton + 1) % buttons.Length);
    }

    public void SelectPrevious()
    {
        Select((selectedButton + buttons.Length - 1) % buttons.Length);
    }

    void Select(int index)
    {
        selectedButton = index;
        buttons[selectedButton].Select();
    }
}
