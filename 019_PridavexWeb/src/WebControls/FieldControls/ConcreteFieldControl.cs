/*
 * Base for single field controls whose settings live in a BaseControl model configuration, reached
 * through ControlConfiguration and the inherited ModelConfiguration. InitializeConfiguration fills
 * each unset option with a default, so later code can read the flags without checking their
 * Specified partners. OnInit settles the control ID against the configuration and adds the control
 * built by GetBaseControl as its child. The virtual GetBaseControl, the handler hooks and the
 * masking methods are the points a derived control can replace; here they give a plain panel, do
 * nothing, or pass text through. WrapInTable and its cell builders lay out the required marker,
 * caption and input in an HTML table according to caption position, width, edit state and error
 * state.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Pridavex.Model.Interaction;
using Pridavex.Web.Services;
using Pridavex.Web.WebControls.EventArguments;
using Pridavex.Web.WebControls.FieldControls.BaseControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using System.Globalization;
using Pridavex.Model.ControlTypes;
using Pridavex.Model.DataTypes;

namespace Pridavex.Web.WebControls.FieldControls
{
	public class ConcreteFieldControl : ConcreteWebControl, IWebControl
	{
		private bool m_ajaxifySelf;
		/// <summary>
		/// The child added in OnInit; it stays null until then.
		/// </summary>
		private Control m_baseControl;

		public ConcreteFieldControl()
		{}

		#region Initialization Code
		/// <summary>
		/// Fills defaults in place and returns the same instance. Each option whose Specified flag
		/// is false gets a default and has its flag set, while options already specified keep their
		/// values.
		/// </summary>
		protected static BaseControl InitializeConfiguration(BaseControl _control)
		{
			if (_control == null)
				throw new Exception("A model configuration must be provided.");

			if (!_control.heightSpecified)
			{
				// Height falls back to the shared resolution constant.
				_control.height = GUITools.Instance.ResolutionConstants.controlHeight;
				_control.heightSpecified = true;
			}

			if (_control.caption == null)
				_control.caption = "";

			// ------------------------------------------------------
			// Caption position
			if (!_control.captionPositionSpecified)
			{
				// Check boxes and radio button groups put their caption after the input; every
				// other type puts it before.
				if (_control is CHECKBOX || _control is RADIOBUTTON_GROUP)
                    _control.captionPosition = KS_CAPTION_POSITION.RIGHT;
				else
                    _control.captionPosition = KS_CAPTION_POSITION.LEFT;
				_control.captionPositionSpecified = true;
			}

			// Every branch sets both alignments to LEFT, so after initialization they are left
			// whatever the caption position. Their Specified flags are forced true even if
			// alignments were configured earlier.
			switch (_control.captionPosition)
			{
				case KS_CAPTION_POSITION.LEFT:
                    _control.inputAlignment = KS_GLOBAL_ALIGNMENT.LEFT;
                    _control.labelAlignment = KS_GLOBAL_ALIGNMENT.LEFT;
					break;
				case KS_CAPTION_POSITION.TOP:
				case KS_CAPTION_POSITION.RIGHT:
                    _control.inputAlignment = KS_GLOBAL_ALIGNMENT.LEFT;
                    _control.labelAlignment = KS_GLOBAL_ALIGNMENT.LEFT;
					break;
				default:
                    _control.inputAlignment = KS_GLOBAL_ALIGNMENT.LEFT;
                    _control.labelAlignment = KS_GLOBAL_ALIGNMENT.LEFT;
					break;
			}
			_control.inputAlignmentSpecified = true;
            _control.labelAlignmentSpecified = true;

			// ------------------------------------------------------
			// State initializations
			if (!_control.isDisabledSpecified)
			{
				_control.isDisabled = false;
				_control.isDisabledSpecified = true;
			}

			if (!_control.isEditableSpecified)
			{
				_control.isEditable = false;
				_control.isEditableSpecified = true;
			}

			if (!_control.isMarkedAsErrorSpecified)
			{
				_control.isMarkedAsError = false;
				_control.isMarkedAsErrorSpecified = true;
			}

			if (!_control.isProtectedSpecified)
			{
				_control.isProtected = false;
				_control.isProtectedSpecified = true;
			}

			if (!_control.isRequiredSpecified)
			{
				_control.isRequired = false;
				_control.isRequiredSpecified = true;
			}

			if (!_control.isVisibleSpecified)
			{
				// Visible is the only state flag that defaults to true. After this, a missing or
				// empty culture code takes the current thread culture name, and the mask lookups
				// later pass that name on.
				_control.isVisible = true;
				_control.isVisibleSpecified = true;
			}
			// ------------------------------------------------------
			if (_control.cultureCode == null || _control.cultureCode.Length == 0)
				_control.cultureCode = CultureInfo.CurrentCulture.Name;

			return _control;
		}
		#endregion


		#region IFieldControl Implementation
		public bool AjaxifySelf
		{
			get
			{
				return m_ajaxifySelf;
			}
			set
			{
				m_ajaxifySelf = value;
			}
		}

		public FormatConfiguration FormatConfiguration
		{
			get
			{
				// Null when no format name is configured; otherwise the format is looked up by
				// control type name and format name.
				if (!string.IsNullOrEmpty(this.ControlConfiguration.formatName))
				{
					return ControlFactory.Instance.GetFormatConfiguration(this.ControlConfiguration.type.ToString(), this.ControlConfiguration.formatName);
				}
				return null;
			}
		}

		protected virtual string Unmask(string _value)
		{
			// A null value becomes empty text. Every match of the configured unmask pattern is
			// removed. For example, a pattern matching non-digits turns (555) 123-4567 into
			// 5551234567. With no pattern the text comes back unchanged.
			string _value2 = _value == null ? "" : _value;
			string _regExStr = GetFormatUnmaskRegex();
			if (_regExStr != null)
			{
				Regex _match = new Regex(_regExStr);
				_value2 = _match.Replace(_value2, "");
			}
			return _value2;
		}

		protected virtual string Mask(string _value)
		{
			// Passes text through unchanged at this level.
			return _value;
		}

		protected virtual string GetFormatMask()
		{
			return ControlFactory.Instance.GetFormatMask(this.ControlConfiguration.type.ToString(), this.ControlConfiguration.formatName, this.ControlConfiguration.cultureCode);
		}

		protected virtual string GetFormatUnmaskRegex()
		{
			return ControlFactory.Instance.GetFormatUnmaskRegex(this.ControlConfiguration.type.ToString(), this.ControlConfiguration.formatName, this.ControlConfiguration.cultureCode);
		}

		/// <summary>
		/// Checks change, click, focus, blur and load in turn. For each event that has an action
		/// script for this control type and passes RegisterScript, the script goes to the matching
		/// handler hook. A missing script, or one for the wrong mode, skips only that event.
		/// </summary>
		protected void RegisterEvents()
		{
			ControlTypeActionScript _ascript = ControlFactory.Instance.GetControlTypeActionScript(this.ControlConfiguration.type.ToString(), KS_CONTROL_TYPE_EVENT_TYPES.change);
			if (_ascript != null && this.RegisterScript(_ascript))
			{
				this.RegisterOnChangeHandler(_ascript);
				_ascript = null;
			}

			_ascript = ControlFactory.Instance.GetControlTypeActionScript(this.ControlConfiguration.type.ToString(), KS_CONTROL_TYPE_EVENT_TYPES.click);
			if (_ascript != null && this.RegisterScript(_ascript))
			{
				this.RegisterOnClickHandler(_ascript);
				_ascript = null;
			}

			_ascript = ControlFactory.Instance.GetControlTypeActionScript(this.ControlConfiguration.type.ToString(), KS_CONTROL_TYPE_EVENT_TYPES.focus);
			if (_ascript != null && this.RegisterScript(_ascript))
			{
				this.RegisterOnFocusHandler(_ascript);
				_ascript = null;
			}

			_ascript = ControlFactory.Instance.GetControlTypeActionScript(this.ControlConfiguration.type.ToString(), KS_CONTROL_TYPE_EVENT_TYPES.blur);
			if (_ascript != null && this.RegisterScript(_ascript))
			{
				this.RegisterOnBlurHandler(_ascript);
				_ascript = null;
			}

			_ascript = ControlFactory.Instance.GetControlTypeActionScript(this.ControlConfiguration.type.ToString(), KS_CONTROL_TYPE_EVENT_TYPES.load);
			if (_ascript != null && this.RegisterScript(_ascript))
			{
				this.RegisterOnLoadHandler(_ascript);
				_ascript = null;
			}
		}

		/// <summary>
		/// Decides whether a script applies in the control's current mode. A disabled control gets
		/// none, and a protected control counts as read mode even when it is editable. Example: an
		/// editable, protected, enabled control rejects an editMode script but accepts a readMode
		/// or both script.
		/// </summary>
		protected bool RegisterScript(ControlTypeActionScript _aScript)
		{
			bool _sMode = this.EditMode;
			if (this.Protected)
				_sMode = false;

			if (this.Disabled) 
				return false;

			if (_sMode && _aScript.mode == KS_CONTROL_TYPE_ACTION_SCRIPT_MODE.editMode)
				return true;
			
			if (!_sMode && _aScript.mode == KS_CONTROL_TYPE_ACTION_SCRIPT_MODE.readMode)
				return true;

			if (_aScript.mode == KS_CONTROL_TYPE_ACTION_SCRIPT_MODE.both)
				return true;

			return false;
		}

		protected override void  OnInit(EventArgs e)
		{
			// An ID already set on the control wins and is copied into the configuration.
			// Otherwise the configuration's id is used, and failing that a generated unique ID.
			// Reading ControlConfiguration here requires ControlType to be set before init.
			if (this.ID == null || this.ID.Length == 0)
			{
				if (!string.IsNullOrEmpty(this.ControlConfiguration.id))
					this.ID = this.ControlConfiguration.id;
				else
					this.ID = GUITools.Instance.GenerateUniqueID();
			}
			else
				this.ControlConfiguration.id = this.ID;

			Control _bc = null;
			// Added before base.OnInit raises the Init event, so handlers of that event already
			// find the child in Controls.
			_bc = this.GetBaseControl();
			m_baseControl = _bc;
			this.Controls.Add(_bc);
			base.OnInit(e);
		}

		/// <summary>
		/// Builds a new instance on every call; the one added in OnInit is kept for
		/// GetPostbackControlsByEventType.
		/// </summary>
		public virtual Control GetBaseControl()
		{
			return new Panel();
		}

		public static ITemplate GetITemplate(object _modelConfiguration)
		{
			throw new Exception("not implemented.");
		}

		public string Caption
		{
			get
			{
				return this.ControlConfiguration.caption;
			}
			set
			{
				this.ControlConfiguration.caption = value;
			}
		}

		/// <summary>
		/// This setter and the Protected, Disabled, Required and DisplayPrompt setters mark their
		/// Specified flag, so a later InitializeConfiguration keeps the value instead of replacing
		/// it.
		/// </summary>
		public bool EditMode
		{
			get
			{
				return this.ControlConfiguration.isEditable;
			}
			set
			{
				this.ControlConfiguration.isEditable = value;
				this.ControlConfiguration.isEditableSpecified = true;
			}
		}
		
		public bool Protected
		{
			get
			{
				return this.ControlConfiguration.isProtected;
			}
			set
			{
				this.ControlConfiguration.isProtected = value;
				this.ControlConfiguration.isProtectedSpecified = true;
			}
		}
		
		public bool Disabled
		{
			get
			{
				return this.ControlConfiguration.isDisabled;
			}
			set
			{
				this.ControlConfiguration.isDisabled = value;
				this.ControlConfiguration.isDisabledSpecified = true;
			}
		}
		
		public bool Required
		{
			get
			{
				return this.ControlConfiguration.isRequired;
			}
			set
			{
				this.ControlConfiguration.isRequired = value;
				this.ControlConfiguration.isRequiredSpecified = true;
			}
		}

		public KS_CAPTION_POSITION DisplayPrompt
		{
			get
			{
				return this.ControlConfiguration.captionPosition;
			}
			set
			{
				this.ControlConfiguration.captionPosition = value;
				this.ControlConfiguration.captionPositionSpecified = true;
			}
		}

		public virtual void RegisterOnChangeHandler(ControlTypeActionScript _handlerName)
		{ }

		public virtual void RegisterOnClickHandler(ControlTypeActionScript _handlerName)
		{ }

		public virtual void RegisterOnFocusHandler(ControlTypeActionScript _handlerName)
		{ }

		public virtual void RegisterOnBlurHandler(ControlTypeActionScript _handlerName)
		{ }

		public virtual void RegisterOnLoadHandler(ControlTypeActionScript _handlerName)
		{ }
		#endregion

		#region UI Methods
		/// <summary>
		/// Builds a one-row or two-row table. With the caption on TOP, the required marker and
		/// caption share the first row and the value cell spans two columns below. With RIGHT the
		/// order is value, required marker, caption. Any other position gives required marker,
		/// caption, value in one row.
		/// </summary>
		public HtmlTable WrapInTable(Control _control)
		{
			HtmlTable T = new HtmlTable();
			T.Border = GUITools.Instance.WebFoundationConstants.tableBorderWidth;
			T.CellPadding = 0;
			T.CellSpacing = 0;
			T.Width = "100%";
            T.Height = Unit.Percentage(100).ToString();

			HtmlTableRow labelTableRow = new HtmlTableRow();
			HtmlTableCell _val = ValueCell(_control);
            _val.Height = Unit.Percentage(100).ToString();
			HtmlTableCell _cell = this.LabelCell;
            _cell.Height = Unit.Percentage(100).ToString();
			HtmlTableCell _req = this.RequiredCell;
            _req.Height = Unit.Percentage(100).ToString();

			HtmlTableRow valueTableRow;

			if (this.ControlConfiguration.captionPosition.Equals(KS_CAPTION_POSITION.TOP))
			{
                labelTableRow.Cells.Add(_req);
				labelTableRow.Cells.Add(_cell);
				T.Rows.Add(labelTableRow);

				valueTableRow = new HtmlTableRow();
				_val.ColSpan = 2;
				valueTableRow.Cells.Add(_val);
				T.Rows.Add(valueTableRow);
			}
            else if (this.ControlConfiguration.captionPosition.Equals(KS_CAPTION_POSITION.RIGHT))
            {
                labelTableRow.Cells.Add(_val);
                labelTableRow.Cells.Add(this.RequiredCell);
                labelTableRow.Cells.Add(_cell);
                T.Rows.Add(labelTableRow);
            }
			else
			{
				labelTableRow.Cells.Add(this.RequiredCell);
				labelTableRow.Cells.Add(_cell);
				labelTableRow.Cells.Add(_val);
				T.Rows.Add(labelTableRow);
			}
			return T;
		}

		public virtual HtmlTableCell ValueCell(Control _control)
		{
			HtmlTableCell _valueCell = new HtmlTableCell();
			// InputAlignment gives the configured alignment only for editable fields.
			_valueCell.Align = this.InputAlignment;

			// A configured input width is used as it is; otherwise the cell takes 98% of the row.
			if (!this.InputWidth.Equals(Unit.Empty))
			{
				_valueCell.Width = this.InputWidth.ToString();
			}
			else
			{
				_valueCell.Width = "98%";
			}
            _valueCell.Height = Unit.Percentage(100).ToString();
			_valueCell.VAlign = "middle";
			_valueCell.NoWrap = true;
			_valueCell.Style.Add(HtmlTextWriterStyle.TextOverflow, "ellipsis");
			_valueCell.Style.Add(HtmlTextWriterStyle.Overflow, "hidden");
            _valueCell.Style.Add(HtmlTextWriterStyle.BorderStyle, "none");
            _valueCell.Style.Add(HtmlTextWriterStyle.PaddingBottom, GUITools.Instance.ResolutionConstants.controlPadding.ToString() + "px");

			// The control is placed when visibility was never specified or is true. A hidden field
			// keeps its cell, which then holds only a non-breaking space.
			if (!this.ControlConfiguration.isVisibleSpecified || (this.ControlConfiguration.isVisibleSpecified && this.ControlConfiguration.isVisible))
			{
				_valueCell.Controls.Add(_control);
			}
			else
			{
				_valueCell.Controls.Add(new LiteralControl("&nbsp;"));
			}
			return _valueCell;
		}

		public HtmlTableCell LabelCell
		{
			get
			{
				HtmlTableCell _lc = new HtmlTableCell();
				_lc.Align = this.LabelAlignment;
				_lc.VAlign = "top";
                _lc.Height = Unit.Percentage(100).ToString();
				if (!this.LabelWidth.Equals(Unit.Empty))
				{
					_lc.Width = this.LabelWidth.ToString();
				}
				// A field marked as an error gets the marked caption CSS class; otherwise fixed
				// inline colour and font styles are applied.
				if (this.ControlConfiguration.isMarkedAsErrorSpecified && this.ControlConfiguration.isMarkedAsError)
				{
					_lc.Attributes.Add("class", GUITools.Instance.ResolutionConstants.controlCaptionMarkedClass);
				}
                else
                {
                    _lc.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
                    _lc.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
                    _lc.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
                }
                
				K_Base_Prompt _prompt = new K_Base_Prompt();
				// The caption is written only when it is non-empty and its position is specified
				// and not NONE. LEFT and TOP captions get a trailing colon, so a caption Name on
				// the left renders as "Name:  ".
				if (this.Caption != null && this.Caption.Length > 0
					&& this.ControlConfiguration.captionPositionSpecified
                    && !this.ControlConfiguration.captionPosition.Equals(KS_CAPTION_POSITION.NONE))
				{
					_prompt.Text = this.Caption;
                    if (this.ControlConfiguration.captionPosition.Equals(KS_CAPTION_POSITION.LEFT)
                        || this.ControlConfiguration.captionPosition.Equals(KS_CAPTION_POSITION.TOP))
                    {
                        _prompt.Text += ":  ";
                    }
					// The fallback LabelWidth of 1% is a percentage, so a default label cell also
					// gets NoWrap.
					if (this.LabelWidth.Type.Equals(UnitType.Percentage))
					{
						_lc.NoWrap = true;
					}
					_lc.Controls.Add(_prompt);
				}
				// The spacer is added even when no caption is shown.
				_lc.Controls.Add(GUITools.Instance.Spacer);
				return _lc;
			}
		}


		public HtmlTableCell RequiredCell
		{
			get
			{
				HtmlTableCell _rc = new HtmlTableCell();
				_rc.Align = "right";
				_rc.VAlign = "top";
                _rc.Width = "1%";
                _rc.Height = Unit.Percentage(100).ToString();
				// The indicator appears only for an editable, required, unprotected field that has
				// a caption. Any other field gets a non-breaking space, so the column is still
				// rendered.
				if (this.EditMode && this.Required && !this.Protected && !string.IsNullOrEmpty(this.Caption))
				{
					_rc.InnerText = GUITools.Instance.RequiredFieldIndicator;
				}
				else
				{
					_rc.InnerHtml = "&nbsp;";
				}
                if (this.ControlConfiguration.isMarkedAsErrorSpecified && this.ControlConfiguration.isMarkedAsError)
                {
                    _rc.Attributes.Add("class", GUITools.Instance.ResolutionConstants.controlCaptionMarkedClass);
                }
                else
                {
                    _rc.Attributes.Add("class", GUITools.Instance.ResolutionConstants.controlCaptionClass);
                }
				return _rc;
			}
		}

		public virtual Unit InputWidth
		{
			get
			{
				if (this.ControlConfiguration.inputWidthSpecified)
				{
					// widthUnit is shared by the input and label widths, so both are pixels or
					// both are percentages.
					if(this.ControlConfiguration.widthUnit.Equals(KS_UNIT_TYPE.PX))
						return Unit.Pixel(this.ControlConfiguration.inputWidth);
					else
						return Unit.Percentage(this.ControlConfiguration.inputWidth);
				}
				return Unit.Empty;
			}
			set
			{
				// Only the numeric part of the Unit is stored, rounded to a 16-bit integer. Its
				// unit type is dropped and widthUnit is left as it is, so 50% set while widthUnit
				// is PX reads back as 50px. A value outside the Int16 range throws
				// OverflowException.
				this.ControlConfiguration.inputWidth = System.Convert.ToInt16(value.Value);
				this.ControlConfiguration.inputWidthSpecified = true;
			}
		}

		public virtual Unit LabelWidth
		{
			get
			{
				if (this.ControlConfiguration.labelWidthSpecified)
				{
					if (this.ControlConfiguration.widthUnit.Equals(KS_UNIT_TYPE.PX))
						return Unit.Pixel(this.ControlConfiguration.labelWidth);
					else
						return Unit.Percentage(this.ControlConfiguration.labelWidth);
				}

				// With neither width specified, side captions get a 1% label cell and TOP captions
				// get none. If only the input width is set, the label width is empty.
				if (!this.ControlConfiguration.inputWidthSpecified && !this.ControlConfiguration.labelWidthSpecified)
				{
					if (this.ControlConfiguration.captionPositionSpecified && this.ControlConfiguration.captionPosition.Equals(KS_CAPTION_POSITION.TOP))
						return Unit.Empty;
					return Unit.Percentage(1);
				}
				return Unit.Empty;
			}
			set
			{
				this.ControlConfiguration.labelWidth = System.Convert.ToInt16(value.Value);
				this.ControlConfiguration.labelWidthSpecified = true;
			}
		}

		public virtual string InputAlignment
		{
			get
			{
                // A field that is not editable returns the enum name LEFT in its own case, not the
                // lower-cased configured value.
                if (this.ControlConfiguration.isEditableSpecified && this.ControlConfiguration.isEditable)
					return this.ControlConfiguration.inputAlignment.ToString().ToLower();
				else
					return KS_GLOBAL_ALIGNMENT.LEFT.ToString();
			}
			set
			{
				// Parsing ignores case, so left and LEFT both work; a name that is not in
				// KS_GLOBAL_ALIGNMENT throws ArgumentException.
				this.ControlConfiguration.inputAlignment = (KS_GLOBAL_ALIGNMENT)Enum.Parse(typeof(KS_GLOBAL_ALIGNMENT), value, true);
				this.ControlConfiguration.inputAlignmentSpecified = true;
			}
		}

		public virtual string LabelAlignment
		{
			get
			{
				return this.ControlConfiguration.labelAlignment.ToString().ToLower();
			}
			set
			{
                this.ControlConfiguration.labelAlignment = (KS_GLOBAL_ALIGNMENT)Enum.Parse(typeof(KS_GLOBAL_ALIGNMENT), value, true);
                this.ControlConfiguration.labelAlignmentSpecified = true;
			}
		}
		#endregion

		public override List<Control> GetPostbackControlsByEventType(EventTypesLibrary _type)
		{
			List<Control> _list = new List<Control>();

			// Only EventableBaseControl yields a control. That is the child added in OnInit, or
			// before init a newly built one that is not in the control tree.
			switch (_type)
			{
				case EventTypesLibrary.EventableBaseControl:
					_list.Add(m_baseControl ?? this.GetBaseControl());
					break;
				default:
					break;
			}

			return _list;
		}


		#region Configuration Control Property
		public BaseControl ControlConfiguration
		{
			get
			{
				// Null when the model configuration is not a BaseControl; members that read it
				// then throw NullReferenceException.
				return (this.ModelConfiguration as BaseControl);
			}
		}

		public virtual object BindByType(object _modelConfiguration, object _modelType)
		{
			return this.BindByType(_modelConfiguration, _modelType, null);
		}
		public virtual object BindByType(object _modelConfiguration, object _modelType, UpdatedFieldCollection _updatedFieldCollection)
		{
			// Hands the configuration back unchanged; the two-argument form forwards here with a
			// null update list.
			return _modelConfiguration;
		}
		#endregion

	}
}
