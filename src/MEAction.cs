using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A method bound by reflection to a component, with the parameter values it is called with.
/// </summary>
public class MEAction
{
	public Component component;
	public MethodInfo method;
	private readonly List<object> m_paramValues = new List<object>();

	/// <summary>
	/// The first method of that name (any access, instance or static) on the component's type;
	/// null for no name or when there is none.
	/// </summary>
	public static MEAction Bind(Component a_component, string a_methodName)
	{
		if (string.IsNullOrEmpty(a_methodName))
			return null;
		const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		MethodInfo method = a_component == null ? null : Array.Find(a_component.GetType().GetMethods(flags), (MethodInfo m) => m.Name == a_methodName);
		if (method == null)
		{
			BEDebug.LogWarning("[MEAction] No method " + a_methodName + " on " + (a_component == null ? "null" : a_component.GetType().Name));
			return null;
		}
		return new MEAction { component = a_component, method = method };
	}

	public void AddParamValue(Type a_type, object a_value)
	{
		m_paramValues.Add(a_value);
	}

	/// <summary>
	/// Calls the method with the added values followed by a_extraValues; returns its result.
	/// </summary>
	public object ExecuteMethod(params object[] a_extraValues)
	{
		if (method == null)
		{
			BEDebug.LogWarning("[MEAction] No method to execute");
			return null;
		}
		List<object> values = new List<object>(m_paramValues);
		values.AddRange(a_extraValues);
		return method.Invoke(method.IsStatic ? null : component, BindingFlags.DoNotWrapExceptions, null, values.ToArray(), null);
	}
}
