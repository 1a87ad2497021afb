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
		EngineHost.Reset();
		// what the last run left behind is finalized now, while its statics still stand
		GC.Collect();
		GC.WaitForPendingFinalizers();
		var types = new HashSet<Type>();
		foreach (Assembly assembly in new[] { typeof(CoreGameplay).Assembly, typeof(UIButton).Assembly })
			foreach (Type type in assembly.GetTypes())
				for (Type t = type; t != null && t.Assembly == assembly; t = t.BaseType)
					if (!t.ContainsGenericParameters) types.Add(t);
		foreach (Type type in types)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!field.IsLiteral && !field.IsInitOnly)
				{
					// an old value's finalizer would run against the fresh statics (SidekickBalancingIO's reaches for the client sync)
					object old = field.GetValue(null);
					if (old != null && !field.FieldType.IsValueType) GC.SuppressFinalize(old);
					field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
				}
			// the static initializers run again (reflection's Invoke won't run a type initializer twice)
			if (type.TypeInitializer != null)
				((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
		}
	}
}
