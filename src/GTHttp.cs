/*
 * Runs URL downloads through Unity's WWW one at a time, retrying failures and reporting each
 * finished task to its callback. Enqueue places a task on the urgent or normal queue.
 * ExecuteNextTask starts a Visit coroutine on the MonoBehaviour given to Init, taking urgent tasks
 * first. Visit then calls back or requeues the task and starts the next one. The queues and
 * counters are static, so all callers share them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Per-task state carried through the queues; success stays false until a response arrives without
/// error, and retryCount counts failed attempts.
/// </summary>
public class GTHttpData
{
    public string 			url;
    public GTHttp.OnFinished callback;
    public int				retryCount;
    public bool 			success;

    public GTHttpData(string u, GTHttp.OnFinished cb)
    {
        url = u;
        callback = cb;
        retryCount = 0;
        success = false;
    }
}

public class GTHttp : Singleton<GTHttp>
{
    public delegate void OnFinished(GTHttpData d, WWW www);

    /// <summary>
    /// At most this many requests run at once; with 1, downloads are strictly serial.
    /// </summary>
    static readonly int iHandleLimit = 1;
    static int iCurrHandle = 0;
    /// <summary>
    /// Total attempts per task: failures 1 and 2 are requeued, and failure 3 goes to the callback.
    /// </summary>
    static readonly int iRetryLimit = 3;
    static Queue<GTHttpData>    queue = new Queue<GTHttpData>();
    static Queue<GTHttpData>    urgencyQueue = new Queue<GTHttpData>();
    static MonoBehaviour root = null;

    /// <summary>
    /// 把下载任务加入队列
    /// </summary>
    public static void Enqueue(string url, OnFinished callback, bool isUrgency)
    {
        GTHttpData d = new GTHttpData(url, callback);
        if (isUrgency)
        {
            GTHttp.urgencyQueue.Enqueue(d);
        }
        else
        {
            GTHttp.queue.Enqueue(d);
        }

        if (GTHttp.iCurrHandle < GTHttp.iHandleLimit)
        {
            ExecuteNextTask();
        }
    }

    /// <summary>
    /// 初始化 所有把routemgr传进来,用于启动协程
    /// </summary>
    /// <param name="go"></param>
    public static void Init(MonoBehaviour go)
    {
        GTHttp.root = go;
    }

    /// <summary>
    /// 执行下一个任务
    /// </summary>
    private static void ExecuteNextTask()
    {
        // Before Init the task stays queued and starts only when a later Enqueue finds root set.
        if (null == GTHttp.root)
        {
            return;
        }

        GTHttpData d = null;
        if (0 != GTHttp.urgencyQueue.Count)
        {
            d = urgencyQueue.Dequeue();
        }
        else if (0 != GTHttp.queue.Count)
        {
            d = GTHttp.queue.Dequeue();
        }
        
        if (null != d)
        {
            GTHttp.iCurrHandle++;
            GTHttp.root.StartCoroutine(Visit(d));        
        }
    }

    /// <summary>
    /// 访问
    /// 尝试三次,如果还没有回调,说明网络有问题。
    /// </summary>
    private static IEnumerator Visit(GTHttpData d)
    {
        WWW www = new WWW(d.url);
        yield return www;

        // The slot is released before the callback runs, so a callback that enqueues work can
        // start it at once.
        GTHttp.iCurrHandle--;
        if (string.IsNullOrEmpty(www.error))
        {
            //如果成功了,回调
            d.success = true;
            if (null != d.callback)
            {
                d.callback(d, www);
            }
        }
        else
        {
            //如果失败了，尝试重连
            d.retryCount++;
            // A retry goes to the back of the normal queue even if the task came from the urgent
            // one.
            if (d.retryCount < GTHttp.iRetryLimit)
            {
                //重新加入队列
                GTHttp.queue.Enqueue(d);
            }
            else 
            {
                //尝试失败了,说明网络有问题。回调
                if (null != d.callback)
                {
                    d.callback(d, www);
                }
            }
        }
        if (GTHttp.iCurrHandle < GTHttp.iHandleLimit)
        {
            ExecuteNextTask();
        }
    }
}
