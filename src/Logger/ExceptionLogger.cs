using System;
using System.IO;

namespace Logger
{
	/// <summary>
	/// Writes errors to the log file given, or to standard error when no file is given. It never
	/// throws: a logger that fails must not stop the caller.
	/// </summary>
	public class ExceptionLogger
	{
		private readonly string m_strLogFilePath;

		private static readonly object m_objWriteLock = new object();

		public ExceptionLogger(string p_strLogFilePath)
		{
			m_strLogFilePath = p_strLogFilePath;
		}

		public void LogError(string p_strClassName, string p_strMethodName, Exception p_objException)
		{
			try
			{
				string l_strLine = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " ERROR " + p_strClassName + " -> " + p_strMethodName + " -> " + p_objException;
				lock (m_objWriteLock)
				{
					if (string.IsNullOrEmpty(m_strLogFilePath))
					{
						Console.Error.WriteLine(l_strLine);
					}
					else
					{
						File.AppendAllText(m_strLogFilePath, l_strLine + Environment.NewLine);
					}
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
