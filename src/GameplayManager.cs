using System.Collections.Generic;
using AutoLocalization;
using UnityEngine;

public class GameplayManager : MonoBehaviour
{
    public static GameplayManager Instance;

    public Font EnglishFont;
    public Font ChineseSimpFont;
    public Dictionary<AvailableLanguage, Font> LanguageFontMap;

    public PopupPanel PopupPanel;
    public GameLevel CurrentGameLevel;

    private void Awake()
    {
        Instance = this;
        LanguageFontMap = new Dictionary<AvailableLanguage, Font>
        {
            { AvailableLanguage.English, EnglishFont },
            { AvailableLanguage.ChineseSimp, ChineseSimpFont },
        };
    }

    public void VibrateDeviceMedium()
    {
        Handheld.Vibrate("medium");
    }

    public void VibrateDeviceLight()
    {
        Handheld.Vibrate("light");
    }
}
