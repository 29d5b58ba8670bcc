using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Selderen.CommandHandlerSystem
{
	/// <summary>
	/// One registered command: a method marked with CommandHandler, and the object it is called on.
	/// </summary>
	public class Command
	{
		private const BindingFlags DeclaredMethods = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		private readonly ParameterInfo[] _parameters;

		public Command(object target, MethodInfo method, CommandHandlerAttribute attribute)
		{
			Target = target;
			Method = method;
			Group = attribute.Group ?? string.Empty;
			Name = string.IsNullOrEmpty(attribute.Name) ? method.Name : attribute.Name;
			Description = attribute.Description ?? string.Empty;
			_parameters = method.GetParameters();
		}

		public object Target { get; private set; }

		public MethodInfo Method { get; private set; }

		public string Group { get; private set; }

		public string Name { get; private set; }

		public string Description { get; private set; }

		/// <summary>
		/// What is typed to run the command: "Group Name", or the name alone without a group.
		/// </summary>
		public string FullName
		{
			get { return Group.Length == 0 ? Name : Group + " " + Name; }
		}

		/// <summary>
		/// The full name followed by the parameters, optional ones in brackets.
		/// </summary>
		public string Usage
		{
			get
			{
				var usage = new StringBuilder(FullName);
				foreach (ParameterInfo parameter in _parameters)
				{
					usage.Append(parameter.HasDefaultValue ? " [" : " <");
					usage.Append(parameter.Name).Append(':').Append(parameter.ParameterType.Name);
					usage.Append(parameter.HasDefaultValue ? "]" : ">");
				}
				return usage.ToString();
			}
		}

		public bool IsNamed(string group, string name)
		{
			return string.Equals(Group, group, StringComparison.OrdinalIgnoreCase) && string.Equals(Name, name, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Whether the command takes this many arguments, counting the optional ones.
		/// </summary>
		public bool Takes(int argumentCount)
		{
			int required = _parameters.Count(parameter => !parameter.HasDefaultValue);
			return argumentCount >= required && argumentCount <= _parameters.Length;
		}

		/// <summary>
		/// The number of the given arguments that go to string parameters; an overload with fewer of
		/// them is tried first, so "5" goes to an int parameter before a string one.
		/// </summary>
		public int StringParameterCount(int argumentCount)
		{
			return _parameters.Take(argumentCount).Count(parameter => parameter.ParameterType == typeof(string));
		}

		/// <summary>
		/// Converts the typed arguments to the parameter types, filling the optional parameters left
		/// out with their defaults. On failure, error tells which argument did not convert.
		/// </summary>
		public bool TryConvertArguments(IList<string> arguments, out object[] values, out string error)
		{
			values = new object[_parameters.Length];
			error = null;
			for (int i = 0; i < _parameters.Length; i++)
			{
				if (i >= arguments.Count)
				{
					values[i] = _parameters[i].DefaultValue;
					continue;
				}

				object value;
				Type type = _parameters[i].ParameterType;
				if (!TryConvert(arguments[i], type, out value))
				{
					error = string.Format("'{0}' is not a valid {1} for argument '{2}' of '{3}'", arguments[i], type.Name, _parameters[i].Name, FullName);
					return false;
				}
				values[i] = value;
			}
			return true;
		}

		/// <summary>
		/// Calls the method; what the method throws comes out as TargetInvocationException.
		/// </summary>
		public void Invoke(object[] values)
		{
			Method.Invoke(Method.IsStatic ? null : Target, values);
		}

		/// <summary>
		/// The suggestions for one argument, from the method named by its Autocomplete attribute. That
		/// method is looked for on the attribute's type, then on the type of the command's object (a
		/// subclass may hold it), and is called on the command's object unless it is static.
		/// </summary>
		public IList<string> GetArgumentSuggestions(int index)
		{
			var suggestions = new List<string>();
			if (index < 0 || index >= _parameters.Length)
			{
				return suggestions;
			}

			var attribute = (AutocompleteAttribute) Attribute.GetCustomAttribute(_parameters[index], typeof(AutocompleteAttribute));
			if (attribute == null)
			{
				return suggestions;
			}

			MethodInfo source = FindMethod(attribute.Type, attribute.MethodName) ?? FindMethod(Target.GetType(), attribute.MethodName);
			if (source == null || (!source.IsStatic && !source.DeclaringType.IsInstanceOfType(Target)))
			{
				return suggestions;
			}

			try
			{
				var values = (IEnumerable<string>) source.Invoke(source.IsStatic ? null : Target, null);
				if (values != null)
				{
					suggestions.AddRange(values);
				}
			}
			catch (Exception)
			{
				// A source that cannot answer yet (its model not loaded) gives no suggestions.
				suggestions.Clear();
			}
			return suggestions;
		}

		private static MethodInfo FindMethod(Type type, string name)
		{
			for (; type != null; type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(name, DeclaredMethods, null, Type.EmptyTypes, null);
				if (method != null)
				{
					return method;
				}
			}
			return null;
		}

		private static bool TryConvert(string text, Type type, out object value)
		{
			value = null;
			if (type == typeof(string))
			{
				value = text;
				return true;
			}

			try
			{
				if (type.IsEnum)
				{
					value = Enum.Parse(type, text, true);
					return Enum.IsDefined(type, value);
				}
				if (type == typeof(bool))
				{
					bool flag;
					bool parsed = bool.TryParse(text, out flag);
					value = flag;
					return parsed;
				}
				value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
				return true;
			}
			catch (FormatException)
			{
			}
			catch (InvalidCastException)
			{
			}
			catch (OverflowException)
			{
			}
			catch (ArgumentException)
			{
			}
			return false;
		}
	}
}
