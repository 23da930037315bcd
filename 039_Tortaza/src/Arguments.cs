using System;
using System.Collections;

namespace Tortaza
{
	/// <summary>
	/// Command-line switches of the form --name[=value]. Names match without regard to case;
	/// quotes around a value are dropped; a switch without a value has an empty one.
	/// </summary>
	public class Arguments
	{
		private CaseInsensitiveHashtable m_parameters = new CaseInsensitiveHashtable();

		public Arguments(string[] args)
		{
			foreach(string arg in args)
			{
				if(arg == null || !arg.StartsWith("--"))
					continue;
				string name = arg.Substring(2);
				string value = string.Empty;
				int equals = name.IndexOf('=');
				if(equals >= 0)
				{
					value = name.Substring(equals + 1);
					name = name.Substring(0, equals);
					if(value.Length >= 2 && value.StartsWith("\"") && value.EndsWith("\""))
						value = value.Substring(1, value.Length - 2);
				}
				m_parameters[name] = value;
			}
		}

		public bool HasParameter(string name)
		{
			return m_parameters.ContainsKey(name);
		}

		public bool HasParameters()
		{
			return m_parameters.Count > 0;
		}

		/// <summary>
		/// The value of the switch, or null when it was not given.
		/// </summary>
		public string this[string name]
		{
			get { return (string)m_parameters[name]; }
		}
	}

	/// <summary>
	/// Several argument sets looked up in the order added; the first that has a switch wins.
	/// </summary>
	public class ArgumentHolder
	{
		private ArrayList m_arguments = new ArrayList();

		public void Add(Arguments arguments)
		{
			m_arguments.Add(arguments);
		}

		public bool HasParameter(string name)
		{
			foreach(Arguments arguments in m_arguments)
				if(arguments.HasParameter(name))
					return true;
			return false;
		}

		public bool HasParameters()
		{
			foreach(Arguments arguments in m_arguments)
				if(arguments.HasParameters())
					return true;
			return false;
		}

		public string this[string name]
		{
			get
			{
				foreach(Arguments arguments in m_arguments)
					if(arguments.HasParameter(name))
						return arguments[name];
				return null;
			}
		}
	}
}
