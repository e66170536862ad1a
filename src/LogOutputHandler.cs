/*
 * While enabled, sends every Unity log message to a log service as an HTTP GET. OnEnable and
 * OnDisable attach and detach HandleLog. HandleLog URL-encodes the level, message, stack trace and
 * device model into a query string and starts a coroutine that waits for the request and then
 * disposes it.
 */
using UnityEngine;
using System.Collections.Generic;         // dictionary
using System.Collections;


public class LogOutputHandler : MonoBehaviour
{
    private string project = "YOUR_LOG_PROJECT";

    //logstore - 日志库
    private string logstore = "YOUR_LOGSTORE";

    //服务入口 - service entry
    private string serviceAddr = "cn-beijing.log.aliyuncs.com";

    public void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    public void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
    }

    /// <summary>
    /// 异常上传.
    /// </summary>
    public void HandleLog(string logString, string stackTrace, LogType type)
    {
        string logStr = string.Empty;

        //获取.
        logStr += "Level=" + WWW.EscapeURL(type.ToString());
        logStr += "&";
        logStr += "Message=" + WWW.EscapeURL(logString);
        logStr += "&";
        logStr += "Stack_Trace=" + WWW.EscapeURL(stackTrace);
        logStr += "&";
        logStr += "Device_Model=" + WWW.EscapeURL(SystemInfo.deviceModel);

        // Each field was escaped above, so spaces or ampersands in a message cannot split the
        // query string. One request is made per log entry.
        string url = "http://" + project + "." + serviceAddr + "/logstores/" + logstore + "/track?APIVersion=0.6.0&"+ logStr;
        //上传.
        StartCoroutine(SendData(url));
    }

    public IEnumerator SendData(string url)
    {
        WWW sendLog = new WWW(url);
        yield return sendLog;
        sendLog.Dispose();
    }
}
