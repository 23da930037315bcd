using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Pridavex.Model.Interaction;
using Pridavex.Web;
using Pridavex.Web.Services;
using Pridavex.Web.WebControls;
using Pridavex.Web.WebControls.FieldControls;

namespace PridavexWebHost
{
    /// <summary>
    /// The host's page: builds a control through ControlFactory for each control of the dialog's first
    /// section, and on a postback binds the posted values into the model, validates it and writes the result
    /// (updated fields, messages, the scheduler's settings and parameters, the bound dialog) after the form.
    /// </summary>
    public class ControlsPage : Page, IWebWindow
    {
        InteractionDialog m_dialog;
        /// <summary>
        /// m_models and m_controls are filled together, so index i of one always belongs to index i
        /// of the other. OnLoadComplete pairs them by that index.
        /// </summary>
        readonly List<BaseControl> m_models = new List<BaseControl>();
        readonly List<IWebControl> m_controls = new List<IWebControl>();
        PresentationManager m_presentationManager;
        readonly LanguageManager m_languageManager = new LanguageManager();

        public string WebWindowId { get { return "main"; } }

        protected override void OnInit(EventArgs e)
        {
            m_presentationManager = new PresentationManager(this);
            m_dialog = InteractionDialog.FromXml(File.ReadAllText(Server.MapPath("~/dialog.xml")));
            // Only the first tab's form is used. The casts throw if the root is not a TAB_STRIP or
            // that tab does not hold a FORM.
            FORM form = (FORM)((TAB_STRIP)m_dialog.RootControl.Item).TABS_.TAB_[0].Item;
            HtmlForm htmlForm = new HtmlForm();
            htmlForm.ID = "form1";
            Controls.Add(htmlForm);
            foreach (CONTROL c in form.DIVISIONS_[0].COLUMNS_[0].SECTIONS_[0].CONTROLS_)
            {
                Control control = ControlFactory.Instance.CreateControl(c.Item.type.ToString(), c.Item, false, m_presentationManager, m_languageManager);
                ConcreteFieldControl field = control as ConcreteFieldControl;
                // Field controls are added inside their table wrapper; other controls are added as
                // they are.
                htmlForm.Controls.Add(field != null ? (Control)field.WrapInTable(field) : control);
                m_models.Add(c.Item);
                // Throws if the factory returns a control that is not an IWebControl.
                m_controls.Add((IWebControl)control);
            }
            // Controls are added during Init so they exist before ASP.NET loads postback data into
            // them.
            base.OnInit(e);
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            // By this point posted values have been loaded into the controls, so Bind sees them.
            base.OnLoadComplete(e);
            if (!IsPostBack)
                return;
            StringBuilder result = new StringBuilder();
            UpdatedFieldCollection updated = new UpdatedFieldCollection();
            MESSAGECollection messages = new MESSAGECollection();
            for (int i = 0; i < m_controls.Count; i++)
            {
                K_SCHEDULER scheduler = m_controls[i] as K_SCHEDULER;
                if (scheduler != null)
                {
                    result.AppendLine("SETTINGS " + scheduler.GetCurrentSettings());
                    result.AppendLine("PARAMETERS " + scheduler.GetSchedulerParameters());
                }
                object bound = m_controls[i].Bind(m_models[i], updated);
                ControlFactory.Instance.Validate(m_models[i].type.ToString(), bound, messages);
            }
            foreach (UpdatedField field in updated)
                result.AppendLine("UPDATED " + field.fieldName + ": " + field.oldValue + " -> " + field.newValue);
            foreach (MESSAGE message in messages)
                result.AppendLine("MESSAGE " + message.type + ": " + message.text);
            // Pops until the stack is empty, so the most recent critical error is written first.
            while (m_presentationManager.HasCriticalError())
                foreach (MESSAGE message in m_presentationManager.PopCriticalError().MESSAGE_)
                    result.AppendLine("CRITICAL " + message.text);
            result.AppendLine("MODEL " + m_dialog.Xml);
            // Encoded so that the model XML and the messages show as text inside the pre.
            Controls.Add(new LiteralControl("<pre id=\"result\">" + HttpUtility.HtmlEncode(result.ToString()) + "</pre>"));
        }
    }
}
