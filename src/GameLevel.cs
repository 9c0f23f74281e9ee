using AutoLocalization;
using UnityEngine;
using UnityEngine.UI;

public class GameLevel : MonoBehaviour
{
    public int LevelId;
    public Text DialogueText;

    public void ShowDialogue(string key)
    {
        DialogueText.font = GameplayManager.Instance.LanguageFontMap[LocalizationData.Entity.CurrentLanguage];
        DialogueText.text = LocalizationData.Entity.GetLocalizedText(key);
    }
}
