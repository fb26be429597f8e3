/*
 * Tests the menu scripts and the phone plug-in's wrappers on top of the engine's in-memory
 * services: currency and its prefs, track unlocking, sound flags, stats, scene loading, atlas
 * switching, buttons, sprite snapping, and the popup, store and texture helpers. Each test builds
 * only the objects it needs with Make or a small helper. Saved values are seeded in PlayerPrefs
 * before the component's first frame, so its start-up reads them. Frames, taps and resources then
 * go through Host, and the test checks Globals, prefs and labels.
 */
using System;
using System.IO;
using UnityEngine;
using WP8PopUps;
using Xunit;

/// <summary>Currency, tracks, sound settings, stats, scene loads and the Windows Phone plug-in's parts.</summary>
public class MenuAndPluginTests : GameTest
{
    [Fact]
    public void TheFirstRunSeedsTheStartingCurrency()
    {
        // With nothing saved, a single frame must seed 100 both in Globals and in the
        // "CurrencyInHand" pref.
        Make<CurrencyManager>();
        Host.Frame(0.1f);
        Assert.Equal(100, Globals.CurrencyInHand);
        Assert.Equal(100, PlayerPrefs.GetInt("CurrencyInHand"));
    }

    [Fact]
    public void SavedCurrencyLoadsAndCannotGoBelowZero()
    {
        // The saved 250 must win over the starting 100, so it is set before the manager is made.
        PlayerPrefs.SetInt("CurrencyInHand", 250);
        CurrencyManager currency = Make<CurrencyManager>();
        Host.Frame(0.1f);
        Assert.Equal(250, Globals.CurrencyInHand);
        // 250 - 300 would go below zero, so the change is refused and the balance stays 250.
        // Taking exactly 250 is allowed, and the 0 is written back to the pref.
        Assert.False(currency.AlterCurrency(-300));
        Assert.Equal(250, Globals.CurrencyInHand);
        Assert.True(currency.AlterCurrency(-250));
        Assert.Equal(0, PlayerPrefs.GetInt("CurrencyInHand"));
    }

    static RaceTrack Track(ESelectedTrack which)
    {
        // The object is built inactive and activated only after its fields are set, so whatever
        // the track does on activation already sees its track, lock and cost label.
        GameObject go = new GameObject(which.ToString());
        go.SetActive(false);
        RaceTrack track = go.AddComponent<RaceTrack>();
        track.Track = which;
        track.LockGO = new GameObject("Lock");
        track.UnlockCostLabel = Make<UILabel>("Cost");
        go.SetActive(true);
        return track;
    }

    [Fact]
    public void ALockedTrackUnlocksWhenThereIsEnoughCurrency()
    {
        // 1500 covers the mug's 1000 but leaves 500, which is too little for the bottle
        // afterwards.
        PlayerPrefs.SetInt("CurrencyInHand", 1500);
        Make<CurrencyManager>();
        MainMenu menu = Make<MainMenu>("Menu");
        menu.CurrencyLabel = Make<UILabel>("Currency");
        Host.Frame(0.1f);
        RaceTrack mug = Track(ESelectedTrack.BeerMug), bottle = Track(ESelectedTrack.BeerBottle);
        Assert.True(mug.isLocked && mug.LockGO.activeSelf);
        Assert.Equal("$ 1000", mug.UnlockCostLabel.text);

        // The click reaches the track through an EventHandler found by its object name. The mug is
        // unlocked, its lock and cost label are hidden, the flag is saved as the string "false",
        // and the menu label shows 1500 - 1000.
        Make<EventHandler>("track_beermug").gameObject.SendMessage("OnClick");
        Assert.False(mug.isLocked || mug.LockGO.activeSelf || mug.UnlockCostLabel.gameObject.activeSelf);
        Assert.Equal("false", PlayerPrefs.GetString("BeerMugisLocked"));
        Assert.Equal("500", menu.CurrencyLabel.text);

        // With 500 left, the bottle stays locked and the balance is untouched.
        Make<EventHandler>("track_beerBottle").gameObject.SendMessage("OnClick");
        Assert.True(bottle.isLocked);
        Assert.Equal(500, Globals.CurrencyInHand);
    }

    static (GlobalSoundManager, AudioSource) SoundManager()
    {
        GameObject go = new GameObject("Global Game Manager");
        // The music source is added before the manager, so it already sits on the object when the
        // manager starts up.
        AudioSource music = go.AddComponent<AudioSource>();
        return (go.AddComponent<GlobalSoundManager>(), music);
    }

    [Fact]
    public void SoundFlagsDefaultOnAndMusicPlays()
    {
        var (_, music) = SoundManager();
        // With no saved prefs, music and effects default on and auto acceleration defaults off.
        Assert.True(Globals.bMusicFlag && Globals.bSFXFlag);
        Assert.False(Globals.bAutoAccelerationFlag);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void SavedSoundFlagsLoadAndSaveFlagsStoresThem()
    {
        // Prefs are set before the manager exists, because it reads them when added.
        PlayerPrefs.SetInt("Music_flag", 0);
        PlayerPrefs.SetInt("Sfx_flag", 0);
        PlayerPrefs.SetInt("AutoAccel_flag", 1);
        var (_, music) = SoundManager();
        Assert.False(Globals.bMusicFlag || Globals.bSFXFlag || music.isPlaying);
        Assert.True(Globals.bAutoAccelerationFlag);

        Globals.bMusicFlag = true;
        Globals.bAutoAccelerationFlag = false;
        // SaveFlags writes the current Globals flags as 1 or 0. Effects were never turned back on,
        // so "Sfx_flag" stays 0.
        GlobalSoundManager.SaveFlags();
        Assert.Equal(1, PlayerPrefs.GetInt("Music_flag"));
        Assert.Equal(0, PlayerPrefs.GetInt("Sfx_flag"));
        Assert.Equal(0, PlayerPrefs.GetInt("AutoAccel_flag"));
    }

    [Fact]
    public void ATrackScenePausesTheMusicAndAppliesTheEffectsFlag()
    {
        PlayerPrefs.SetInt("Sfx_flag", 0);
        var (manager, music) = SoundManager();
        AudioSource beep = Make<AudioSource>("Beep");
        beep.tag = "Sfx";
        // Level 1 leaves the music playing and the Sfx-tagged source enabled even though effects
        // are saved off. Level 3 stops the music and disables that source.
        manager.gameObject.SendMessage("OnLevelWasLoaded", 1);
        Assert.True(music.isPlaying && beep.enabled);

        manager.gameObject.SendMessage("OnLevelWasLoaded", 3);
        Assert.False(music.isPlaying || beep.enabled);
    }

    [Fact]
    public void StatsLoadKeepTheLargerValueAndCountPodiums()
    {
        // A saved lap time of 30 and a second-place count of 2 must load into the manager on its
        // first frame.
        PlayerPrefs.SetFloat("GameStat_LapTime", 30f);
        PlayerPrefs.SetInt("GameStat_SecondPlace", 2);
        GlobalStatsManager stats = Make<GlobalStatsManager>("GlobalStatsManager");
        Host.Frame(0.1f);
        Assert.Equal(30f, stats.GetStatValueOfReplacableStat(EPlayerStatsReplacable.LapTime));
        Assert.Equal(2, stats.GetStatValueOfIncrementalStat(EPlayerStatsIncremental.SecondPlace));

        // Index 0 is the lap time. 25 is below the stored 30, so the pref keeps 30. 40 is larger
        // and replaces it. After the platform changes to Android it is also reported as a score,
        // so the list holds only 40.
        stats.UpdateStatValueReplacable(0, 25f);
        Assert.Equal(30f, PlayerPrefs.GetFloat("GameStat_LapTime"));
        Application.platform = RuntimePlatform.Android;
        stats.UpdateStatValueReplacable(0, 40f);
        Assert.Equal(40f, PlayerPrefs.GetFloat("GameStat_LapTime"));
        Assert.Equal(new long[] { 40 }, Social.reportedScores);

        // Index 1 is the race time, kept as 100. Only one of these two calls, with ranks 1 and 3,
        // adds to the second-place count, taking it from 2 to 3.
        stats.UpdateStatValueReplacable(1, 100f, 1);
        stats.UpdateStatValueReplacable(1, 100f, 3);
        Assert.Equal(3, PlayerPrefs.GetInt("GameStat_SecondPlace"));
        Assert.Equal(100f, stats.GetStatValueOfReplacableStat(EPlayerStatsReplacable.RaceTime));
    }

    [Fact]
    public void TheLoadingScreenLoadsTheSelectedTrackAndShowsProgress()
    {
        Globals.eSelectedTrack = ESelectedTrack.BeerBottle;
        LoadingSceneScript loading = Make<LoadingSceneScript>("Loading");
        loading.displayLabel = Make<UILabel>("Progress");
        // LoadLevelAsync finishes only in the next frame, so the first frame shows 0% and the
        // second shows 100% with the bottle track loaded.
        Host.Frame(0.1f);
        Assert.Equal("Loading..0%", loading.displayLabel.text);
        Host.Frame(0.1f);
        Assert.Equal("Loading..100%", loading.displayLabel.text);
        Assert.Equal("bottle track", Application.loadedLevelName);
    }

    [Fact]
    public void TheResolutionSwitchReplacesTheAtlasAndLoadsTheMenu()
    {
        ResolutionSwitchController controller = Make<ResolutionSwitchController>("Switch");
        controller.ReferenceAtlas = Make<UIAtlas>("Reference");
        controller.Atlas_16_9 = "HD";
        UIAtlas hd = Make<UIAtlas>("HD");
        // The atlas must come from Resources under this path, which is built from Atlas_16_9. The
        // reference atlas is then pointed at it and the main menu is loaded, all in one frame.
        Host.RegisterResource("Atlas/16_9/HD", hd.gameObject);
        Host.Frame(0.1f);
        Assert.Same(hd, controller.ReferenceAtlas.replacement);
        Assert.Equal("Main Menu", Application.loadedLevelName);
    }

    [Fact]
    public void AButtonPlaysItsEffectAfterTheDelay()
    {
        Button button = Make<Button>("Play");
        button.effectToPlay = new GameObject("Spark").transform;
        button.effectPos = new Vector3(1, 2, 3);
        button.effectAngle = 90f;
        button.gameObject.SendMessage("OnMouseDown");
        // After 0.3 s no clone exists, and by 0.5 s one does. So the delay lies between the two,
        // and the clone takes the button's position and an x rotation of 90°.
        Host.Run(0.3f);
        Assert.Null(GameObject.Find("Spark(Clone)"));
        Host.Run(0.2f);
        GameObject effect = GameObject.Find("Spark(Clone)");
        Assert.Equal(button.effectPos, effect.transform.position);
        Assert.Equal(90f, effect.transform.eulerAngles.x, 2);
    }

    [Fact]
    public void PixelSnapperRoundsTheSpriteAndLayerCollisionsAreIgnored()
    {
        UISprite sprite = Make<UISprite>("Icon");
        sprite.gameObject.AddComponent<PixelSnapper>();
        sprite.transform.localPosition = new Vector3(1.4f, 2.6f, 0);
        Host.Frame(0.1f);
        // Each coordinate is rounded to the nearest whole pixel: 1.4 becomes 1 and 2.6 becomes 3.
        Assert.Equal(new Vector3(1, 3, 0), sprite.transform.localPosition);

        // The ignore is set for layers 8 and 9 and queried as 9 and 8, so it must hold both ways
        // round.
        D_A_PhysicsCollisionManager.IgnoreLayerCollision(8, 9, true);
        Assert.True(Physics.GetIgnoreLayerCollision(9, 8));
    }

    [Fact]
    public void AMessagesCallbackCompletesAndClosesThePopup()
    {
        WP8Message message = WP8Message.Create("Title", "Text");
        bool completed = false, heard = false;
        message.OnComplete = () => completed = true;
        message.addEventListener("complete", data => heard = true);
        // One callback must run the OnComplete delegate, dispatch "complete" to listeners, and
        // destroy the popup object.
        message.onPopUpCallBack();
        Assert.True(completed && heard);
        Assert.Null(GameObject.Find("WP8Message"));
    }

    [Fact]
    public void NativeUtilsShowAndHideThePreloader()
    {
        WP8NativeUtils.ShowPreloader();
        Assert.True(PopUp.PreLoaderShown);
        WP8NativeUtils.HidePreloader();
        Assert.False(PopUp.PreLoaderShown);
    }

    [Fact]
    public void BackLeadsToTheFirstScene()
    {
        Application.LoadLevel("Features");
        WP8NativePreviewBackButton.Create();
        // With the default 800-pixel screen this tap lands at (700, 40), inside the back button.
        Vector2 back = new Vector2(Screen.width - 100, 40);
        // A tap while already in the first scene must not override the later load of Billing.
        Host.Click(back);
        Host.Frame(0.1f);
        Application.LoadLevel("Billing");
        Host.Frame(0.1f);
        Assert.Equal("Billing", Application.loadedLevelName);
        // From Billing, back must load Features, the scene that was current when the button was
        // created.
        Host.Click(back);
        Host.Frame(0.1f);
        Assert.Equal("Features", Application.loadedLevelName);
    }

    [Fact]
    public void PurchaseAndInitResultsKeepWhatTheStoreAnswered()
    {
        // A success code keeps the text as the receipt and leaves error null. A failure code keeps
        // it as the error and leaves receipt null.
        WP8PurchseResponce bought = new WP8PurchseResponce(WP8PurchaseCodes.SUCCSESS, "receipt-1");
        Assert.True(bought.IsSuccses);
        Assert.Equal("receipt-1", bought.receipt);
        Assert.Null(bought.error);
        WP8PurchseResponce refused = new WP8PurchseResponce(WP8PurchaseCodes.FAILED, "declined");
        Assert.False(refused.IsSuccses);
        Assert.Equal("declined", refused.error);
        Assert.Null(refused.receipt);
        Assert.True(new WP8_Result(false).IsFailed);

        WP8ProductTemplate product = new WP8ProductTemplate();
        // The manager's instance is static and outlives the test, so the product is removed in
        // finally even if an assert fails.
        WP8InAppPurchasesManager.instance.products.Add(product);
        try
        {
            WP8_InAppsInitResult init = new WP8_InAppsInitResult();
            Assert.True(init.IsSucceeded);
            Assert.Equal(new[] { product }, init.products);
        }
        finally { WP8InAppPurchasesManager.instance.products.Remove(product); }
    }

    [Fact]
    public void ALoadedTextureReachesTheListeners()
    {
        string path = Path.GetTempFileName();
        File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
        WPN_TextureLoader loader = WPN_TextureLoader.Create();
        object loaded = null;
        loader.addEventListener("loaded", data => loaded = data);
        loader.LoadTexture(new Uri(path).AbsoluteUri);
        Host.Frame(0.1f);
        // The file is deleted before the assert so that a failing check does not leave it behind.
        File.Delete(path);
        Assert.Equal(new byte[] { 1, 2, 3 }, ((Texture2D)loaded).GetRawTextureData());
    }
}
