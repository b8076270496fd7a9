/*
 * Runs a battle scene. Start launches a coroutine that loads the scene in stages, broadcasting
 * load progress from 0.75 to 1 and yielding a frame between stages. That coroutine registers this
 * object with Game before creating BattleWarriors and waits for it to finish loading. Once
 * initialized, Update drives the state manager, the warriors' state machines and the effect
 * controller each frame. Teardown is split around the result screen: ShowBattleResultUI frees UI,
 * effects and weather polling first, and CloseBattleResultUI later frees soldiers, warriors and
 * weather. CloseBattleResultUI therefore has to follow ShowBattleResultUI.
 */
using UnityEngine;
using System.Collections;

public class Battlefield : MonoBehaviour {
    public UIBattlefield        m_kUIBattlefield { get; set; }

    public WeatherManager       WeatherMgr { get; private set; }

    private BattleWarriors m_kWarriors;
    private BattleStateManager m_kStateMgr;      //战斗逻辑状态控制
    private SkillFXPool m_kFxPool;
    private SkillBuffFxManager m_kBuffFxManager;
    private BattleWeatherManager m_kBattleWeatherManager;   //战斗天气控制
    private PassiveSkillFxPool m_kPassiveSkillFxManager;
    private BattleEffectController _battleEffectCtlr;

    UIHPBarMgr m_kUIPHBarMgr;
    GameObject m_kUIObejctResult;
    GameObject m_kUIObjectLottery;
    GameObject m_kUIWarriorSelect;      //红蓝军战法释放时显示
    GameObject m_kEffectBattleStart;    //战斗开始光效
    GameObject m_kArrowPool;
    BattlefieldAudioLogic       m_kAudioLogic;

    PathArrow m_kPathArrowScript;

    private EBattleResult         m_eBattleResult = EBattleResult.BR_None;

    private bool _isInitialized;
    public SkillTargetsUpdater  m_kSkillTargetsUpdater  { get; set; }

    public GameObject           m_kSoldrieRoot          { get; set; }

    public bool                 m_bFightingIsPausing    { get; set; }

    void Awake()
    {

    }

    void Start() {
        _isInitialized = false;
        StartCoroutine(_Initialize());
    }

    IEnumerator _Initialize()
    {
        m_bFightingIsPausing = false;

        MeshAnimation.GenerateAnimationCache();

        // Registered before the path arrow and warriors are created, because BattleWarriors
        // reaches the path arrow through Game.Instance().GetBattlefield() when it finishes
        // loading.
        Game.Instance().SetBattlefield(this);
        
        m_kSoldrieRoot = new GameObject("0-soldriesRoot");

        GameObject kPathArrow = (GameObject)ResourceMgr.SyncLoadResource("UI/PathArrow_Prefab", true);
        // The path arrow script must exist before BattleWarriors is constructed, since its loading
        // coroutine ends by showing arrows on it.
        m_kPathArrowScript = kPathArrow.GetComponent<PathArrow>();

        MessageHelper.Broadcast<float>(MessageName.MN_LevelLoadedPercent, 0.75f);
        yield return null;

        m_kArrowPool = (GameObject)ResourceMgr.SyncLoadResource("ArrowPoolPrefab", true);

		MessageHelper.Broadcast<float>(MessageName.MN_LevelLoadedPercent, 0.8f);
        yield return null;

        m_kWarriors = new BattleWarriors();

        // Each frame of waiting lets the BattleWarriors coroutine advance; later stages rely on
        // warriors being loaded.
        while (m_kWarriors.IsInitialized == false)
            yield return null;

        MessageHelper.Broadcast<float>(MessageName.MN_LevelLoadedPercent, 0.85f);
        yield return null;

        m_kFxPool = this.gameObject.AddComponent<SkillFXPool>();
		m_kBuffFxManager = this.gameObject.AddComponent<SkillBuffFxManager>();
        m_kPassiveSkillFxManager = this.gameObject.AddComponent<PassiveSkillFxPool>();
        _battleEffectCtlr = new BattleEffectController();

        m_kStateMgr = new BattleStateManager();
        m_kSkillTargetsUpdater = new SkillTargetsUpdater();
        m_kAudioLogic = this.gameObject.AddComponent<BattlefieldAudioLogic>();

        GameObject kPHBars = (GameObject)ResourceMgr.LoadUIResources("UI/UI_HP_BAR_Prefab");
        m_kUIPHBarMgr = kPHBars.GetComponent<UIHPBarMgr>();

        MessageHelper.Broadcast<float>(MessageName.MN_LevelLoadedPercent, 0.9f);
        yield return null;


        m_kUIBattlefield = ((GameObject)ResourceMgr.LoadUIResources("UI/UI_BATTLEFIELD_prefab")).GetComponent<UIBattlefield>();
        m_kUIBattlefield.ShowEncourageRoot(false, 1, false);

        // WeatherMgr is created before the weather component is added, so its Update always finds
        // a manager.
        WeatherMgr = new WeatherManager();
        m_kBattleWeatherManager = this.gameObject.AddComponent<BattleWeatherManager>();  // 添加<BattleWeatherManager>组件

        MessageHelper.Broadcast<float>(MessageName.MN_LevelLoadedPercent, 0.95f);
        yield return null;

        //战斗开始光效
        m_kEffectBattleStart = (GameObject)ResourceMgr.LoadUIResources("Battlefield/UI_BEGIN_FIGHT_FX_Prefab");
        m_kEffectBattleStart.SetActive(false);

        Game.Instance().GetShadowPool().m_eMtlType = ShadowPool.ShadowMaterial.SM_TEXTURE;
        // Update ignores frames until this flag is set, because most fields are still null while
        // the coroutine runs.
        _isInitialized = true;
        MessageHelper.Broadcast<float>(MessageName.MN_LevelLoadedPercent, 1f);
   }

    /// <summary>
    /// Puts the UI on top of the UI manager's stack back into view and unregisters this battlefield
    /// from Game.
    /// </summary>
    void OnDestroy()
    {
        MeshAnimation.ReleaseAnimationCache();

        GameObject kUICreateRole = Singleton<UIManager>.Instance().GetStackTopUIObj();
        if (kUICreateRole != null)
        {
            Singleton<UIManager>.Instance().GetStackTopUIObj().SetActive(true);
        }

        Game.Instance().SetBattlefield(null);
    }

    void Update()
    {
        if (false == _isInitialized)
            return;

        if (m_kStateMgr != null)
        {
            m_kStateMgr.Update(Time.deltaTime);
        }
        else
        {
            m_kStateMgr = null; 
        }

        if (m_kWarriors != null)
        {
           m_kWarriors.UpdateFSM(Time.deltaTime);
        }

        if(_battleEffectCtlr != null)
        {
           _battleEffectCtlr.Update();
        }
    }

    public BattlefieldArrowPool GetArrowPoolScript()
    {
        return m_kArrowPool.GetComponent<BattlefieldArrowPool>();
    }

    public BattleWarriors GetWarriors()
    {
        return m_kWarriors;
    }

    public SkillFXPool GetSkillFxPoll()
    {
        return m_kFxPool;
    }

    public SkillBuffFxManager GetSkillBuffFxManager()
    {
        return m_kBuffFxManager;
    }

    public PassiveSkillFxPool GetPassiveSkillFxManager()
    {
        return m_kPassiveSkillFxManager;
    }

    public PathArrow GetPathArrow()
    {
        return m_kPathArrowScript;
    }

    public BattleEffectController BattleEffectCtlr
    {
        get
        {
            return _battleEffectCtlr;
        }
    }

    public UIHPBarMgr GetUIHPMgr()
    {
        return m_kUIPHBarMgr;
    }

    private void ReleaseResourceBeforeBattleResultUI()
    {
        // Destroying the weather component stops its per-frame polling while WeatherMgr itself
        // stays alive until ReleaseResourceAfterBattleResultUI. Soldiers and warriors are also
        // kept for now.
        Object.Destroy(m_kFxPool);
        m_kFxPool = null;

        Object.Destroy(m_kBuffFxManager);
        m_kBuffFxManager = null;

        Object.Destroy(m_kBattleWeatherManager);
        m_kBattleWeatherManager = null;

        Object.Destroy(m_kPassiveSkillFxManager);
        m_kPassiveSkillFxManager = null;

        _battleEffectCtlr.RelaseResource();
        _battleEffectCtlr = null;

        // Destroys the UIHPBarMgr component, whereas the battlefield UI below is destroyed
        // together with its GameObject.
        Object.Destroy(m_kUIPHBarMgr);
        m_kUIPHBarMgr = null;
        
        Object.Destroy(m_kUIBattlefield.gameObject);
        m_kUIBattlefield = null;
        
        Object.Destroy(m_kEffectBattleStart);
        m_kEffectBattleStart = null;
        
        Object.Destroy(m_kArrowPool);
        m_kArrowPool = null;
        
        Object.Destroy(m_kPathArrowScript.gameObject);
        m_kPathArrowScript = null;
        
        // Unused assets are unloaded and a garbage collection is forced after the references above
        // have been cleared, so the freed objects can actually be reclaimed.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    private void ReleaseResourceAfterBattleResultUI()
    {
        Object.Destroy(m_kSoldrieRoot);
        m_kSoldrieRoot = null;

        // m_kWarriors is null after this, so Update stops driving the warriors' state machines.
        m_kWarriors.RelaseResource();
        m_kWarriors = null;

        MeshAnimation.ReleaseAnimationCache();

        WeatherMgr.Release();
        WeatherMgr = null;

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    // 显示战斗结果
    public void ShowBattleResultUI(bool bWin,int nStars, int nTroopsScore, int nMiliScore)
    {
        // Frees effects and the battle UI before the result UI is loaded. The result object is
        // created hidden once and reused if it already exists.
        ReleaseResourceBeforeBattleResultUI();
        if (m_kUIObejctResult == null)
        {
            m_kUIObejctResult = ResourceMgr.LoadUIResources("UI/UI_BATTLE_RESULT_Prefab");
            m_kUIObejctResult.SetActive(false);
        }
        m_kUIObejctResult.SetActive(true);
        UIBattleResult kUIBatleResult = m_kUIObejctResult.GetComponent<UIBattleResult>();
        kUIBatleResult.ShowResult(bWin, nStars, nTroopsScore, nMiliScore);
        
    }

    public void CloseBattleMainUI()
    {
        if (m_kUIBattlefield != null)
            Object.Destroy(m_kUIBattlefield.gameObject);
        m_kUIBattlefield = null;
    }

    /// <summary>
    /// Only hides the result screen; CloseBattleResultUI destroys it and then finishes the second
    /// release phase.
    /// </summary>
    public void PreCloseBattleResultUI()
    {
        m_kUIObejctResult.SetActive(false);
    }

    // 关闭战斗结果
    public void CloseBattleResultUI()
    {
        Object.Destroy(m_kUIObejctResult);
        m_kUIObejctResult = null;

        ReleaseResourceAfterBattleResultUI();
    }

    // 显示战法选择面板
    public void ShowBattleLotteryUI()
    {
        // Loaded once and reused while it exists; CloseBattleLotteryUI destroys it and clears the
        // field so the next call reloads it.
        if (m_kUIObjectLottery == null)
        {
            m_kUIObjectLottery = ResourceMgr.LoadUIResources("UI/UI_BATTLE_CARD_LOTTERY_Prefab");
        }
        m_kUIObjectLottery.SetActive(true);
    }

    // 关闭战法选择面板
    public void CloseBattleLotteryUI()
    {
        if (m_kUIObjectLottery != null)
        {
            Object.Destroy(m_kUIObjectLottery);
        }

        m_kUIObjectLottery = null;
    }
    
    /// <summary>
    /// Shows the start-of-battle effect and registers ClearBeginFightFx on its DestroySelfAfterTime
    /// component, which nulls this field. Must be called while the effect object still exists,
    /// since the first release phase clears it.
    /// </summary>
    public void ShowUIEffectKaizhan()
    {
        m_kEffectBattleStart.SetActive(true);
        DestroySelfAfterTime kDestory = m_kEffectBattleStart.GetComponent<DestroySelfAfterTime>();
        kDestory.m_kLeftWork += ClearBeginFightFx;
    }

    public void SetBattleResult(EBattleResult eR)
    {
        m_eBattleResult = eR;
    }

    public EBattleResult GetBattleResult()
    {
        return m_eBattleResult;
    }

    public BattlefieldAudioLogic GetAudioLogic()
    {
        return m_kAudioLogic;
    }

    public bool IsEffectFinished()
    {
        return _battleEffectCtlr.IsIdleState();
    }

    public void ClearBeginFightFx()
    {
        m_kEffectBattleStart = null;
    }

    public string GetWarrirorsBuffStateDebug()
    {
        return m_kBuffFxManager.GetWarrirorsBuffStateDebug();
    }
}
