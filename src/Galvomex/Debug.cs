using UnityEngine;
using System;
using System.Diagnostics;

namespace Galvomex
{
	public class Debug
	{
		public enum ELogLevel : byte
		{
			VERBOSE,
			WARNING,
			ERROR,
			EXCEPTION,
			NONE
		}
		
		private static ELogLevel m_logLevel;
		
		public static ELogLevel LogLevel
		{
			get { return m_logLevel; }
			set { m_logLevel = value; }	
		}
		
		public static void Log(object obj) 
		{
#if ENABLE_DEBUG_LEVEL_VERBOSE
			if(m_logLevel <= ELogLevel.VERBOSE)
				UnityEngine.Debug.Log(obj);
#endif
		}
		
		public static void Log(UnityEngine.Object context, object obj)
		{
#if ENABLE_DEBUG_LEVEL_VERBOSE
			if(m_logLevel <= ELogLevel.VERBOSE)
				UnityEngine.Debug.Log(getContextString(context) + obj, context);
#endif
		}

		public static void LogWarning(object obj)
		{
#if ENABLE_DEBUG_LEVEL_WARNING
			if(m_logLevel <= ELogLevel.WARNING)
				UnityEngine.Debug.LogWarning(obj);
#endif
		}
		
		public static void LogWarning(UnityEngine.Object context, object obj)
		{
#if ENABLE_DEBUG_LEVEL_WARNING
			if(m_logLevel <= ELogLevel.WARNING)
				UnityEngine.Debug.LogWarning(getContextString(context) + obj, context);
#endif
		}
		
		public static void LogError(object obj) 
		{
#if ENABLE_DEBUG_LEVEL_ERROR
			if(m_logLevel <= ELogLevel.ERROR)
				UnityEngine.Debug.LogError(obj);
#endif
		}
		
		public static void LogError(UnityEngine.Object context, object obj) 
		{
#if ENABLE_DEBUG_LEVEL_ERROR
			if(m_logLevel <= ELogLevel.ERROR)
				UnityEngine.Debug.LogError(getContextString(context) + obj, context);
#endif
		}

		public static void LogException(Exception exception)
		{
#if ENABLE_DEBUG_LEVEL_ERROR
			if(m_logLevel <= ELogLevel.EXCEPTION)
				UnityEngine.Debug.LogException(exception);
#endif
		}
		
		public static void LogException(UnityEngine.Object context, Exception exception)
		{
#if ENABLE_DEBUG_LEVEL_ERROR
			if(m_logLevel <= ELogLevel.EXCEPTION)
				UnityEngine.Debug.LogException(exception, context);
#endif
		}
		
		/////////
		// Private Methods
		/////////
		private static string getContextString(UnityEngine.Object context)
		{
			return "[" + context.GetType().ToString() + "] ";
		}
	}
}
