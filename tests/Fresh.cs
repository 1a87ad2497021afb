using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each test begins as a freshly started program: the engine stand-in is reset, and every static of
/// the game's scripts and of the plug-in stand-ins goes back to its first value (the game's singletons
/// and once-per-run flags live in statics).
/// </summary>
public static unsafe class Fresh
{
	public static void Start()
	{
		Reset();
		// the last run's objects are finalized now, not amid the next run (their finalizers reach the singletons)
		GC.Collect();
		GC.WaitForPendingFinalizers();
		Reset();
	}

	static void Reset()
	{
		EngineHost.Reset();
		var types = new HashSet<Type>();
		foreach (Assembly assembly in new[] { typeof(CoreGameplay).Assembly, typeof(UIButton).Assembly })
			foreach (Type type in assembly.GetTypes())
				for (Type t = type; t != null && t.Assembly == assembly; t = t.BaseType)
					if (!t.ContainsGenericParameters) types.Add(t);
		foreach (Type type in types)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!field.IsLiteral && !field.IsInitOnly)
					field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
			// the static initializers run again (reflection's Invoke won't run a type initializer twice)
			if (type.TypeInitializer != null)
				((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
		}
	}
}
