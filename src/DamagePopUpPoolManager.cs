/*
 * Awake fills two lists kept index for index: the pop-up texts and their remaining seconds. Update
 * moves and counts down only the active pop-ups, and Use takes the entry at nextPopUp in a ring.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pop-ups showing damage amounts, used in turn: each shows its amount at a position, rises and
/// hides after popUpTime.
/// </summary>
public class DamagePopUpPoolManager : Singleton<DamagePopUpPoolManager>
{
    protected DamagePopUpPoolManager() { }

    [Tooltip("A pop-up with a Text.")]
    public GameObject popUp;
    [Tooltip("Copies made on Awake; when all are showing, the next use takes the oldest.")]
    public int poolSize = 10;
    [Tooltip("Seconds a pop-up shows.")]
    public float popUpTime = 1f;
    [Tooltip("Units a second a pop-up rises.")]
    public float riseSpeed = 1f;

    private List<Text> popUps = new List<Text>();
    private List<float> timeLeft = new List<float>();
    private int nextPopUp;

    void Awake()
    {
        // poolSize must be at least 1; with an empty pool, Use would index an empty list and take
        // a modulo by zero.
        for (int i = 0; i < poolSize; i++)
        {
            GameObject copy = Instantiate(popUp);
            copy.transform.SetParent(transform);
            copy.SetActive(false);
            // The root of the popUp prefab must carry the Text, since Update and Use reach the
            // pop-up only through it.
            popUps.Add(copy.GetComponent<Text>());
            timeLeft.Add(0);
        }
    }

    void Update()
    {
        for (int i = 0; i < popUps.Count; i++)
        {
            if (popUps[i].gameObject.activeSelf)
            {
                popUps[i].transform.position += Vector3.up * riseSpeed * Time.deltaTime;
                timeLeft[i] -= Time.deltaTime;
                if (timeLeft[i] <= 0)
                {
                    popUps[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public void Use(float amount, Vector3 position)
    {
        Text text = popUps[nextPopUp];
        timeLeft[nextPopUp] = popUpTime;
        // The index wraps, so with the default 10, entry 0 follows entry 9 even if it is still
        // showing, and its time restarts at popUpTime.
        nextPopUp = (nextPopUp + 1) % popUps.Count;

        text.transform.position = position;
        text.gameObject.SetActive(true);
        // "0.#" keeps at most one decimal: 12.34 shows as 12.3, and 12.0 shows as 12.
        text.text = amount.ToString("0.#");
    }
}
