using System.Xml;
using Paths;
using Progression;
using Tortaza;

namespace SettingsPackageLib
{
	/// <summary>
	/// Marks a plug-in class whose methods are called by name as processors.
	/// </summary>
	public interface IProcessor
	{
	}

	/// <summary>
	/// Marks a plug-in class whose methods are called by name as transforms.
	/// </summary>
	public interface ITransform
	{
	}

	/// <summary>
	/// Passed to a transform method: the value to change and what it belongs to.
	/// </summary>
	public class TransformOptions
	{
		public SettingsPackage package;
		public IPackageSetting setting;
		public object theValue;
		public SymbolTable variables;
		public PathDictionary pathDictionary;

		public TransformOptions(SettingsPackage package, IPackageSetting setting, object theValue, SymbolTable variables, PathDictionary pathDictionary)
		{
			this.package = package;
			this.setting = setting;
			this.theValue = theValue;
			this.variables = variables;
			this.pathDictionary = pathDictionary;
		}
	}

	/// <summary>
	/// Passed to a processor's extract method: the values read from the setting's locations and
	/// the element the processor writes them under.
	/// </summary>
	public class ProcessorExtractOptions
	{
		public SettingsPackage package;
		public IPackageSetting setting;
		public PlatformNeutralPackage pnp;
		public object[] theValues;
		public SymbolTable variables;
		public XmlElement outputParent;

		public ProcessorExtractOptions(SettingsPackage package, IPackageSetting setting, PlatformNeutralPackage pnp, object[] theValues, SymbolTable variables, XmlElement outputParent)
		{
			this.package = package;
			this.setting = setting;
			this.pnp = pnp;
			this.theValues = theValues;
			this.variables = variables;
			this.outputParent = outputParent;
		}
	}

	/// <summary>
	/// Passed to a processor's insert method: the stored element of the setting.
	/// </summary>
	public class ProcessorInsertOptions
	{
		public SettingsPackage package;
		public IPackageSetting setting;
		public PlatformNeutralPackage pnp;
		public XmlElement theValues;
		public SymbolTable variables;
		public PathDictionary pathDictionary;

		public ProcessorInsertOptions(SettingsPackage package, IPackageSetting setting, PlatformNeutralPackage pnp, XmlElement theValues, SymbolTable variables, PathDictionary pathDictionary)
		{
			this.package = package;
			this.setting = setting;
			this.pnp = pnp;
			this.theValues = theValues;
			this.variables = variables;
			this.pathDictionary = pathDictionary;
		}
	}

	/// <summary>
	/// Passed to a processor computing a variable from the values of its locations or settings.
	/// </summary>
	public class ProcessorVariableOptions
	{
		public SettingsPackage package;
		public IPackageSetting setting;
		public PlatformNeutralPackage pnp;
		public object[] theValues;
		public SymbolTable variables;

		public ProcessorVariableOptions(SettingsPackage package, IPackageSetting setting, PlatformNeutralPackage pnp, object[] theValues, SymbolTable variables)
		{
			this.package = package;
			this.setting = setting;
			this.pnp = pnp;
			this.theValues = theValues;
			this.variables = variables;
		}
	}
}
