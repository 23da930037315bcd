/*
 * Base panel for the program's web controls. It keeps a model configuration object together with
 * the control type it belongs to, the language and presentation managers, and a verbose-updates
 * flag. ControlType has to be assigned before ModelConfiguration is read or written, because both
 * paths ask ControlFactory for a configuration of that type and ControlType throws while it is
 * unset. Reading creates and caches a default configuration on first use. Writing accepts an
 * object or a serialized string, and either way the result passes through
 * ControlFactory.InitializeConfiguration before it is stored.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Pridavex.Web.WebControls.EventArguments;
using System.Web.UI;
using Pridavex.Web.Services;
using Pridavex.Model.ControlTypes;
using Pridavex.Model.Interaction;

namespace Pridavex.Web.WebControls
{
	public class ConcreteWebControl : Panel, IWebControl
	{
		private object m_modelConfiguration;
		private string m_controlType;
		private bool m_verboseUpdates = false;
		private ILanguageManager m_languageManager = null;
		private IPresentationManager m_presentationManager = null;

		public ConcreteWebControl()
		{
			// Defaults to the full width of the containing element.
			this.Width = Unit.Percentage(100);
		}

		#region IWebControl Implementation
		public static BaseControl FindControlByFieldName(BaseControl _configuration, string _fieldName)
		{
			// Only the given configuration itself is compared and no nested controls are searched,
			// so a name that does not match returns null.
			if (_fieldName == _configuration.fieldName)
				return _configuration;
			return null;
		} 
		
		public object ModelConfiguration
		{
			get
			{
				// Built on first read and cached; reading ControlType here throws if the type was
				// never set.
				if (m_modelConfiguration == null)
					m_modelConfiguration = ControlFactory.Instance.CreateModelConfiguration(ControlType);
				return m_modelConfiguration;
			} 
			set
			{
				object _toBeSet = value;
				// Only an exact string is treated as serialized data, and it is deserialized
				// against a fresh default configuration of ControlType. A null value throws here
				// from GetType.
				if(value.GetType()==typeof(string))
					_toBeSet = GUITools.Instance.DeSerializeObject(value as string, ControlFactory.Instance.CreateModelConfiguration(this.ControlType));
				m_modelConfiguration = ControlFactory.Instance.InitializeConfiguration(this.ControlType, _toBeSet);
			}
		}

		public string ThemeName
		{
			get
			{
				// Reads through PresentationManager, which must be assigned before this is used.
				return PresentationManager.ThemeName;
			}
		}

		public string ControlType
		{
			get
			{
				if (m_controlType == null)
					throw new Exception("The control type has not been initialized on this control.");
				return m_controlType;
			}
			set
			{
				m_controlType = value;
			}
		}

		public static object InitializeConfiguration(object _modelConfiguration)
		{
			throw new Exception("please implement the override of this static method.");
		}

		public static object Validate(object _modelConfiguration, MESSAGECollection _validateMessages)
		{
			throw new Exception("please implement the override of this static method.");
		}

		public virtual object Bind(object _modelConfiguration)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public virtual object Bind(object _modelConfiguration, UpdatedFieldCollection _updatedFieldCollection)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public virtual void BuildControl()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public ILanguageManager LanguageManager
		{
			get
			{
				return m_languageManager;
			}
			set
			{
				m_languageManager = value;
			}
		}

		public IPresentationManager PresentationManager
		{
			get
			{
				return m_presentationManager;
			}
			set
			{
				m_presentationManager = value;
			}
		}

		public virtual void RegisterDependencies(string _js)
		{
			throw new Exception("please implement the override of this static method.");
		}

		public virtual List<Control> GetPostbackControlsByEventType(EventTypesLibrary _type)
		{
			// Returns a new empty list on each call, so at this level no control takes part in
			// postbacks.
			List<Control> _list = new List<Control>();
			return _list;
		}

		public virtual List<Control> GetUpdateControlsByEventType(EventTypesLibrary _type)
		{
			List<Control> _list = new List<Control>();
			return _list;
		}

		public bool VerboseUpdates
		{
			get
			{
				return m_verboseUpdates;
			}
			set
			{
				m_verboseUpdates = value;
			}
		}

		public string WebWindowId
		{
			get
			{
				// Resolved from the hosting page on each read. It throws if the page does not
				// implement IWebWindow or the control is not on a page yet.
				IWebWindow _window = this.Page as IWebWindow;
				if (_window != null)
					return _window.WebWindowId;
				throw new Exception("The Pridavex controls can only be added into a page that implements IWebWindow");
			}
		}

		#endregion
	}
}
