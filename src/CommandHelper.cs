/*
 * A debug console for an NGUI scene: dragging right opens the command panel, dragging left closes
 * it, and the GO button runs the typed line. InvokeCommand splits the input on spaces, uses
 * reflection to find a public method of this class named by the first word, converts the remaining
 * words to its parameter types and invokes it. Names listed in _SUPPORT_DEBUG_INFO_FUNCTIONS are
 * toggled in _DebugInfoCmds instead. The RefreshDebugInfo coroutine calls those every second and
 * shows the text they append through Display. Commands that run are kept in a ten-entry history of
 * clickable labels, and ShowLogOnScreen appends error messages with repeat counts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System;
using System.Text.RegularExpressions;

//命令输入与输出公告
public class CommandHelper : MonoBehaviour
{
    //搜索函数时的参数分割符
    private static char _SEPERATOR = ' ';
    /// <summary>
    /// Vector3 arguments are typed as three comma-separated floats with no spaces, e.g. "1,2.5,0",
    /// because spaces split arguments.
    /// </summary>
    private static char _VECTOR_SEPERATOR = ',';
    /// <summary>
    /// Sizes both the history list and the array of record objects; RefreshCmdRecords relies on the
    /// two matching so every entry has a slot.
    /// </summary>
    private static int _MaxCmdRecords = 10;
    /// <summary>
    /// These commands are toggled as periodic displays rather than run once. Each must be a public
    /// parameterless method of this class, because it is invoked with no arguments.
    /// </summary>
    private static string[] _SUPPORT_DEBUG_INFO_FUNCTIONS = {"DisplayTime","ShowAllGO"};

    public GameObject CmdPanel;  //调试命令面板，主要用于获取输入焦点
    public GameObject GoBtn;     //确定输入完毕并响应调试命令的按钮
    public UILabel DebugInfoLabel;//命令输出信息label
    public UILabel InputCmdLabel;//命令输入信息label
    public GameObject CmdRecord;//命令记录的预设，之后会根据此预设生成多行命令记录
    public UILabel LogLabel;  　//日志Label
    public GameObject m_kBtnClearLog;   //日志清除按钮

    private bool _IsBeingDragged;//鼠标当前是否被拖动
    private bool _HasStartedMove;//鼠标是否起拖动操作
    List<string> _CmdRecordStrList = new List<string>();
    /// <summary>
    /// One instantiated record label per history slot, created in Start.
    /// </summary>
    GameObject[] _CmdRecordObjectArray = new GameObject[_MaxCmdRecords];
    Vector3 _MouseStartPos = Vector3.zero;
    Vector2 _TouchStatPos = Vector2.zero;
    /// <summary>
    /// Keyed by method name; every value is invoked on each refresh tick.
    /// </summary>
    Dictionary<string, MethodInfo> _DebugInfoCmds = new Dictionary<string, MethodInfo>();
    string _DebugInfoStr = string.Empty;
    /// <summary>
    /// Seconds between debug-label refreshes.
    /// </summary>
    float _UpdateInterval = 1.0f;

    void Awake()
    {
    }

    /// <summary>
    /// Hides the panel, wires the GO and clear buttons, and clones the CmdRecord prefab once per
    /// slot under the panel. Each clone sits 30 units above the previous, starting at the prefab's
    /// own position, so with the prefab at y=100 the ten records sit at y=100, 130, …, 370.
    /// </summary>
    void Start()
    {
        if (CmdPanel!=null)
        {
            CmdPanel.SetActive(false);
        }
        
        UIEventListener.Get(GoBtn).onClick += OnGoBtnClicked;
        UIEventListener.Get(m_kBtnClearLog).onClick += OnClear;
        for (int i=0; i!=_CmdRecordObjectArray.Length; ++i)
        {
            _CmdRecordObjectArray[i] = NGUITools.AddChild(CmdPanel,CmdRecord);
            UIEventListener.Get(_CmdRecordObjectArray[i]).onClick += OnRecordSelected;
            _CmdRecordObjectArray[i].transform.localPosition = new Vector3(CmdRecord.transform.localPosition.x, CmdRecord.transform.localPosition.y+i*30.0f,CmdRecord.transform.localPosition.z);
        }

        StartCoroutine(RefreshDebugInfo());
    }

    /// <summary>
    /// A release more than 26 pixels from the press point toggles the panel: shown when the pointer
    /// ended to the right, hidden when it ended to the left. For example, a press at x=100 and a
    /// release at x=140 gives a distance of 40 and shows the panel. Shorter moves change nothing.
    /// </summary>
    void Update()
    {
        //鼠标先按下后拖动，触发鼠标事件
        if (Input.GetMouseButtonDown(0)) 
        {
            _MouseStartPos = (Vector3)Input.mousePosition;
            _IsBeingDragged = true;
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (_IsBeingDragged) 
            {
                Vector3 deltaVec = (Vector3)Input.mousePosition - _MouseStartPos;
                if (deltaVec.magnitude > 26.0f)
                {
                    CmdPanel.SetActive(Input.mousePosition.x > _MouseStartPos.x);
                    _IsBeingDragged = false;
                }
            }
        }
    }

    /// <summary>
    /// 刷新调试输出窗口，同时判断是否需要显示字符串
    /// </summary>
    IEnumerator RefreshDebugInfo()
    {
        // Runs for the component's lifetime. Each tick clears the text, invokes every toggled
        // method on this instance so it appends through Display, and then publishes the
        // accumulated string.
        while (true)
        {
            yield return new WaitForSeconds(_UpdateInterval);
            ClearDebugInfoWnd();
            foreach (KeyValuePair<string, MethodInfo> info in _DebugInfoCmds)
            {
                info.Value.Invoke(this, null);
            }
            DebugInfoLabel.text = _DebugInfoStr;
        }
    }

    /// <summary>
    /// 刷新输入的命令记录
    /// </summary>
    void RefreshCmdRecords(string newCmd)
    {
        //防溢出
        _CmdRecordStrList.Add(newCmd);
        // The list keeps the last ten commands, oldest first, and record object i shows entry i
        // while slots past the count are hidden. After 12 commands, commands 3 to 12 are shown,
        // with command 3 in slot 0.
        if (_CmdRecordStrList.Count>_MaxCmdRecords)
        {
            _CmdRecordStrList.RemoveAt(0);
        }

        int i=0;
        foreach (GameObject tmp in _CmdRecordObjectArray)
        {
            if (i<_CmdRecordStrList.Count)
            {
                tmp.SetActive(true);
                UILabel tmpLabel = tmp.GetComponentInChildren<UILabel>();
                tmpLabel.text = _CmdRecordStrList[i];
            }
            else 
            {
                tmp.SetActive(false);
            }
            ++i;
        }
    }

    /// <summary>
    /// 按下了命令记录标签列表
    /// </summary>
    void OnRecordSelected(GameObject go)
    {
        // Copies the clicked record's text back into the input so it can be run again with GO.
        InputCmdLabel.text = go.GetComponentInChildren<UILabel>().text;
    }

    /// <summary>
    /// 按下了"GO"按钮
    /// </summary>
    void OnGoBtnClicked(GameObject go)
    {
        if (InputCmdLabel!=null) 
        {
            InvokeCommand();
        }
    }

    void OnClear(GameObject kGo)
    {
        LogLabel.text = string.Empty;
    }

    //反射调用脚本中的处理函数
    void InvokeCommand()
    {
        // Runs of whitespace collapse to one space first, so "speed   2" splits into "speed" and
        // "2".
        string inputStr = Regex.Replace(InputCmdLabel.text,"\\s+"," ");
        string[] cmdStrs = inputStr.Split(_SEPERATOR);
        if (cmdStrs.Length < 1)
            return;

        // A plain type name resolves here because the class has no namespace and is looked up in
        // the calling assembly.
        Type ct= Type.GetType("CommandHelper");
        // GetMethod is case-sensitive and finds public methods only, so "speed 0.5" runs but
        // "Speed 0.5" does nothing.
        MethodInfo method = ct.GetMethod(cmdStrs[0]);
        if (method != null)
        {
            object[] nArgs = null;
            bool _IsInputValid = true;

            //调试输出信息
            if (IsSupportedDebugInfoFunc(ref cmdStrs[0]))
            {
                if (_DebugInfoCmds.ContainsKey(cmdStrs[0]))
                {
                    _DebugInfoCmds.Remove(cmdStrs[0]);
                }
                else
                {
                    _DebugInfoCmds.Add(cmdStrs[0],method);
                }
            }
            else//其它函数
            {
                //输入参数个数小于函数参数个数，直接退出
                ParameterInfo[] para = method.GetParameters();
                // Surplus words are ignored. Returning early here keeps the input text so it can
                // be corrected.
                if (para.Length > cmdStrs.Length-1)
                    return;

                nArgs = new object[para.Length];
                for (int index = 0; index < para.Length; ++index)
                {
                    // Word index+1 feeds parameter index, because word 0 is the method name.
                    string curInputStr = cmdStrs[index+1];
                    Type typeRaw = para[index].ParameterType;
                    //输入参数类型判断与生成
                    if (typeRaw == typeof(int))
                    {
                        int tmpi = 0;
                        // A failed parse still stores 0 in the slot but clears _IsInputValid, so
                        // the command is neither recorded nor run.
                        _IsInputValid &= int.TryParse(curInputStr, out tmpi);
                        nArgs[index] = tmpi;
                    }
                    else if (typeRaw == typeof(float))
                    {
                        float tmpf = 0.0f;
                        _IsInputValid &= float.TryParse(curInputStr, out tmpf);
                        nArgs[index] = tmpf;
                    }
                    else if (typeRaw == typeof(string))
                    {
                        nArgs[index] = curInputStr;
                    }
                    else if (typeRaw == typeof(bool))
                    {
                        // Only the exact text "0" gives false; "false", "no" or any other word
                        // gives true.
                        nArgs[index] = curInputStr == "0" ? false : true;
                    }
                    else if (typeRaw == typeof(Vector3))
                    {
                        //分割vector3
                        string[] tmpVecStrs = curInputStr.Split(_VECTOR_SEPERATOR);
                        // A vector without exactly three parts leaves this slot null and marks the
                        // input invalid; continue still checks the remaining arguments.
                        if (tmpVecStrs.Length!=3)
                        {
                            _IsInputValid = false;
                            continue;
                        }
                        Vector3 tmpVec3 = new Vector3();
                        float tmpf = 0.0f;
                        _IsInputValid &= float.TryParse(tmpVecStrs[0], out tmpf);
                        tmpVec3.x = tmpf;
                        _IsInputValid &= float.TryParse(tmpVecStrs[1], out tmpf);
                        tmpVec3.y = tmpf;
                        _IsInputValid &= float.TryParse(tmpVecStrs[2], out tmpf);
                        tmpVec3.z = tmpf;
                        nArgs[index] = tmpVec3;
                    }
                    else
                    {
                        // An unsupported parameter type leaves its slot null and does not mark the
                        // input invalid.
                        Debug.LogError("[CommandHelper] Cannot handle type-"+typeRaw);
                    }
                }
            }

            // History and clearing happen before the invoke, so a command that throws is still
            // recorded. For debug-info toggles nArgs stays null, which matches their parameterless
            // signatures.
            if (_IsInputValid)
            {
                //刷新记录
                RefreshCmdRecords(InputCmdLabel.text);
                //清空输入标签
                InputCmdLabel.text = string.Empty;
                //响应命令
                method.Invoke(this,nArgs);
            }
        }
    }

    //是否支持该调试输出
    bool IsSupportedDebugInfoFunc(ref string funcName)
    {
        // Exact, case-sensitive match against the supported list.
        bool isFuncContained = false;
        foreach (string cmdStr in _SUPPORT_DEBUG_INFO_FUNCTIONS)
        {
            if (cmdStr == funcName)
            {
                isFuncContained = true;
                break;
            }
        }

        return isFuncContained;
    }

    //显示调试信息
    void Display(string str)
    {
        // Each call adds one line. ClearDebugInfoWnd empties the buffer at the start of the next
        // refresh tick.
        _DebugInfoStr += str;
        _DebugInfoStr += "\n";
    }

    //将错误信息显示在标签里
    Dictionary<string, int> _logsDictionary = new Dictionary<string, int>();
    /// <summary>
    /// Matches Unity's log callback signature, and only errors and exceptions are shown. The first
    /// occurrence of a message appends "\n&lt;log&gt; (1)" and is reported once to SYSInfoSystem.
    /// Each repeat rewrites that suffix in place, e.g. "(2)" becomes "(3)", instead of adding a
    /// line.
    /// </summary>
    public void ShowLogOnScreen(string log, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
        {
            int count;
            if (!_logsDictionary.TryGetValue(log, out count))
            {
                count = 1;
                _logsDictionary.Add(log, count);
                LogLabel.text  = LogLabel.text + string.Format("\n{0} ({1})", log, count);
                SYSInfoSystem.Instance().AddClientLog(EClientLogType.ECLT_ErrorLog, log);
            }
            else
            {
                count++;
                _logsDictionary[log] = count;
                LogLabel.text = LogLabel.text.Replace(string.Format("\n{0} ({1})", log, count - 1), string.Format("\n{0} ({1})", log, count));
            }
        }
    }
    
    //查看当前输入焦点是否在命令行上
    public bool ShouldIgnoreOtherDebugInput()
    {
        // True only while the panel is shown and its UIInput has focus; a shown panel without a
        // UIInput gives false.
        if (CmdPanel.activeSelf)
        {
            UIInput input = CmdPanel.GetComponentInChildren<UIInput>();
            if (input == null)
                return false;

            return input.selected;
        }
        return CmdPanel.activeSelf;
    }

    //清除调试输出窗口
    void ClearDebugInfoWnd()
    {
        if (DebugInfoLabel!=null)
        {
            DebugInfoLabel.text = string.Empty;
        }
        _DebugInfoStr = string.Empty;
    }

    public void Clear()
    {
        // Unlike ClearDebugInfoWnd alone, this also stops every periodic debug-info method.
        ClearDebugInfoWnd();
        _DebugInfoCmds.Clear();
    }

    //清除日志窗口
    public void ClearLog()
    {
        if (LogLabel!=null)
        {
            LogLabel.text = string.Empty;
        }
    }

    //命令行输入调试指令(无调试输出)
    public void NoDebugInfoCmd(int i, float f, string s, bool b, Vector3 vec3)
    {
        // A sample command covering each supported parameter type, e.g. "NoDebugInfoCmd 3 1.5 hi 0
        // 1,2,3".
        Debug.Log("[CommandHelper] NoDebugInfoCmd run successfully, the inputted parameters are: " +
                                              i + "," + f + "," + s + "," + b + "," + vec3.ToString());
    }

    //获取时间
    public void DisplayTime()
    {
        string strRetVal = string.Format("Current Time - {0}",UnityEngine.Time.time);
        Display(strRetVal);
    }

    public void ShowAllGO()
    {
        // Lists only names from AssetLoader's list that GameObject.Find still resolves, which
        // means active objects.
        string strRetVal = "All alive game objects loaded by AssetLoader:\n";
        foreach (string goName in Singleton<AssetLoader>.Instance().LoadedGameObjList)
        {
            if (GameObject.Find(goName) != null)
            {
                strRetVal += string.Format("      -{0}\n", goName);
            }
        }
        Display(strRetVal);
    }

    //调整游戏速度
    public void speed(float rate)
    {
        // WaitForSeconds uses scaled time, so "speed 0" also halts the debug-info refresh loop.
        UnityEngine.Time.timeScale = rate;
    }

    public void printlog()
    {
    }
}
