using System;
using AutoLocalization;
using UnityEngine;
using UnityEngine.UI;

public class PopupPanel : MonoBehaviour
{
    public GameObject Panel;
    public Text MessageText;

    private Action _onHidden;

    public void ShowPanel(string message, Action onHidden)
    {
        MessageText.font = GameplayManager.Instance.LanguageFontMap[LocalizationData.Entity.CurrentLanguage];
        MessageText.text = message;
        _onHidden = onHidden;
        Panel.SetActive(true);
    }

    /// <summary>The OK button's handler.</summary>
    public void HidePanel()
    {
        Panel.SetActive(false);
        if (_onHidden != null)
            _onHidden();
    }
}
