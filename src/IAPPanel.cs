/*
 * Runs a support panel with three paid tiers, a decline option and a watch-ad button, fading them
 * in and out with DOTween. Awake makes every graphic transparent and hides the panel. ShowPanel
 * resets that transparency, fills text, prices and purchased state through RefreshPanel, then
 * fades the rows in one after another. The purchase and decline handlers are gated by two flags:
 * _panelClosed, which is set while the panel is hiding, and Purchasing. Only then do they pass the
 * request to Purchaser. PurchaseFailed and the FinishPurchase methods handle the outcome, and
 * every path ends in AfterIAP.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using DG.Tweening;
using UnityEngine.Advertisements;

public class IAPPanel : MonoBehaviour {

    public GameObject Panel;
    public Purchaser Purchaser;

    public Image BgImage;
    public Image BgImage2;

    public Image ExtremeLoveButtonImage;
    public Image GreatLoveButtonImage;
    public Image GenerousLoveButtonImage;
    public Image WatchAdButtonImage;
    
    /// <summary>
    /// Each list holds the graphics of one row so that a single loop can set or fade all of them.
    /// An empty list simply leaves that row without images.
    /// </summary>
    public System.Collections.Generic.List<Image> ExtremeLoveImages;
    public System.Collections.Generic.List<Image> GreatLoveImages;
    public System.Collections.Generic.List<Image> GenerousLoveImages;
    public System.Collections.Generic.List<Image> NoImages;
    public System.Collections.Generic.List<Image> WatchAdButtonImages;



    public Button ExtremeLoveButton;
    public Button GreatLoveButton;
    public Button GenerousLoveButton;
    public Button NoLoveButton;
    public Button WatchAdButtonButton;

    public Text TextTopTitle;

    public Text ExtremeLoveTitle;
    public Text GreatLoveTitle;
    public Text GenerousLoveTitle;
    public Text NoTitle;
    public Text WatchAdTitle;



    public Text ExtremeLovePrice;
    public Text GreatLovePrice;
    public Text GenerousLovePrice;

    /// <summary>
    /// Each object is switched off and on again when its tier is bought, so its effect restarts
    /// even if it is still active from an earlier purchase.
    /// </summary>
    public GameObject ExtremeLoveParticle;
    public GameObject GreatLoveParticle;
    public GameObject GenerousLoveParticle;


    public AudioClip PurchaseLoveEffect;
    /// <summary>
    /// ShowPanel overwrites this with the localized clip from AudioManager on every show, so
    /// whatever is assigned in the Inspector is replaced before the panel is first used.
    /// </summary>
    public AudioClip PurchaseLoveThankYou;

    /// <summary>
    /// RefreshPanel tints a tier's button image with one of these colours, depending on whether
    /// that tier is already owned. It only does this when Purchaser is initialized.
    /// </summary>
    public Color NonPurchasedColor;
    public Color PurchasedColor;

    /// <summary>
    /// Set just before a Buy call so that repeated taps are dropped. It is cleared only by
    /// PurchaseFailed or by the next ShowPanel.
    /// </summary>
    public bool Purchasing;

    /// <summary>
    /// True from the start of HidePanel until the NoTitle fade-in in ShowPanel completes. While it
    /// is true, HidePanel, NoLove and the purchase handlers all return at once.
    /// </summary>
    private bool _panelClosed;


    /// <summary>
    /// Sets the alpha of every row graphic to zero, so the first ShowPanel fades up from
    /// transparent rather than flashing at full opacity. TextTopTitle is left alone here because
    /// ShowPanel zeroes it itself.
    /// </summary>
    private void Awake()
    {
        BgImage.color = new Color(BgImage.color.r, BgImage.color.g, BgImage.color.b, 0);
        BgImage2.color = new Color(BgImage2.color.r, BgImage2.color.g, BgImage2.color.b, 0);
        
        ExtremeLoveImages.ForEach(image =>
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        });
        GreatLoveImages.ForEach(image =>
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        });
        GenerousLoveImages.ForEach(image =>
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        });
        NoImages.ForEach(image =>
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        });

        ExtremeLoveTitle.color = new Color(ExtremeLoveTitle.color.r, ExtremeLoveTitle.color.g, ExtremeLoveTitle.color.b, 0);
        GreatLoveTitle.color = new Color(GreatLoveTitle.color.r, GreatLoveTitle.color.g, GreatLoveTitle.color.b, 0);
        GenerousLoveTitle.color = new Color(GenerousLoveTitle.color.r, GenerousLoveTitle.color.g, GenerousLoveTitle.color.b, 0);
        NoTitle.color = new Color(NoTitle.color.r, NoTitle.color.g, NoTitle.color.b, 0);



        ExtremeLovePrice.color = new Color(ExtremeLovePrice.color.r, ExtremeLovePrice.color.g, ExtremeLovePrice.color.b, 0);
        GreatLovePrice.color = new Color(GreatLovePrice.color.r, GreatLovePrice.color.g, GreatLovePrice.color.b, 0);
        GenerousLovePrice.color = new Color(GenerousLovePrice.color.r, GenerousLovePrice.color.g, GenerousLovePrice.color.b, 0);


        WatchAdButtonImages.ForEach(image =>
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        });


        WatchAdTitle.color = new Color(WatchAdTitle.color.r, WatchAdTitle.color.g, WatchAdTitle.color.b, 0);




        // The panel stays inactive until ShowPanel turns it on.
        Panel.SetActive(false);
    }

    /// <summary>
    /// Shows an ad with no placement argument, and only if the Advertisement API reports one is
    /// ready. Otherwise the tap does nothing.
    /// </summary>
    public void WatchAd()
    {
        if(Advertisement.IsReady())
            Advertisement.Show();
    }

    /// <summary>
    /// Refreshes the fonts and localized strings for the current language, then sets each tier's
    /// price text and button state. It is called by ShowPanel before any fade starts.
    /// </summary>
    public void RefreshPanel()
    {
        NoLoveButton.enabled = true;


        ExtremeLoveTitle.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage];
        GreatLoveTitle.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage];
        GenerousLoveTitle.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage];
        NoTitle.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage];
        ExtremeLoveTitle.text = AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("iap_item_high");
        GreatLoveTitle.text = AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("iap_item_mid");
        GenerousLoveTitle.text = AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("iap_item_low");
        NoTitle.text = AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("iap_item_zero");
        ExtremeLovePrice.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage];
        GreatLovePrice.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage];
        GenerousLovePrice.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage];

        WatchAdButtonButton.enabled = true;
        
        WatchAdButtonImages.ForEach(image =>
        {
            image.gameObject.SetActive(true);
        });

        WatchAdTitle.gameObject.SetActive(true);
        WatchAdTitle.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage];
        WatchAdTitle.text = AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("ask_watch");
        
        

        // Without an initialized Purchaser, the prices are blank but the buttons stay enabled. A
        // tap then reaches the purchase handler, which shows the connect_fail popup. Button
        // colours are left as they were.
        if (!Purchaser.IsInitialized())
        {
            ExtremeLovePrice.text = string.Empty;
            GreatLovePrice.text = string.Empty;
            GenerousLovePrice.text = string.Empty;

            ExtremeLoveButton.enabled = true;
            GreatLoveButton.enabled = true;
            GenerousLoveButton.enabled = true;
        }
        else
        {
            // The three tiers are handled the same way, one after another. An unowned tier shows
            // its store price, is clickable and gets NonPurchasedColor. An owned tier shows the
            // already_purchased text, has its button disabled and gets PurchasedColor.
            if (!Purchaser.PurchasedExtremeLove())
            {
                ExtremeLovePrice.text = Purchaser.ExtremeLovePrice();

                ExtremeLoveButton.enabled = true;
                ExtremeLoveButtonImage.color = NonPurchasedColor;
            }
            else
            {

                ExtremeLovePrice.text = AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("already_purchased");
                ExtremeLoveButton.enabled = false;
                ExtremeLoveButtonImage.color = PurchasedColor;

            }


            if (!Purchaser.PurchasedGreatLove())
            {
                GreatLovePrice.text = Purchaser.GreatLovePrice();
                
                GreatLoveButton.enabled = true;
                GreatLoveButtonImage.color = NonPurchasedColor;
            }
            else
            {

                GreatLovePrice.text = AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("already_purchased");
                GreatLoveButton.enabled = false;
                GreatLoveButtonImage.color = PurchasedColor;

            }


            if (!Purchaser.PurchasedGenerousLove())
            {
                GenerousLovePrice.text = Purchaser.GenerousLovePrice();
                GenerousLoveButton.enabled = true;
                GenerousLoveButtonImage.color = NonPurchasedColor;
            }
            else
            {
                GenerousLovePrice.text = AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("already_purchased");
                GenerousLoveButton.enabled = false;
                GenerousLoveButtonImage.color = PurchasedColor;
            }
        }



    }

    /// <summary>
    /// Resets Purchasing, sets alpha back to zero, refreshes content, then starts staggered
    /// fade-ins and activates the panel. It can be called again while a hide is still fading out.
    /// </summary>
    public void ShowPanel()
    {
        Purchasing = false;

        // The thank-you clip is fetched again on every show, so a language change made while the
        // panel was hidden is picked up.
        PurchaseLoveThankYou = AudioManager.Instance.GetLocalizedAudioClip("iap_thankyou");

        TextTopTitle.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage];
        TextTopTitle.text = AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("support_us");
        // The title is zeroed here as well, so its fade below always starts from transparent.
        TextTopTitle.color = new Color(TextTopTitle.color.r, TextTopTitle.color.g, TextTopTitle.color.b, 0);

        BgImage.color = new Color(BgImage.color.r, BgImage.color.g, BgImage.color.b, 0);
        BgImage2.color = new Color(BgImage2.color.r, BgImage2.color.g, BgImage2.color.b, 0);

        ExtremeLoveImages.ForEach(image =>
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        });
        GreatLoveImages.ForEach(image =>
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        });
        GenerousLoveImages.ForEach(image =>
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        });
        NoImages.ForEach(image =>
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        });

        ExtremeLoveTitle.color = new Color(ExtremeLoveTitle.color.r, ExtremeLoveTitle.color.g, ExtremeLoveTitle.color.b, 0);
        GreatLoveTitle.color = new Color(GreatLoveTitle.color.r, GreatLoveTitle.color.g, GreatLoveTitle.color.b, 0);
        GenerousLoveTitle.color = new Color(GenerousLoveTitle.color.r, GenerousLoveTitle.color.g, GenerousLoveTitle.color.b, 0);
        // The fade-out of a hide still under way would hide the panel again and run its callback.
        NoTitle.DOKill();
        NoTitle.color = new Color(NoTitle.color.r, NoTitle.color.g, NoTitle.color.b, 0);
        
        ExtremeLovePrice.color = new Color(ExtremeLovePrice.color.r, ExtremeLovePrice.color.g, ExtremeLovePrice.color.b, 0);
        GreatLovePrice.color = new Color(GreatLovePrice.color.r, GreatLovePrice.color.g, GreatLovePrice.color.b, 0);
        GenerousLovePrice.color = new Color(GenerousLovePrice.color.r, GenerousLovePrice.color.g, GenerousLovePrice.color.b, 0);

        // Runs while everything is transparent, so new text and prices never appear at the old
        // alpha.
        RefreshPanel();

        // Each fade lasts 0.5 s, and the rows start at 0, 0.2, 0.4 and 0.6 s. The background,
        // title and top tier therefore finish at 0.5 s, and the decline row and watch-ad row
        // finish at 1.1 s.
        BgImage.DOFade(1.0f, 0.5f).SetEase(Ease.InSine);
        BgImage2.DOFade(1.0f, 0.5f).SetEase(Ease.InSine);
        TextTopTitle.DOFade(1.0f, 0.5f).SetEase(Ease.InSine);

        ExtremeLoveImages.ForEach(image =>
        {
            image.DOFade(1.0f, 0.5f).SetEase(Ease.InSine);
        });
        ExtremeLoveTitle.DOFade(1.0f, 0.5f).SetEase(Ease.InSine);
        ExtremeLovePrice.DOFade(1.0f, 0.5f).SetEase(Ease.InSine);

        GreatLoveImages.ForEach(image =>
        {
            image.DOFade(1.0f, 0.5f).SetEase(Ease.InSine).SetDelay(0.2f);
        });
        GreatLoveTitle.DOFade(1.0f, 0.5f).SetEase(Ease.InSine).SetDelay(0.2f);
        GreatLovePrice.DOFade(1.0f, 0.5f).SetEase(Ease.InSine).SetDelay(0.2f);

        GenerousLoveImages.ForEach(image =>
        {
            image.DOFade(1.0f, 0.5f).SetEase(Ease.InSine).SetDelay(0.4f);
        });
        GenerousLoveTitle.DOFade(1.0f, 0.5f).SetEase(Ease.InSine).SetDelay(0.4f);
        GenerousLovePrice.DOFade(1.0f, 0.5f).SetEase(Ease.InSine).SetDelay(0.4f);

        NoImages.ForEach(image =>
        {
            image.DOFade(1.0f, 0.5f).SetEase(Ease.InSine).SetDelay(0.6f);
        });
        // Only the NoTitle fade clears _panelClosed. The panel therefore ignores decline and
        // purchase taps until about 1.1 s after ShowPanel.
        NoTitle.DOFade(1.0f, 0.5f).SetEase(Ease.InSine).SetDelay(0.6f).OnComplete(() =>
        {
            _panelClosed = false;
        });
        
        WatchAdButtonImages.ForEach(image =>
        {
            image.DOFade(1.0f, 0.5f).SetEase(Ease.InSine).SetDelay(0.6f);
        });
        WatchAdTitle.DOFade(1.0f, 0.5f).SetEase(Ease.InSine).SetDelay(0.6f);

        Panel.SetActive(true);

    }

    /// <summary>
    /// Fades the panel out and deactivates it, then calls onHidden if it is not null. A second call
    /// made while _panelClosed is true is ignored, and its callback never runs.
    /// </summary>
    public void HidePanel(Action onHidden)
    {
        if (_panelClosed)
            return; 
        _panelClosed = true;

        // The four choice buttons are disabled at once so they take no clicks during the fade.
        ExtremeLoveButton.enabled = false;
        GreatLoveButton.enabled = false;
        GenerousLoveButton.enabled = false;
        NoLoveButton.enabled = false;
        
        BgImage.DOFade(0.0f, 0.5f).SetEase(Ease.OutSine);
        BgImage2.DOFade(0.0f, 0.5f).SetEase(Ease.OutSine);
        TextTopTitle.DOFade(0.0f, 0.5f).SetEase(Ease.OutSine);

        ExtremeLoveImages.ForEach(image =>
        {
            image.DOFade(0.0f, 0.5f).SetEase(Ease.OutSine);
        });
        ExtremeLoveTitle.DOFade(0.0f, 0.5f).SetEase(Ease.OutSine);
        ExtremeLovePrice.DOFade(0.0f, 0.5f).SetEase(Ease.OutSine);

        GreatLoveImages.ForEach(image =>
        {
            image.DOFade(0.0f, 0.5f).SetEase(Ease.OutSine).SetDelay(0.2f);
        });
        GreatLoveTitle.DOFade(0.0f, 0.5f).SetEase(Ease.OutSine).SetDelay(0.2f);
        GreatLovePrice.DOFade(0.0f, 0.5f).SetEase(Ease.OutSine).SetDelay(0.2f);

        GenerousLoveImages.ForEach(image =>
        {
            image.DOFade(0.0f, 0.5f).SetEase(Ease.OutSine).SetDelay(0.4f);
        });
        GenerousLoveTitle.DOFade(0.0f, 0.5f).SetEase(Ease.OutSine).SetDelay(0.4f);
        GenerousLovePrice.DOFade(0.0f, 0.5f).SetEase(Ease.OutSine).SetDelay(0.4f);

        NoImages.ForEach(image =>
        {
            image.DOFade(0.0f, 0.5f).SetEase(Ease.OutSine).SetDelay(0.6f);
        });
        // This is the last fade to end, at 0.6 + 0.5 = 1.1 s. Its completion deactivates the panel
        // and then runs onHidden, so callbacks always run with the panel already hidden.
        NoTitle.DOFade(0.0f, 0.5f).SetEase(Ease.OutSine).SetDelay(0.6f).OnComplete(() =>
        {
            Panel.SetActive(false);
            if(onHidden != null)
                onHidden();
        });
        
        // In the hide, the watch-ad row uses a 0.4 s delay, not the 0.6 s it uses in the show, so
        // it is gone at 0.9 s.
        WatchAdButtonImages.ForEach(image =>
        {
            image.DOFade(0.0f, 0.5f).SetEase(Ease.OutSine).SetDelay(0.4f);
        });
        WatchAdTitle.DOFade(0.0f, 0.5f).SetEase(Ease.OutSine).SetDelay(0.4f);
    }

    /// <summary>
    /// The three purchase handlers share the same order of checks: _panelClosed, then Purchasing,
    /// then store and network availability. Only when all pass do they vibrate, set Purchasing and
    /// call the tier's Buy method.
    /// </summary>
    public void PurchaseExtremeLove()
    {
        if (_panelClosed)
            return; 

        if (Purchasing)
            return;

        // On this failure path Purchasing stays false, so the player can tap again once the
        // connection returns.
        if (!Purchaser.IsInitialized() || Application.internetReachability == NetworkReachability.NotReachable)
        {
            GameplayManager.Instance.PopupPanel.ShowPanel(AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("connect_fail"), null);
            return;
        }

        GameplayManager.Instance.VibrateDeviceMedium();
        
        // Purchasing is set before the Buy call, so a second tap during the same call or the store
        // flow is already blocked.
        Purchasing = true;
        Purchaser.BuyExtremeLove();
    }

    public void PurchaseGenerousLove()
    {
        if (_panelClosed)
            return; 
        
        if (Purchasing)
            return;
        if (!Purchaser.IsInitialized() || Application.internetReachability == NetworkReachability.NotReachable)
        {
            GameplayManager.Instance.PopupPanel.ShowPanel(AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("connect_fail"), null);
            return;
        }

        GameplayManager.Instance.VibrateDeviceMedium();
        
        Purchasing = true;
        Purchaser.BuyGenerousLove();
    }

    public void PurchaseGreatLove()
    {
        if (_panelClosed)
            return; 
        
        if (Purchasing)
            return;

        if (!Purchaser.IsInitialized() || Application.internetReachability == NetworkReachability.NotReachable)
        {
            GameplayManager.Instance.PopupPanel.ShowPanel(AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("connect_fail"), null);
            return;
        }

        GameplayManager.Instance.VibrateDeviceMedium();
        
        Purchasing = true;
        Purchaser.BuyGreatLove();
    }

    /// <summary>
    /// Clears Purchasing so another tier can be tried, then shows the purchase_fail popup. The
    /// panel stays open.
    /// </summary>
    public void PurchaseFailed()
    {
        Purchasing = false;

        GameplayManager.Instance.PopupPanel.ShowPanel(AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.GetLocalizedText("purchase_fail"), null);
    }

    /// <summary>
    /// The FinishPurchase methods hide the panel first and start their tier's effect coroutine only
    /// from the hide callback. If the panel is already hiding, HidePanel returns early and the
    /// effect does not start.
    /// </summary>
    public void FinishPurchaseExtremeLove()
    {
        HidePanel(() =>
        {
            StartCoroutine(PlayPurchaseExtremeLoveEffect());
        });
    }

    /// <summary>
    /// Restarts the tier's particle object and plays the shared effect clip, at volume 0.5, 0.3 or
    /// 0.1 depending on the tier. After 1 s it plays the thank-you clip at full volume, and after
    /// another 5 s it calls AfterIAP, 6 s in total.
    /// </summary>
    private IEnumerator PlayPurchaseExtremeLoveEffect()
    {
        ExtremeLoveParticle.SetActive(false);
        ExtremeLoveParticle.SetActive(true);

        AudioManager.Instance.PlaySoundEffect(PurchaseLoveEffect, 0.5f);
        yield return new WaitForSeconds(1.0f);

        AudioManager.Instance.PlaySoundEffect(PurchaseLoveThankYou, 1.0f);
        yield return new WaitForSeconds(5.0f);

        AfterIAP();
    }

    public void FinishPurchaseGreatLove()
    {
        HidePanel(() =>
        {
            StartCoroutine(PlayPurchaseGreatLoveEffect());
        });
    }

    private IEnumerator PlayPurchaseGreatLoveEffect()
    {
        GreatLoveParticle.SetActive(false);
        GreatLoveParticle.SetActive(true);

        AudioManager.Instance.PlaySoundEffect(PurchaseLoveEffect, 0.3f);
        yield return new WaitForSeconds(1.0f);

        AudioManager.Instance.PlaySoundEffect(PurchaseLoveThankYou, 1.0f);
        yield return new WaitForSeconds(5.0f);

        AfterIAP();
    }

    public void FinishPurchaseGenerousLove()
    {

        HidePanel(() =>
        {
            StartCoroutine(PlayPurchaseGenerousLoveEffect());
        });
    }

    private IEnumerator PlayPurchaseGenerousLoveEffect()
    {
        GenerousLoveParticle.SetActive(false);
        GenerousLoveParticle.SetActive(true);

        AudioManager.Instance.PlaySoundEffect(PurchaseLoveEffect, 0.1f);
        yield return new WaitForSeconds(1.0f);

        AudioManager.Instance.PlaySoundEffect(PurchaseLoveThankYou, 1.0f);
        yield return new WaitForSeconds(5.0f);

        AfterIAP();
    }

    /// <summary>
    /// Picks the step that follows the panel from the current level. A level with a HappyLogic
    /// component continues its dialogue. Level 1000 resumes through NothingLogic. Any other level
    /// gets a HidePanel call, which returns at once while _panelClosed is true.
    /// </summary>
    private void AfterIAP()
    {
        if (GameplayManager.Instance.CurrentGameLevel.GetComponent<HappyLogic>() != null)
        {
            GameplayManager.Instance.CurrentGameLevel.GetComponent<HappyLogic>().ShowDialogueSecondPart();
        }
        else if (GameplayManager.Instance.CurrentGameLevel.LevelId == 1000)
        {
            GameplayManager.Instance.CurrentGameLevel.GetComponent<NothingLogic>().ContinueFromIAPPanel();
        }
        else
        {
            HidePanel(null);
        }
    }

    /// <summary>
    /// Declining follows the same _panelClosed and Purchasing gates as buying, so it cannot
    /// interrupt a purchase in progress. It then hides the panel and runs AfterIAP once the fade
    /// ends.
    /// </summary>
    public void NoLove()
    {
        if (_panelClosed)
            return; 
        
        if (Purchasing)
            return;

        GameplayManager.Instance.VibrateDeviceMedium();

        HidePanel(() =>
        {
            AfterIAP();
        });
    }
}
