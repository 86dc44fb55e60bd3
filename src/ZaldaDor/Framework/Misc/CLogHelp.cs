/*
 * Writes log messages to one of two places: Unity's console, or, for string warnings, string
 * errors and LogAuto, a log file under the user root path, one timestamped line per message ending
 * in CRLF. The level, path and line ending are static, so all instances share them, and each new
 * instance resets the level to warning and deletes the old file. The constructor must run before
 * any file write, because only it sets the path.
 */
using System;
using System.Text;
using ZaldaDor.Framework.IO;
using System.IO;
using UnityEngine;

namespace ZaldaDor.Framework.Misc
{
    //修改了LOG，直接调用Unity的LOG系统
    public class CLogHelp
    {
        /// <summary>
        /// Levels rise with severity, and CheckLevel passes a message only when its level is at
        /// least the current threshold.
        /// </summary>
        private static class ELogLevel
        {
            public const int LogLevel_Debug = 0; //调试基本信息
            public const int LogLevel_Warning = 1; //警告信息
            public const int LogLevel_Error = 2; //错误数据
        }

        private static byte[] s_EndLine = new byte[] { (byte)'\r', (byte)'\n' };

        private static int m_logLevel;
        public CLogHelp()
        {
            // With this default threshold, debug output stays suppressed until LogLevel is set to
            // 0.
            m_logLevel = ELogLevel.LogLevel_Warning;

            // The file is deleted here, so each new instance starts with an empty log that later
            // writes append to.
            s_LogPath = CIOVar.GetUserRootPath() + @"/DMTrace.log";
            if (System.IO.File.Exists(s_LogPath))
            {
                System.IO.File.Delete(s_LogPath);
            }
        }

        private static string s_LogPath;

        /// <summary>
        /// The setter changes the shared static threshold for every instance.
        /// </summary>
        public int LogLevel
        {
            private get
            {
                return m_logLevel;
            }
            set
            {
                m_logLevel = value;
            }
        }

        /// <summary>
        /// Skips the level check and writes only to the file.
        /// </summary>
        public void LogAuto(string strLog)
        {
            LogFile(strLog);
        }

        public void LogAuto(string strLog, enumLogColor color)
        {
            LogAuto(strLog);
        }

        public void Log(string message)
        {
            if (!CheckLevel(ELogLevel.LogLevel_Debug))
            {
                return;
            }
            string tmInfo = TimeStamp + message;
            Debug.Log(tmInfo);
        }

        public void Log(object message)
        {
            Log(message, null);
        }

        public void Log(object message, UnityEngine.Object context)
        {
            if (!CheckLevel(ELogLevel.LogLevel_Debug))
            {
                return;
            }
            Debug.Log(message, context);
        }

        /// <summary>
        /// Passes at the default threshold of 1, but a threshold of 2 drops it.
        /// </summary>
        public void LogWarning(string message)
        {
            if (!CheckLevel(ELogLevel.LogLevel_Warning))
            {
                return;
            }
            // LogFile adds its own stamp as well, so the stored line begins with two stamps.
            string tmInfo = TimeStamp + message;
            LogFile(tmInfo);
        }

        /// <summary>
        /// The object overloads go to the Unity console instead of the file.
        /// </summary>
        public void LogWarning(object message)
        {
            LogWarning(message, null);
        }

        public void LogWarning(object message, UnityEngine.Object context)
        {
            if (!CheckLevel(ELogLevel.LogLevel_Warning))
            {
                return;
            }
            Debug.LogWarning(message, context);
        }

        /// <summary>
        /// Errors skip the level check, so they are written to the file at any threshold.
        /// </summary>
        public void LogError(string message)
        {
            string tmInfo = TimeStamp + message;
            LogFile(tmInfo);
        }

        public void LogError(object message)
        {
            LogError(message, null);
        }

        public void LogError(object message, UnityEngine.Object context)
        {
            Debug.LogError(message, context);
            
        }

        public void LogFile(string strVal)
        {
            byte[] buffer = System.Text.Encoding.Default.GetBytes(strVal);
            LogFile(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Opens, writes and closes the file on every call; each line is a stamp, then nLen bytes
        /// from nOffset, then CRLF.
        /// </summary>
        private void LogFile(byte[] buffer, int nOffset, int nLen)
        {
            FileStream fsLogFile = null;

            if (System.IO.File.Exists(s_LogPath))
            {
                fsLogFile = new FileStream(s_LogPath, FileMode.Append, FileAccess.Write,
                               FileShare.Write);
            }
            else
            {
                fsLogFile = new FileStream(s_LogPath, FileMode.CreateNew, FileAccess.Write,
                               FileShare.Write);
            }

            byte[] strInfo = System.Text.Encoding.Default.GetBytes(TimeStamp);
            fsLogFile.Write(strInfo, 0, strInfo.Length);

            fsLogFile.Write(buffer, nOffset, nLen);
            fsLogFile.Write(s_EndLine, 0, s_EndLine.Length);
            fsLogFile.Flush();
            fsLogFile.Close();
        }

        //检测日志输出级别
        //返回值: true 需要输出 false 不需要输出
        private bool CheckLevel(int level)
        {
            // For example, a threshold of 1 gives false for level 0 and true for levels 1 and 2.
            if (level < m_logLevel)
            {
                return false;
            }
            return true;
        }

        private String TimeStamp
        {
            get
            {
                return "[" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + "]";
            }
        }
    }
}
