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
	/// A method of that name (any access, instance or static) on the component's type, called with
	/// a_arg when one is given (converted to its parameter's type): the overload taking as many
	/// parameters, else the first; null for no name or when there is none.
	/// </summary>
	public static MEAction Bind(Component a_component, string a_methodName, string a_arg = null)
	{
		if (string.IsNullOrEmpty(a_methodName))
		{
			return null;
		}
		const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		MethodInfo[] methods = a_component == null ? new MethodInfo[0] : Array.FindAll(a_component.GetType().GetMethods(flags), (MethodInfo m) => m.Name == a_methodName);
		int nbParams = a_arg != null ? 1 : 0;
		MethodInfo method = Array.Find(methods, (MethodInfo m) => m.GetParameters().Length == nbParams) ?? (methods.Length > 0 ? methods[0] : null);
		if (method == null)
		{
			BEDebug.LogWarning("[MEAction] No method " + a_methodName + " on " + (a_component == null ? "null" : a_component.GetType().Name));
			return null;
		}
		MEAction action = new MEAction { component = a_component, method = method };
		if (a_arg != null && method.GetParameters().Length > 0)
		{
			Type type = method.GetParameters()[0].ParameterType;
			action.AddParamValue(type, type.IsEnum ? Enum.Parse(type, a_arg) : Convert.ChangeType(a_arg, type, System.Globalization.CultureInfo.InvariantCulture));
		}
		return action;
	}

	public void AddParamValue(Type a_type, object a_value)
	{
		m_paramValues.Add(a_value);
	}

	/// <summary>
	/// Calls the method with the added values followed by a_extraValues (and the defaults of the
	/// optional parameters left); returns its result.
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
		ParameterInfo[] parameters = method.GetParameters();
		for (int i = values.Count; i < parameters.Length && parameters[i].IsOptional; i++)
		{
			values.Add(parameters[i].DefaultValue);
		}
		return method.Invoke(method.IsStatic ? null : component, BindingFlags.DoNotWrapExceptions, null, values.ToArray(), null);
	}
}
