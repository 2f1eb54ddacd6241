/*
 * These are plain serializable groups of UI references. The host fills one of each and writes them
 * into UIHandler's private fields, and each UIPanels field, read by reflection, becomes a child
 * panel named after it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The groups of UI references that UIHandler serializes.
/// </summary>
[Serializable]
public class GamePlayUIElements
{
    public Text txtCoin;
    public Text txtScore;
}

[Serializable]
public class OptionsUIElements
{
    public Text InputType;
    public Text Quality;
    public Button RecalibrateGyro;
    public Toggle Vibration;
}

[Serializable]
public class GameOverUIElements
{
    public Text Coins;
    public Text Score;
    public Text Distance;
}

[Serializable]
public class ShopUIElements
{
    public Text Coins;
}

[Serializable]
public class UIPanels
{
    /// <summary>
    /// This is the only panel the host activates when the scene loads.
    /// </summary>
    public GameObject MainMenu;
    public GameObject Options;
    public GameObject Pause;
    public GameObject Playing;
    public GameObject Lost;
    public GameObject Shop;
    public GameObject Credits;
}
