using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's single end-of-game menu: shows the end panel with both scores and the winner.
/// </summary>
public class GameMenu : MonoBehaviour {
    public static GameMenu Instance;

    public GameObject EndPanel;
    public Text ResultText;

    private void Awake()
    {
        Instance = this;
    }

    public void OnEnd(bool show, int botScore, int topScore)
    {
        EndPanel.SetActive(show);
        string winner = (botScore > topScore) ? "bottom wins" : (topScore > botScore) ? "top wins" : "a draw";
        ResultText.text = "Bottom " + botScore + " : " + topScore + " top, " + winner;
    }
}
