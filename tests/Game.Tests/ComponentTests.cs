/*
 * Tests single game components on the in-process engine host, each without a server or a logged-in
 * player. Most tests build objects through Make, which fills a component's fields while its object
 * is inactive and only then activates it. They advance time with Run or EngineHost.RunFrame in
 * 0.05 s frames before asserting on positions, active states, texts and materials. The card
 * capture and saved quality tests instead start a separate player process against the login tests'
 * server and wait for its files or its printed output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ComponentTests
{
    public ComponentTests()
    {
        // xUnit builds a new instance for each test, so the engine host is reset before every test
        // in this class.
        EngineHost.Reset();
    }

    /// <summary>The component on a new object, its fields set before it wakes, as a prefab's are.</summary>
    static T Make<T>(Action<T> kSet = null, GameObject kParent = null) where T : Component
    {
        GameObject kGo = new GameObject(typeof(T).Name);
        // The object stays inactive while the component is added and kSet runs, so the component
        // wakes only at the SetActive(true) below, with its fields already set.
        kGo.SetActive(false);
        // Parenting comes before the component exists, so it already sits under kParent when it
        // wakes; the anchor test passes an object carrying a UIRoot.
        if (kParent != null)
        {
            kGo.transform.parent = kParent.transform;
        }
        T k = kGo.AddComponent<T>();
        if (kSet != null)
        {
            kSet(k);
        }
        kGo.SetActive(true);
        return k;
    }

    static GameObject Child(Component kParent, string strName)
    {
        // A bare, active child with no component; callers add the one they need or use the object
        // itself as a field value.
        GameObject kGo = new GameObject(strName);
        kGo.transform.parent = kParent.transform;
        return kGo;
    }

    static void Run(float fSeconds)
    {
        // Each step is one 0.05 s frame, and the 0.001 margin keeps float sums from adding a
        // frame: Run(0.2f) gives exactly four frames, at f = 0, 0.05, 0.1 and 0.15, even if the
        // summed f lands a hair under 0.2.
        for (float f = 0f; f < fSeconds - 0.001f; f += 0.05f)
        {
            EngineHost.RunFrame(0.05f);
        }
    }

    [Fact]
    public void TimedObjectDestructorRemovesItsObjectAfterItsTimeAndCanLeaveItsChildren()
    {
        TimedObjectDestructor kKeep = Make<TimedObjectDestructor>(k => { k.timeOut = 1f; k.detachChildren = true; });
        GameObject kKept = Child(kKeep, "kept");
        TimedObjectDestructor kAll = Make<TimedObjectDestructor>(k => k.timeOut = 2f);
        GameObject kGone = Child(kAll, "gone");
        Run(0.9f);
        // A destroyed object compares as false through Unity's bool conversion, so these asserts
        // show whether the destructor has run: still there at 0.9 s, gone at 1.1 s for the
        // one-second timer.
        Assert.True(kKeep.gameObject);
        Run(0.2f);
        Assert.False(kKeep.gameObject);
        // With detachChildren set, the child survives and is unparented; kAll, without it, takes
        // its child along at its two-second mark, checked after 2.1 s.
        Assert.True(kKept && kKept.transform.parent == null);
        Assert.True(kAll.gameObject);
        Run(1f);
        Assert.False(kGone);
    }

    [Fact]
    public void UVAnimPlaysItsCellsRepeatTimesThenRemovesItselfOrItsObject()
    {
        // Four cells at 10 fps take 0.4 s a pass, so two repeats end at 0.8 s: both are alive at
        // 0.7 s and done at 0.9 s. The Renderer is added inside kSet, before the component wakes.
        Action<UVAnim> kSet = k => { k.totalCells = 4; k.fps = 10f; k.repeat = 2; k.gameObject.AddComponent<Renderer>(); };
        UVAnim kStays = Make<UVAnim>(kSet);
        UVAnim kGoes = Make<UVAnim>(k => { kSet(k); k.destroyGameObjectAfterRepeat = true; });
        Run(0.7f);
        Assert.True(kStays && kGoes);
        Run(0.2f);
        // Without destroyGameObjectAfterRepeat only the component goes and its object stays; with
        // it the whole object is removed.
        Assert.False(kStays);
        Assert.True(kStays.gameObject);
        Assert.False(kGoes.gameObject);
    }

    [Fact]
    public void StateFollowerMirrorsItsActiveStateOntoItsFollowers()
    {
        GameObject kFollower = new GameObject("follower");
        StateFollower kLeader = Make<StateFollower>(k => k.m_kFollowers = new[] { kFollower });
        // Deactivating and reactivating the leader sets the follower's own active flag to match,
        // with no frame run in between.
        kLeader.gameObject.SetActive(false);
        Assert.False(kFollower.activeSelf);
        kLeader.gameObject.SetActive(true);
        Assert.True(kFollower.activeSelf);
    }

    [Fact]
    public void RollTextShowsEachEntryInTurnPassingThePanelCentreAtHalfTime()
    {
        GameObject kRoot = new GameObject("roll");
        // The root stays inactive until the panel's clip range, the label and the half-second time
        // per entry are set.
        kRoot.SetActive(false);
        kRoot.AddComponent<UIPanel>().clipRange = new Vector4(0f, 0f, 200f, 40f);
        UILabel kLabel = Child(kRoot.AddComponent<RollText>(), "label").AddComponent<UILabel>();
        kLabel.transform.localScale = new Vector3(20f, 20f, 1f);
        RollText kRoll = kRoot.GetComponent<RollText>();
        kRoll.m_kLabel = kLabel;
        kRoll.m_kTime = 0.5f;
        kRoot.SetActive(true);
        // One frame runs before SetData, so the component has started before it gets its list.
        EngineHost.RunFrame(0.05f);
        kRoll.SetData(new List<string> { "a", "b", "c" });
        // With 0.5 s per entry, the first entry is shown at 0.25 s with its label at y 0, the
        // panel's centre; each later 0.5 s brings the next entry, and after the last the label
        // keeps "c" rather than starting over.
        Run(0.25f);
        Assert.Equal("a", kLabel.text);
        Assert.Equal(0f, kLabel.transform.localPosition.y, 2);
        Run(0.5f);
        Assert.Equal("b", kLabel.text);
        Run(0.5f);
        Assert.Equal("c", kLabel.text);
        Run(1f);
        Assert.Equal("c", kLabel.text);
    }

    [Fact]
    public void UIAtlasTypographyCentresItsSpritesInARowAndHidesTheRest()
    {
        UIAtlasTypography kRow = Make<UIAtlasTypography>();
        for (int i = 0; i < 3; i++)
        {
            UISprite kSprite = Child(kRow, "s" + i).AddComponent<UISprite>();
            kSprite.transform.localScale = new Vector3(20f + 10f * i, 20f, 1f);
            kRow.m_kSpriteList.Add(kSprite);
        }
        kRow.Show(new List<string> { "n1", "n2" }, 2f);
        // The x scales 20, 30 and 40 serve as widths. The expected x values fit a row starting
        // half the shown widths' sum to the left, each next sprite the previous width less the 2
        // passed further on: 20 + 30 = 50 gives -25, then -25 + 20 - 2 = -7. The unused third
        // sprite is hidden.
        Assert.Equal(new[] { -25f, -7f }, kRow.m_kSpriteList.Take(2).Select(s => s.transform.localPosition.x));
        Assert.Equal("n2", kRow.m_kSpriteList[1].spriteName);
        Assert.Equal(new[] { true, true, false }, kRow.m_kSpriteList.Select(s => s.gameObject.activeSelf));
        kRow.Show(new List<string> { "a", "b", "c", "d" });
        // Four names for three sprites hides every sprite instead of showing the first three.
        Assert.DoesNotContain(kRow.m_kSpriteList, s => s.gameObject.activeSelf);
    }

    [Fact]
    public void UIAutoComponentsStackLinesAndBlocksUnderTheirText()
    {
        UIAutoLine kBlock = Make<UIAutoLine>(k =>
        {
            k.m_kText = Child(k, "text").AddComponent<UILabel>();
            k.m_kLine = Child(k, "line");
        });
        kBlock.transform.localPosition = new Vector3(0f, -10f, 0f);
        kBlock.m_kText.text = "ab\ncd";
        kBlock.m_kText.transform.localScale = new Vector3(20f, 20f, 1f);
        kBlock.m_kText.transform.localPosition = new Vector3(0f, 100f, 0f);
        // RepositionLine places the line under the two-line text: with the text at y 100 and a
        // scale of 20, the line is expected at y 55.
        kBlock.RepositionLine();
        Assert.Equal(new Vector3(0f, 55f, 0f), kBlock.m_kLine.transform.localPosition);
        UIAutoPosition kNext = Make<UIAutoPosition>();
        // With no previous block set, Reposition leaves the object at the origin; once chained to
        // kBlock it moves to y 39 beneath it.
        kNext.Reposition();
        Assert.Equal(Vector3.zero, kNext.transform.localPosition);
        kNext.SetPrevious(kBlock);
        kNext.Reposition();
        Assert.Equal(39f, kNext.transform.localPosition.y);
        UIAutoBgScale kBg = Make<UIAutoBgScale>(k => { k.m_kBackground = Child(k, "bg").AddComponent<UISprite>(); k.m_kAnchorText = kBlock.m_kText; });
        kBg.m_kBackground.transform.localPosition = new Vector3(0f, 120f, 0f);
        // Rescale sizes the background from its own position and the anchor text; the expected y
        // scale is 66 for the background at y 120 over the two-line text.
        kBg.Rescale();
        Assert.Equal(66f, kBg.m_kBackground.transform.localScale.y);
    }

    [Fact]
    public void UITextureNumberShowsItsDigitsFromTheTemplateAndReplacesThemOnANewNumber()
    {
        UITextureNumber kNum = Make<UITextureNumber>(k =>
        {
            k.m_kNumSprite = Child(k, "num").AddComponent<UISprite>();
            k.m_kNumSprite.spriteName = "num_0";
            k.m_kNumSprite.transform.localScale = new Vector3(20f, 30f, 1f);
            k.m_bNavRight = true;
        });
        // The template sprite gives the digit names' prefix and the width 20; the expected steps
        // fit that width times one plus the second argument: 30 for 0.5 here, 20 for 0 below.
        kNum.SetNumber(305, 0.5f);
        Assert.True(kNum.gameObject.activeSelf);
        UISprite[] kDigits = kNum.GetComponentsInChildren<UISprite>();
        Assert.Equal(new[] { "num_3", "num_0", "num_5" }, kDigits.Select(s => s.spriteName));
        // Going right, the digits are laid out from the highest one, starting at x 0.
        Assert.Equal(new[] { 0f, 30f, 60f }, kDigits.Select(s => s.transform.localPosition.x));
        kNum.m_bNavRight = false;
        // Going left, the lowest digit comes first at x 0 and each next one lies further left, so
        // 42 shows "2" at 0 and "4" at -20.
        kNum.SetNumber(42, 0f);
        // The frame lets the old digits' removal take effect before the children are counted, so
        // only the two new digits remain.
        EngineHost.RunFrame(0.05f);
        kNum.gameObject.SetActive(true);
        kDigits = kNum.GetComponentsInChildren<UISprite>();
        Assert.Equal(new[] { "num_2", "num_4" }, kDigits.Select(s => s.spriteName));
        Assert.Equal(new[] { 0f, -20f }, kDigits.Select(s => s.transform.localPosition.x));
    }

    [Fact]
    public void UIBaffleBlocksUntilItsMessageEventOrTimeout()
    {
        SYSMsgWaitSystem kWait = Singleton<SYSMsgWaitSystem>.Instance();
        kWait.SetShowFlag(false);
        // The first wait makes one baffle whose button stays hidden until the 0.5 s delay has
        // passed; it is checked again at 0.6 s.
        kWait.DisableScreenWaitForMsg(7001, 0.5f, 10f);
        UIBaffle kBaffle = UnityEngine.Object.FindObjectOfType<UIBaffle>();
        Assert.False(kBaffle.m_kBtn.activeSelf);
        // A second wait while the first is open reuses the same baffle rather than adding another
        // one.
        kWait.DisableScreenWaitForMsg(7002, 0.5f, 10f);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<UIBaffle>());
        Run(0.6f);
        Assert.True(kBaffle.m_kBtn.activeSelf);
        // Message 7001 removes the baffle by the next frame, even though 7002 was asked for after
        // it.
        MessageDispatcher.Instance().ProcessMsg(7001, new System.IO.MemoryStream());
        EngineHost.RunFrame(0.05f);
        Assert.False(kBaffle);
        kWait.DisableScreenWaitForEvent(7003, 0.5f, 1f);
        kBaffle = UnityEngine.Object.FindObjectOfType<UIBaffle>();
        // An unrelated event, 7004, does not end the wait; the one-second timeout does, between
        // 0.9 s and 1.1 s.
        MessageDispatcher.Instance().ProcessEvent(7004);
        Run(0.9f);
        Assert.True(kBaffle);
        Run(0.2f);
        Assert.False(kBaffle);
        kWait.DisableScreenWaitForEvent(7003, 0.5f, 10f);
        kBaffle = UnityEngine.Object.FindObjectOfType<UIBaffle>();
        // The awaited event 7003 removes the baffle on the next frame, well before its ten-second
        // timeout.
        MessageDispatcher.Instance().ProcessEvent(7003);
        EngineHost.RunFrame(0.05f);
        Assert.False(kBaffle);
    }

    [Fact]
    public void DelayHidesItsObjectOnEachShowingForItsDelay()
    {
        Delay kDelay = Make<Delay>(k => k.delayTime = 1f);
        // Waking hides the object at once; it shows again after the one-second delay and stays
        // shown, and each later re-activation hides it again.
        Assert.False(kDelay.gameObject.activeSelf);
        Run(1.1f);
        Assert.True(kDelay.gameObject.activeSelf);
        Run(1f);
        Assert.True(kDelay.gameObject.activeSelf);
        kDelay.gameObject.SetActive(false);
        kDelay.gameObject.SetActive(true);
        Assert.False(kDelay.gameObject.activeSelf);
    }

    [Fact]
    public void FxAndSceneQualityShowTheRootsOfTheQualitySetting()
    {
        QualityManager kQuality = Singleton<QualityManager>.Instance();
        foreach (QualityLevel eLevel in new[] { QualityLevel.High, QualityLevel.Medium, QualityLevel.Low })
        {
            // Each level is saved as its int value under Effect_Quality. New components are made
            // per level and one frame is run so they apply it: the fx high root shows only at
            // High, the scene's low root always, the mid root at High and Medium, and the high
            // root only at High.
            kQuality.SetQualityLevel(eLevel);
            Assert.Equal((int)eLevel, Singleton<ConfigSystem>.Instance().GetInt(ConfigSystem.ConfigType.Effect_Quality));
            FxQuality kFx = Make<FxQuality>(k => k.HighQualityRoot = new GameObject("fxhigh"));
            SceneQuality kScene = Make<SceneQuality>(k =>
            {
                k._lowQualityRoot = new GameObject("low");
                k._midQualityRoot = new GameObject("mid");
                k._highQualityRoot = new GameObject("high");
            });
            EngineHost.RunFrame(0.05f);
            Assert.Equal(eLevel == QualityLevel.High, kFx.HighQualityRoot.activeSelf);
            Assert.Equal(new[] { true, eLevel != QualityLevel.Low, eLevel == QualityLevel.High },
                new[] { kScene._lowQualityRoot, kScene._midQualityRoot, kScene._highQualityRoot }.Select(g => g.activeSelf));
        }
    }

    [Fact]
    public void DestroySelfAfterTimeDoesItsLeftWorkAndGoesAfterItsTime()
    {
        int nDone = 0;
        // The component comes from a loaded prefab; the left work added after loading runs once,
        // when the object goes between 1.9 s and 2.1 s.
        DestroySelfAfterTime kFx = ResourceMgr.LoadUIResources("Battlefield/UI_BEGIN_FIGHT_FX_Prefab").GetComponent<DestroySelfAfterTime>();
        kFx.m_kLeftWork += () => nDone++;
        Run(1.9f);
        Assert.True(kFx.gameObject);
        Run(0.2f);
        Assert.False(kFx.gameObject);
        Assert.Equal(1, nDone);
    }

    class Enables : MonoBehaviour
    {
        /// <summary>
        /// Counts OnEnable calls; added to an object that is already active, it counts 1 at once.
        /// </summary>
        public int m_nCount;

        void OnEnable()
        {
            m_nCount++;
        }
    }

    [Fact]
    public void LoopScriptRestartsItsObjectEveryLoopTime()
    {
        LoopScript kLoop = Make<LoopScript>(k => k.LoopTime = 1f);
        Enables kCount = kLoop.gameObject.AddComponent<Enables>();
        // With a loop time of 1 s the object is re-enabled once a second: the count is 2 after 1.1
        // s and 3 after 2.1 s.
        Run(0.9f);
        Assert.Equal(1, kCount.m_nCount);
        Run(0.2f);
        Assert.Equal(2, kCount.m_nCount);
        Run(1f);
        Assert.Equal(3, kCount.m_nCount);
    }

    [Fact]
    public void UITextFlickerSwapsItsTextsWhenTheFadeBottomsOut()
    {
        UITextFlicker kFlicker = Make<UITextFlicker>(k =>
        {
            k.m_kLabText = Child(k, "text").AddComponent<UILabel>();
            k.m_kAlpha = k.m_kLabText.gameObject.AddComponent<TweenAlpha>();
            k.m_kAlpha.from = 1f;
            k.m_kAlpha.to = 0f;
            // The tween is set to fall from 1 to 0 but left disabled, so only SetData starts it.
            k.m_kAlpha.enabled = false;
        });
        kFlicker.SetData("normal", "advance");
        // The first text holds while the alpha falls; by 1.2 s the fade has bottomed out and the
        // second text is shown.
        Run(0.5f);
        Assert.Equal("normal", kFlicker.m_kLabText.text);
        Run(0.7f);
        Assert.Equal("advance", kFlicker.m_kLabText.text);
        // Restarting the tween for one second swaps back to the first text once it bottoms out
        // again.
        UITweener.Begin<TweenAlpha>(kFlicker.m_kLabText.gameObject, 1f);
        Run(1.2f);
        Assert.Equal("normal", kFlicker.m_kLabText.text);
        // An empty second text stops the flicker: the tween is disabled, the alpha set back to 1
        // and the single text shown.
        kFlicker.SetData("only", "");
        Assert.False(kFlicker.m_kAlpha.enabled);
        Assert.Equal(1f, kFlicker.m_kLabText.alpha);
        Assert.Equal("only", kFlicker.m_kLabText.text);
    }

    static Camera MainCamera(Vector3 kPos)
    {
        Camera kCam = new GameObject("camera").AddComponent<Camera>();
        // The MainCamera tag makes this the camera that Camera.main returns.
        kCam.tag = "MainCamera";
        kCam.transform.localPosition = kPos;
        return kCam;
    }

    [Fact]
    public void AnchorTo3DPointPlacesItsObjectsOverTheirPointsEverySyncTimeAndShowsPairsInTheCameraRange()
    {
        Camera kCam = MainCamera(new Vector3(0f, 0f, -10f));
        GameObject kRoot = new GameObject("root");
        kRoot.AddComponent<UIRoot>();
        GameObject[] kGos = Enumerable.Range(0, 4).Select(i => new GameObject("go" + i)).ToArray();
        AnchorTo3DPoint kAnchor = Make<AnchorTo3DPoint>(k =>
        {
            k.m_kGos = kGos;
            k.m_kPoints = new[] { Vector3.zero, Vector3.right, Vector3.left, Vector3.up };
            k.m_kRangeZ1 = new[] { -20f, 0f };
            k.m_kRangeZ2 = new[] { -5f, 5f };
            // From the asserts, objects 0 and 1 show while the camera's z lies in m_kRangeZ1 and
            // objects 2 and 3 while it lies in m_kRangeZ2; each object follows the point at its
            // index.
            k.m_fSyncTime = 0.5f;
        }, kRoot);
        Run(0.6f);
        // At camera z -10, inside -20 to 0, the first pair shows; the origin lies on the camera's
        // axis, so its object sits at the centre.
        Assert.Equal(Vector3.zero, kGos[0].transform.localPosition);
        Assert.True(kGos[1].transform.localPosition.x > 0f && kGos[2].transform.localPosition.x < 0f && kGos[3].transform.localPosition.y > 0f);
        Assert.Equal(new[] { true, true, false, false }, kGos.Select(g => g.activeSelf));
        kCam.transform.localPosition = new Vector3(0f, 0f, 2f);
        kAnchor.m_kPoints[0] = new Vector3(0f, 0f, 20f);
        // 0.8 s in, object 0 still keeps its old state, so no update has yet followed the camera's
        // move.
        Run(0.2f);
        Assert.True(kGos[0].activeSelf);
        Run(0.4f);
        // By 1.2 s the camera's z of 2, inside -5 to 5, shows the second pair instead. The moved
        // point 0 still lies on the camera's axis, so its object stays at the centre.
        Assert.Equal(new[] { false, false, true, true }, kGos.Select(g => g.activeSelf));
        Assert.Equal(Vector3.zero, kGos[0].transform.localPosition);
    }

    [Fact]
    public void AlphaControlFadesItsTintWithCameraDistanceAndHidesWhenNear()
    {
        Camera kCam = MainCamera(new Vector3(0f, 0f, -4f));
        AlphaControl kFade = Make<AlphaControl>(k =>
        {
            Renderer kRenderer = k.gameObject.AddComponent<Renderer>();
            kRenderer.bounds = new Bounds { size = new Vector3(4f, 1f, 1f) };
            kRenderer.material.SetColor("_TintColor", new Color(1f, 1f, 1f, 0.8f));
        });
        EngineHost.RunFrame(0.05f);
        // The 0.8 tint alpha becomes 0.4 at this distance, and a second frame at the same distance
        // keeps 0.4 rather than halving it again.
        Assert.Equal(0.4f, kFade.renderer.material.GetColor("_TintColor").a, 4);
        EngineHost.RunFrame(0.05f);
        Assert.Equal(0.4f, kFade.renderer.material.GetColor("_TintColor").a, 4);
        kCam.transform.localPosition = new Vector3(0f, 0f, -2f);
        EngineHost.RunFrame(0.05f);
        // Moving the camera to z -2 brings it near enough that the renderer is hidden.
        Assert.False(kFade.renderer.enabled);
        // With m_auto off, the set min and max distances apply instead: the renderer shows again,
        // with an alpha of 0.3.
        kFade.m_auto = false;
        kFade.m_minDist = 1f;
        kFade.m_maxDist = 3f;
        EngineHost.RunFrame(0.05f);
        Assert.True(kFade.renderer.enabled);
        Assert.Equal(0.3f, kFade.renderer.material.GetColor("_TintColor").a, 4);
    }

    [Fact]
    public void UIDestroyOnClearGoesWithTheScreens()
    {
        UIDestroyOnClear kGoes = Make<UIDestroyOnClear>();
        // ClearUI removes this component's object by the next frame.
        UIManager.Instance().ClearUI();
        EngineHost.RunFrame(0.05f);
        Assert.False(kGoes.gameObject);
    }

    [Fact]
    public void RobotAniControllerShowsTheTwoEffectsOfItsLevelAndItsBigAnimationAfterItsDelay()
    {
        RobotAniController kRobot = Make<RobotAniController>(k =>
        {
            k.m_kFxs = Enumerable.Range(0, 6).Select(i => Child(k, "fx" + i)).ToArray();
            k.m_kBigAni = Child(k, "big");
            k.m_kBigAni.SetActive(false);
            k.m_fDelay = 1f;
        });
        EngineHost.RunFrame(0.05f);
        // Before SetLevel the last two effects show; SetLevel(1) shows effects 2 and 3, which fits
        // two effects per level at indices 2 × level and 2 × level + 1.
        Assert.Equal(new[] { false, false, false, false, true, true }, kRobot.m_kFxs.Select(g => g.activeSelf));
        kRobot.SetLevel(1);
        Assert.Equal(new[] { false, false, true, true, false, false }, kRobot.m_kFxs.Select(g => g.activeSelf));
        // The big animation is started by message and stays off until its one-second delay ends:
        // off at 0.9 s, on at 1.1 s.
        kRobot.SendMessage("RunBigBlood");
        Run(0.9f);
        Assert.False(kRobot.m_kBigAni.activeSelf);
        Run(0.2f);
        Assert.True(kRobot.m_kBigAni.activeSelf);
    }

    [Fact]
    public void UIAdaptiveBgStretchesTheBackgroundToTheScreenAndPutsItsEdgesAtItsSides()
    {
        UIAdaptiveBg kBg = Make<UIAdaptiveBg>(k =>
        {
            k.m_kBg = Child(k, "bg");
            k.m_kSpriteLeft = Child(k, "left");
            k.m_kSpriteRight = Child(k, "right");
            k.m_kSpriteLeft.transform.localPosition = new Vector3(0f, 7f, 0f);
        });
        // The background's width is 960 times the screen's aspect ratio over 1.5, so a 3:2 screen
        // gives 960. The edges sit at minus and plus half of it, and the right edge takes the left
        // edge's y of 7.
        float fWidth = 960f * Screen.width / Screen.height / 1.5f;
        Assert.Equal(fWidth, kBg.m_kBg.transform.localScale.x, 3);
        Assert.Equal(-fWidth / 2f, kBg.m_kSpriteLeft.transform.localPosition.x, 3);
        Assert.Equal(fWidth / 2f, kBg.m_kSpriteRight.transform.localPosition.x, 3);
        Assert.Equal(7f, kBg.m_kSpriteRight.transform.localPosition.y);
    }

    [Fact]
    public void UITextTipItemGrowsPastItsDefaultHeightWithItsContent()
    {
        Func<string, UITextTipItem> kTip = strContent =>
        {
            UITextTipItem k = Make<UITextTipItem>(t =>
            {
                t.m_kLabName = Child(t, "name").AddComponent<UILabel>();
                t.m_kLabLevel = Child(t, "level").AddComponent<UILabel>();
                t.m_kLabContent = Child(t, "content").AddComponent<UILabel>();
                t.m_kLabContent.transform.localScale = new Vector3(50f, 50f, 1f);
                t.m_kLine = Child(t, "line");
            });
            k.SetData("name", strContent, "3");
            return k;
        };
        UITextTipItem kShort = kTip("a");
        // One line of content leaves the line at y 0 and the offset at 115; three lines move the
        // line down 55 and grow the offset by the same 55, to 170.
        Assert.Equal(0f, kShort.m_kLine.transform.localPosition.y);
        Assert.Equal(115f, kShort.GetOffset().y);
        UITextTipItem kLong = kTip("a\nb\nc");
        Assert.Equal(-55f, kLong.m_kLine.transform.localPosition.y);
        Assert.Equal(170f, kLong.GetOffset().y);
    }

    [Fact]
    public void FadeBlackCtrlFadesItsModelOverItsTimeWhileItReceivesTheMessage()
    {
        Func<FadeBlackCtrl> kModel = () => Make<FadeBlackCtrl>(k => k.gameObject.AddComponent<Renderer>());
        FadeBlackCtrl kFade = kModel();
        FadeBlackCtrl kDeaf = kModel();
        // kDeaf stops taking the broadcast, so only its own SetFadeOp later changes it.
        kDeaf.SetRecieveMSG(false);
        Func<FadeBlackCtrl, float> kBrightness = k => k.renderer.material.GetColor("_Color").r;
        MessageHelper.Broadcast(MessageName.MN_ObjectFadeBlack, FadeBlackCtrl.FadeOP.FS_DARK_TO_BLACK);
        Run(0.15f);
        // Brightness is read from the colour's red channel: 0.5 at 0.15 s into the fade to black,
        // then 0 by 0.35 s, when the component has disabled itself.
        Assert.Equal(0.5f, kBrightness(kFade), 2);
        Assert.Equal(0f, kDeaf.renderer.material.GetColor("_Color").a);
        Run(0.2f);
        Assert.Equal(0f, kBrightness(kFade));
        Assert.False(kFade.enabled);
        // Set directly, kDeaf fades to black while the broadcast brings kFade back to full
        // brightness.
        kDeaf.SetFadeOp(FadeBlackCtrl.FadeOP.FS_DARK_TO_BLACK);
        MessageHelper.Broadcast(MessageName.MN_ObjectFadeBlack, FadeBlackCtrl.FadeOP.FS_DARK_TO_NORMAL);
        Run(0.35f);
        Assert.Equal(1f, kBrightness(kFade));
        Assert.Equal(0f, kBrightness(kDeaf));
    }

    [Fact]
    public void UIDragControllerScrollsTheCentredChildOnAVerticalDragAndTheBaseOtherwise()
    {
        GameObject kBase = new GameObject("base");
        kBase.AddComponent<UIDraggablePanel>();
        UIDraggablePanel[] kChildren = new[] { 0f, 300f }.Select(x =>
        {
            GameObject kChild = new GameObject("child");
            kChild.transform.parent = kBase.transform;
            kChild.transform.localPosition = new Vector3(x, 0f, 0f);
            return kChild.AddComponent<UIDraggablePanel>();
        }).ToArray();
        UIDragController kDrag = Make<UIDragController>(k =>
        {
            k.draggableBasePanel = kBase.GetComponent<UIDraggablePanel>();
            k.draggableChildPanel = kChildren;
            k.grid = k.gameObject.AddComponent<UIGrid>();
            k.grid.cellWidth = 300f;
        });
        try
        {
            // The drag's totalDelta of (10, 50) is mostly vertical, so only the child at x 0 under
            // the centre moves, by 50 in y, while the other child and the base stay.
            kDrag.SendMessage("OnPress", true);
            UICamera.currentTouch.totalDelta = new Vector2(10f, 50f);
            kDrag.SendMessage("OnDrag", Vector2.zero);
            Assert.Equal(50f, kChildren[0].transform.localPosition.y);
            Assert.Equal(new Vector3(300f, 0f, 0f), kChildren[1].transform.localPosition);
            Assert.Equal(Vector3.zero, kBase.transform.localPosition);
            // A mostly horizontal delta of (80, 10) moves the base by the whole delta, and the
            // child keeps its earlier 50.
            UICamera.currentTouch.totalDelta = new Vector2(80f, 10f);
            kDrag.SendMessage("OnDrag", Vector2.zero);
            Assert.Equal(new Vector3(80f, 10f, 0f), kBase.transform.localPosition);
            Assert.Equal(50f, kChildren[0].transform.localPosition.y);
        }
        finally
        {
            // currentTouch is static, so its delta is zeroed even when an assert fails, keeping it
            // out of later tests.
            UICamera.currentTouch.totalDelta = Vector2.zero;
        }
    }

    [Fact]
    public void SetRenderQueueOffsetsItsMaterialsFromTheirShadersQueueOnce()
    {
        SetRenderQueue kQueue = Make<SetRenderQueue>(k =>
        {
            Shader kShader = Shader.Find("fx");
            kShader.renderQueue = 3000;
            Child(k, "mesh").AddComponent<Renderer>().material = new Material(kShader);
            k.mRendererQueue = 10;
        });
        Run(0.1f);
        // The shader's queue of 3000 plus the offset of 10 gives 3010; two frames ran and the
        // value is not 3020, so the offset is not added twice.
        Assert.Equal(3010, kQueue.GetComponentInChildren<Renderer>().material.renderQueue);
    }

    [Fact]
    public void CardCaptureSetToGoldStepsThroughTheGoldCardsNamingEachFileAfterItsCard()
    {
        using (PlayerProcess kTool = new PlayerProcess(LoginTests.Server(), strStart: "CardCaptureGold"))
        {
            string strDir = System.IO.Path.Combine(kTool.m_strDataDir, "_CardCapture");
            string[] kFiles = { "Gold General.png", "Gold General Shadow.png", "Gold General Echo.png" };
            // Polls every 500 ms for at most 240 rounds, about two minutes, until all three files
            // exist; then the folder must hold exactly those files.
            for (int i = 0; i < 240 && !kFiles.All(f => System.IO.File.Exists(System.IO.Path.Combine(strDir, f))); i++)
            {
                System.Threading.Thread.Sleep(500);
            }
            Assert.Equal(kFiles.OrderBy(f => f), System.IO.Directory.GetFiles(strDir).Select(System.IO.Path.GetFileName).OrderBy(f => f));
        }
    }

    [Fact]
    public void QualityManagerTakesTheSavedQualityAtTheStart()
    {
        string strDir = System.IO.Directory.CreateTempSubdirectory("quality").FullName;
        // The saved setting is written into the data folder before the process starts, and the
        // process must then print that it took quality 1.
        System.IO.File.WriteAllText(System.IO.Path.Combine(strDir, "PlayerPrefs.txt"), "Quality\ti1\n");
        using (PlayerProcess kGame = new PlayerProcess(LoginTests.Server(), strDir))
        {
            Assert.True(kGame.WaitFor("Quality: 1"));
        }
    }

    [Fact]
    public void MeshAnimationPlaysItsTroopsBakedClipFallingBackForTheClipsItLacks()
    {
        // High quality and a freshly built animation cache come first, so the spear troop's info
        // comes from that cache.
        Singleton<QualityManager>.Instance().SetQualityLevel(QualityLevel.High);
        MeshAnimation.ReleaseAnimationCache();
        MeshAnimation.GenerateAnimationCache();
        SampAnimSystem.PrefabAnimInfo kSpear = SampAnimSystem.Instance().GetPrefabAnimInfo("qiangbingPrefab");
        Assert.Equal(1f / 30f, kSpear.m_fFrequency);
        MeshAnimation kAnim = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("BattleModelPrefab"))).GetComponent<MeshAnimation>();
        // The model's animation stays disabled until a clip is played.
        Assert.False(kAnim.enabled);
        kAnim.PlayAnimation("attack2");
        Assert.True(kAnim.enabled);
        // Assert.Same shows that the mesh uses the cache's own vertex array. The spear troop's
        // attack2 shows attack1's vertices, walk still shows them, and idle2 has its own.
        Assert.Same(kSpear.m_kVertices["attack1"].m_kVertexList, kAnim.m_kMeshFilter.mesh.vertices);
        kAnim.PlayAnimation("walk");
        Assert.Same(kSpear.m_kVertices["attack1"].m_kVertexList, kAnim.m_kMeshFilter.mesh.vertices);
        kAnim.PlayAnimation("idle2");
        Assert.Same(kSpear.m_kVertices["idle2"].m_kVertexList, kAnim.m_kMeshFilter.mesh.vertices);
    }

    [Fact]
    public void UITexCutoffTakesItsOwnCopyOfTheCardMaterialAndHidesTheCardAtNoPercent()
    {
        UITexCutoff kCut = Make<UITexCutoff>(k => k.m_kTex = k.gameObject.AddComponent<UITexture>());
        Material kShared = kCut.m_kTex.material;
        Assert.NotNull(kShared.mainTexture);
        EngineHost.RunFrame(0.05f);
        // After one frame the texture no longer holds the material it started with but its own
        // copy.
        Assert.NotSame(kShared, kCut.m_kTex.material);
        // A percent of 0 hides the object and a positive one shows it again; PlayAnimation
        // reactivates a hidden object.
        kCut.SetPercent(0f);
        Assert.False(kCut.gameObject.activeSelf);
        kCut.SetPercent(0.5f);
        Assert.True(kCut.gameObject.activeSelf);
        kCut.gameObject.SetActive(false);
        kCut.PlayAnimation(1f);
        Assert.True(kCut.gameObject.activeSelf);
    }
}
