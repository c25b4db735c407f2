/*
 * Wraps Unity's Debug calls behind a global on/off switch and a priority threshold, and copies the
 * messages Unity reports into a UTF-8 text file under the persistent data path. Start deletes the
 * old file, opens a writer and registers LogHandler as Unity's log callback. The handler passes
 * each message to AddLog, which buffers entries and writes them out once more than ten are
 * pending. The singleton is created on first access to Instance and survives scene loads, and
 * OnDestroy writes what remains and closes the file.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;
using Object = UnityEngine.Object;

public class GameDebug : MonoBehaviour
{
    public enum EnumPriority
    {
        NOTHING = -1,   // 什么都不输出
        Error,
        Warning,
        Log
    }

    /// <summary>
    /// A message passes only when its level is at or below this value, so Warning drops Log calls
    /// but keeps warnings and errors, and NOTHING blocks all three.
    /// </summary>
    public static EnumPriority LogPriority = EnumPriority.Log;

    public static bool EnableLog = true;

    public static GameDebug Instance
    {
        get
        {
            if (null == _instance)
            {
                var go = new GameObject("Logger");
                _instance = go.AddComponent<GameDebug>();
                DontDestroyOnLoad(go);
            }

            return _instance;
        }
    }

    // Cache
    private readonly List<KeyValuePair<string, LogType>> _logData = new List<KeyValuePair<string, LogType>>();
    /// <summary>
    /// The buffer is written when its count goes past this value, so the eleventh pending entry
    /// triggers a flush.
    /// </summary>
    private const int CacheCapacity = 10;

    // StreamWriter
    private StreamWriter _writer;

    // Instance
    private static GameDebug _instance = null;

    public static void Log(object message)
    {
        Log(message, null);
    }

    public static void Log(object message, Object context)
    {
        if (!EnableLog)
        {
            return;
        }

        if (LogPriority >= EnumPriority.Log)
        {
            Debug.Log(message, context);
        }
    }

    public static void LogError(object message)
    {
        LogError(message, null);
    }

    public static void LogError(object message, Object context)
    {
        if (!EnableLog)
        {
            return;
        }

        if (LogPriority >= EnumPriority.Error)
        {
            Debug.LogError(message, context);
        }
    }

    public static void Assert(bool condition)
    {
        if (!condition)
        {
            // Environment.StackTrace captures the current call stack, so the caller of the failing
            // assert appears in the error text.
            LogError("Assert failed\n" + Environment.StackTrace);
        }
    }

    public static void LogWarning(object message)
    {
        LogWarning(message, null);
    }

    public static void LogWarning(object message, Object context)
    {
        if (!EnableLog)
        { 
            return;
        }

        if (LogPriority >= EnumPriority.Warning)
        {
            Debug.LogWarning(message, context);
        }
    }

    // Add Log
    public void AddLog(string message, LogType logType)
    {
        // Entries are discarded, not buffered, until Start has opened the writer.
        if (null != _writer)
        {
            _logData.Add(new KeyValuePair<string, LogType>(message, logType));
            if (_logData.Count > CacheCapacity)
            {
                Flush();
            }
        }
    }

    void OnDestroy()
    {
        if (null != _writer)
        {
            Flush();
            _writer.Close();
            _writer = null;
        }

        if (null != _instance)
        {
            Destroy(_instance.gameObject);
            _instance = null;
        }
    }

    public void Flush()
    {
        if (null == _writer || _logData.Count <= 0)
        {
            return;
        }

        for (var i = 0; i <= _logData.Count - 1; ++i)
        {
            // The timestamp is taken at flush time, not when the entry was added, so the entries
            // in one batch show nearly the same time.
            var msg = "[" + _logData[i].Value + ": " + DateTime.Now + "]:  " + _logData[i].Key;

            _writer.WriteLine(msg);
        }

        _logData.Clear();
        _writer.Flush();
    }

    void Start()
    {
        try
        {
            var fullPath = Application.persistentDataPath +"/"+ "bellelix" + "_log" + ".txt";
            Log(fullPath);
            // Deleting first gives each run a fresh file even though the writer opens in append
            // mode.
            File.Delete(fullPath);
            _writer = new StreamWriter(fullPath, true, Encoding.UTF8);
			Application.RegisterLogCallback(LogHandler);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }


    public void ReRegisterLogCallback()
    {
        // Installs LogHandler as Unity's log callback again.
        Application.RegisterLogCallback(LogHandler);
    }

    private void LogHandler(string logString, string stackTrace, LogType type)
    {
        if (!EnableLog)
        {
            return;
        }

        // Errors and exceptions get their stack trace appended, while other types store only the
        // message text.
        if (type == LogType.Error || type == LogType.Exception)
        {
            var str = logString + "\r\nstatckTrace: \r\n" + stackTrace;
            Instance.AddLog(str, type);
        }
        else
        {
            Instance.AddLog(logString, type);
        }
    }
}
