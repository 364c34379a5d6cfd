/*
 * HUD options asset: flags for which elements show and whether the music or sound toggles use two
 * buttons, score label prefixes that default to empty, and a coin reward for game over.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HudData", menuName = "ObroVik/Hud Data", order = 1)]
public class ScriptableHud : ScriptableObject
{
    public bool showLevel;
    public bool showCoins;
    public bool showMockBanner;
    public bool musicToggleIsTwoButtons;
    public bool soundToggleIsTwoButtons;
    public bool skipScoreOverlay = false;

    public string scorePrefix = string.Empty;
    public string overlayScorePrefix = string.Empty;
    public string bestScorePrefix = string.Empty;
    public string accumulatedScorePrefix = string.Empty;

    public bool showMenuButtonsPanel = true;

    public bool showAccumulatedScore = true;

    public int gameoverRvCoinReward = 10;

}
