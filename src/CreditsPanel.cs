/*
 * Shows and hides a credits panel with DOTween fades. ShowPanel sets up the social-media button
 * for the current language, restores the special-thanks text, zeroes the alpha of every listed
 * image and text, activates the panel and fades them all in. HidePanel fades them out and
 * deactivates the panel when the image fades finish. The _panelClosed flag blocks repeated hides,
 * and ButtonHidePanel also needs the canClose value from the last ShowPanel call.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreditsPanel : MonoBehaviour
{
    public Text GameTitleText;
    public GameObject Panel;

    public List<Image> Images;
    public List<Text> Texts;

    public Text SpecialThanksText;
    /// <summary>
    /// Captured in Awake so each ShowPanel puts the special-thanks text back to its scene value,
    /// whatever changed it while the panel was open.
    /// </summary>
    private string _original_specialThanksText;
    public Button SocialMediaButton;
    public Image SocialMediaImage;
    public Sprite InstagramSprite;
    public Sprite WeiboSprite;

    /// <summary>
    /// Set on each ShowPanel; only ButtonHidePanel checks it, so a direct HidePanel call closes the
    /// panel even when this is false.
    /// </summary>
    private bool _canClose;
    /// <summary>
    /// True from a hide until the next show, so repeated hide calls don't start fades again.
    /// </summary>
    private bool _panelClosed;

    private void Awake()
    {
        _original_specialThanksText = SpecialThanksText.text;
    }

    public void OpenDiscord()
    {
        GameplayManager.Instance.VibrateDeviceMedium();
        Application.OpenURL("https://discord.gg/example-invite");
    }

    public void ShowPanel(bool canClose)
    {
        // Weibo is chosen if the game's language is Simplified Chinese or the device language is
        // any Chinese variant; every other case gets Instagram.
        if (AutoLocalization.LocalizationData.Entity.CurrentLanguage == AutoLocalization.AvailableLanguage.ChineseSimp || Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional) 
        {
            SocialMediaImage.sprite = WeiboSprite;
            // Cleared first because ShowPanel can run many times; without this each show would add
            // another handler and one click would open several pages.
            SocialMediaButton.onClick.RemoveAllListeners();
            SocialMediaButton.onClick.AddListener(delegate
            {
                Application.OpenURL("https://www.weibo.com/0000000000");
                GameplayManager.Instance.VibrateDeviceMedium();
            });
        }

        else
        {
            SocialMediaImage.sprite = InstagramSprite;
            SocialMediaButton.onClick.RemoveAllListeners();
            SocialMediaButton.onClick.AddListener(delegate
            {
                GameplayManager.Instance.VibrateDeviceMedium();
                // Taken before the app URL opens, as the start point for the coroutine's
                // one-second check.
                var startTime = Time.realtimeSinceStartup;
                Application.OpenURL("instagram://user?username=examplestudio");
                StartCoroutine(OpenWebPageIfAppMissing());

                // If the app URL switched away from the game, the next frame runs only on return,
                // more than a second of real time later; if it came quickly, treat the app as
                // missing and open the web page instead.
                IEnumerator OpenWebPageIfAppMissing()
                {
                    yield return null;
                    if (Time.realtimeSinceStartup - startTime <= 1)
                        Application.OpenURL("https://www.instagram.com/examplestudio/");
                }
            });
        }

        GameTitleText.text = AutoLocalization.LocalizationData.Entity.GetLocalizedText("game_title");
        GameTitleText.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.LocalizationData.Entity.CurrentLanguage];
        
        _panelClosed = false;
        _canClose = canClose;
        SpecialThanksText.text = _original_specialThanksText;

        // Fades left from a hide are killed, so their completion can't hide the panel again, and
        // alpha is zeroed before the panel activates so nothing flashes at full opacity before the
        // fade-in starts.
        Images.ForEach(image =>
        {
            image.DOKill();
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        });
        Texts.ForEach(text =>
        {
            text.DOKill();
            text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
        });

        Panel.SetActive(true);

        Images.ForEach(image =>
        {
            image.DOFade(1, 2f).SetEase(Ease.InSine);
        });
        Texts.ForEach(text =>
        {
            text.DOFade(1, 2f).SetEase(Ease.InSine);
        });
    }

    public void ButtonHidePanel()
    {
        if (!_canClose || _panelClosed)
            return;
        GameplayManager.Instance.VibrateDeviceLight();
        HidePanel();
    }

    public void HidePanel()
    {
        if (_panelClosed)
            return;
        _panelClosed = true;

        Images.ForEach(image =>
        {
            // Each image's completion deactivates the panel, so it goes inactive when the fades
            // end; the text fades have no callback, so with an empty Images list the panel stays
            // active.
            image.DOFade(0, 2f).SetEase(Ease.OutSine).OnComplete(delegate
            {
                Panel.SetActive(false);
            });
        });
        Texts.ForEach(text =>
        {
            text.DOFade(0, 2f).SetEase(Ease.OutSine);
        });
    }
}
