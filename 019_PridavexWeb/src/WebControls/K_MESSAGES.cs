using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Pridavex.Model.Interaction;

namespace Pridavex.Web.WebControls
{
	/// <summary>
	/// Lists the messages of a MESSAGES configuration, one line each, classed by message type.
	/// </summary>
	public class K_MESSAGES : ConcreteWebControl, IWebControl, INamingContainer
	{
		public K_MESSAGES()
		{
			this.ControlType = KS_CONTROL_TYPES.MESSAGES.ToString();
		}

		protected override void OnInit(System.EventArgs e)
		{
			BuildControl();
			base.OnInit(e);
		}

		public override void BuildControl()
		{
			foreach (MESSAGE message in (this.ModelConfiguration as MESSAGES).MESSAGE_)
			{
				Label line = new Label();
				line.CssClass = "Message" + message.type;
				line.Text = HttpUtility.HtmlEncode(message.text) + "<br />";
				this.Controls.Add(line);
			}
		}

		// Like K_ERROR: marked initialized, nothing to validate or read back.
		public static object InitializeConfiguration(object _modelConfiguration)
		{
			return K_ERROR.InitializeConfiguration(_modelConfiguration);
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
	}
}
