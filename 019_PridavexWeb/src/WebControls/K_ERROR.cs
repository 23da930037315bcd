using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Pridavex.Model.Interaction;
using Pridavex.Web.WebControls.FieldControls;

namespace Pridavex.Web.WebControls
{
	/// <summary>
	/// Shows the text of an ERROR configuration (a MULTI_LINE_STRING) in place of a control that could not
	/// be created; it reads nothing back.
	/// </summary>
	public class K_ERROR : ConcreteSingleValueControl, IWebControl, INamingContainer
	{
		private Control m_baseControl;

		public K_ERROR()
		{
			this.ControlType = KS_CONTROL_TYPES.ERROR.ToString();
		}

		public override Control GetBaseControl()
		{
			if (m_baseControl == null)
			{
				Label text = new Label();
				text.CssClass = "ControlError";
				text.ForeColor = System.Drawing.Color.Red;
				text.Text = HttpUtility.HtmlEncode((this.ModelConfiguration as MULTI_LINE_STRING).Value);
				m_baseControl = text;
			}
			return m_baseControl;
		}

		public static object InitializeConfiguration(object _modelConfiguration)
		{
			(_modelConfiguration as BaseControl).Initialized = true;
			return _modelConfiguration;
		}

		public static object Validate(object _modelConfiguration, MESSAGECollection _validateMessages)
		{
			return _modelConfiguration;
		}

		public override object Bind(object _modelConfiguration)
		{
			return _modelConfiguration;
		}

		public override object Bind(object _modelConfiguration, UpdatedFieldCollection _updatedFieldCollection)
		{
			return _modelConfiguration;
		}

		public override void BuildControl()
		{
		}
	}
}
