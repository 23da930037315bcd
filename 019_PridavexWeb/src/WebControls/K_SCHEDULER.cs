/*
 * Renders an editable schedule form from a SCHEDULER model and reads the posted values back into
 * that model. The form has sections for start date and time, recurrence pattern, range of
 * recurrence, timezone, and offline/stagger execution options. The constructor loads the model
 * from a serialized string. OnInit then fixes the control ID and builds one HTML table, whose
 * sections are created by cached lazy properties only when the model's configure flags ask for
 * them. Bind walks the same flags, finds each input again by its fixed BIND_ id and copies the
 * values into a SCHEDULER. GetCurrentSettings, GetTimeString and GetSchedulerParameters call Bind
 * first, then serialize the model or turn it into comma-separated assignment strings.
 */
using System;
using System.Collections;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Drawing;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Globalization;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using Pridavex.Model.Interaction;
using Pridavex.Model.CoreModels;
using Pridavex.Model.WebModels;
using Pridavex.Web.Services;
using Pridavex.Web.WebControls;
using Pridavex.Web.WebControls.EventArguments;
using Telerik.WebControls;
using Pridavex.Web.WebControls.FieldControls;
using Pridavex.Web.WebControls.FieldControls.BaseControls;

namespace Pridavex.Web.WebControls
{
	/// <summary>
	/// Because the class is an INamingContainer, each child's ClientID is prefixed with this
	/// control's ClientID. The client scripts built in AddRecurrencePatternType depend on that when
	/// they name objects such as ClientID + "_rmp". FindControl in Bind also searches only within
	/// this container, so the BIND_ ids only need to be unique here.
	/// </summary>
	public class K_SCHEDULER: ConcreteWebControl, IWebControl, INamingContainer 
	{
		//===================================================
		// Start Date and Time
		private string BIND_START_DATE                                   = "bsd";
		/// <summary>
		/// Each BIND_ string is used twice: as the ID given to an input when its section is built,
		/// and as the key passed to FindControl in Bind. Both sides must use the same string. If an
		/// ID is renamed on only one side, FindControl returns null and Bind fails on the cast or
		/// on the property access that follows.
		/// </summary>
		private string BIND_START_TIME                                   = "bst";
		/// <summary>
		/// The m_ fields below cache what the matching lazy properties build. Each section is
		/// created at most once per control instance, so its child controls, and their IDs, appear
		/// only once in the control tree.
		/// </summary>
		private HtmlTableRow m_StartDateAndTimeRow                       = null;
		//===================================================

		//===================================================
		// Recurrence Pattern
		private string BIND_RECURRENCE_PATTERN_TYPE                      = "brpt";
		/// <summary>
		/// Holds the recurrence pattern radio list once it is built; Bind finds it again through
		/// BIND_RECURRENCE_PATTERN_TYPE.
		/// </summary>
		private Control m_recurrencePatternType                          = null;
		/// <summary>
		/// Multipage with one page view per recurrence pattern. Its ID is "rmp", and the onclick
		/// scripts call ClientID + "_rmp".SelectPageById, so that ID must not change.
		/// </summary>
		private RadMultiPage m_rmp                                       = null;
		//----------------------------------
		// One Time - Date and Time Section
		private string BIND_ONCE_ON_NEXT_REBOOT                          = "boonr";
		/// <summary>
		/// Each page view's ID is the name of its SCHEDULERPatternType member. This lets the client
		/// script select a page using the same string that the radio item posts as its value.
		/// </summary>
		private PageView m_oneTimePageView                               = null;
		//----------------------------------
		// Hourly
		private string BIND_HOURLY_INTERVAL                              = "bhi";
		private PageView m_hourlyPageView                                = null;
		private HtmlTableRow m_hourlyHoursInterval                       = null;
		//----------------------------------
		// Daily
		private string BIND_DAILY_INTERVAL                               = "bdi";
		private PageView m_dailyPageView                                 = null;
		private HtmlTableRow m_dailyDaysInterval                         = null;
		//----------------------------------
		// Weekly
		private string BIND_WEEKLY_INTERVAL                              = "bwi";
		private string BIND_WEEKLY_DAYS_OF_WEEK                          = "bwdow";
		private PageView m_weeklyPageView                                = null;
		//----------------------------------
		// Monthly
		private string BIND_MONTHLY_INTERVAL                             = "bmi";
		private PageView m_monthlyPageView                               = null;
		private RadNumericTextBox m_monthly_no_of_months                 = null;
		//----------------------------------
		// Yearly 
		private string BIND_YEARLY_RECUR_TYPE                            = "byrt";
		private string BIND_YEARLY_MONTHS                                = "bym";
        private string BIND_YEARLY_DAY_OF_MONTH                          = "bydom";
        /// <summary>
        /// The four yearly combo boxes are cached because YearlyDayOfMonthInterval and
        /// YearlySpecificDayInterval assign their IDs, and OnPreRender resets their widths, on the
        /// same instances.
        /// </summary>
        private K_Base_ComboBoxControl m_yearly_month_of_year            = null;
        private string BIND_YEARLY_OCCURANCE_TYPE                        = "byot";
        private K_Base_ComboBoxControl m_yearly_occurance_type           = null;
        private string BIND_YEARLY_DAY_OF_WEEK                           = "bydow";
        private K_Base_ComboBoxControl m_yearly_day_of_week              = null;
        private string BIND_YEARLY_RECURRING_MONTHS                      = "byrm";
        private K_Base_ComboBoxControl m_yearly_recur_month              = null;
        private PageView m_yearlyPageView                                = null;
		//===================================================


        //===================================================
		// Recurrence Range
        private RadMultiPage m_recurrenceMultipage                       = null;
        /// <summary>
        /// These range ids are given only to the controls on the enabled range page. The disabled
        /// copy carries no BIND_ ids, so Bind always reads the enabled inputs.
        /// </summary>
        private string BIND_RECUR_RANGE_END_DATE_TYPE                    = "brredt";
        private string BIND_RECUR_RANGE_NUMBER_OF_OCCURENCES             = "brrnoo";
        private string BIND_RECUR_RANGE_END_DATE                         = "brred";
        private Control m_recurrenceRangeEndType                         = null;
		/// <summary>
		/// The disabled range controls repeat the enabled ones as non-interactive copies. They are
		/// shown when the chosen pattern does not recur, and they are never read back.
		/// </summary>
		private Control m_disabledRecurrenceRangeEndType                 = null;
        private Control m_recurrenceRangeEndInterval                     = null;
		private Control m_disabledRecurrenceRangeEndInterval             = null;
        private HtmlTable m_recurrenceRange                              = null;
        private HtmlTable m_disabledRecurrenceRange                      = null;
        //===================================================

		//===================================================
		// Timezone
		private string BIND_TIMEZONE                                     = "bt";
		private HtmlTableRow m_timezoneRow                               = null;
		/// <summary>
		/// Cached timezone radio list. It is built from TIME_ZONE_.LIST_, and that list is filled
		/// on first use when it is empty.
		/// </summary>
		private K_Base_RadioButtonGroupControl m_timezoneRadioButton     = null;
		//===================================================

		//===================================================
		// Exclusion COnfiguration 
		private string BIND_EXCLUSION_SKIP_OFFLINE                       = "beso";
		private string BIND_EXCLUSION_POWERUP_OFFLINE                    = "bepo";
		private string BIND_EXCLUSION_DISTRIBUTE                         = "bed";
		private string BIND_EXCLUSION_DISTRIBUTION_TYPE                  = "bedt";
		private string BIND_EXCLUSION_DISTRIBUTION_INTERVAL              = "bedi";
		private string BIND_EXCLUSION_RANGE                              = "ber";
		private string BIND_EXCLUSION_START_TIME                         = "best";
		private string BIND_EXCLUSION_END_TIME                           = "beet";
		/// <summary>
		/// Row holding the execution options table. It is added to the main table only when
		/// configureExclusionConfiguration is set, and Bind checks the same flag before reading any
		/// of its inputs.
		/// </summary>
		private HtmlTableRow m_exclusionConfigurationRow                 = null;
		//===================================================

		private HtmlTable m_table = null;

		/// <summary>
		/// This constructor sets only layout defaults and the control type. ModelConfiguration,
		/// PresentationManager and LanguageManager are left unset, so the caller must assign them
		/// before OnInit, because InitializeControl and every section builder read them.
		/// </summary>
		public K_SCHEDULER()
		{
			CssClass = "SchedulerControl";
			Width = Unit.Pixel(500);
			ControlType = KS_CONTROL_TYPES.SCHEDULER.ToString();
		}

		/// <summary>
		/// Builds the control from a serialized SCHEDULER string, with the managers used for error
		/// reporting and translation. The style values added here are written into the element's
		/// style attribute.
		/// </summary>
		public K_SCHEDULER(string _currentSettings, IPresentationManager _presentationManager, ILanguageManager _languageManager)
		{
			// default positions
			Style.Add(HtmlTextWriterStyle.BackgroundColor, "#dfe3f1");
			Style.Add(HtmlTextWriterStyle.Width, "500px");
			Width = Unit.Pixel(500);
			ControlType = KS_CONTROL_TYPES.SCHEDULER.ToString();

			// if the serialized object isn't there, then create a default one
			SCHEDULER settings_ = null;
			// Any deserialization failure is swallowed. A null result, or an exception from bad or
			// empty input, falls through to the factory default model below.
			try
			{
				settings_ = GUITools.Instance.DeSerializeObject(_currentSettings, (new SCHEDULER())) as SCHEDULER;    
			}
			catch (Exception)
			{
			}
			if (settings_ != null)
			{
				ModelConfiguration = settings_;
			}
			else
			{
				ModelConfiguration = ControlFactory.Instance.CreateModelConfiguration(KS_CONTROL_TYPES.SCHEDULER.ToString());
			}
			// The managers are stored before the model is touched further because every builder
			// calls LanguageManager.TranslateString with PresentationManager.CurrentCultureCode.
			PresentationManager = _presentationManager;
			LanguageManager = _languageManager;

			// The start date and time are overwritten with the current moment on every
			// construction, so any start stored in _currentSettings is replaced. Both fields
			// receive the full DateTime.Now text, and GetTimeString later takes only the date part
			// of one and the time part of the other.
			SchedulerConfiguration.StartDateAndTime_.startDate = DateTime.Now.ToString();
			SchedulerConfiguration.StartDateAndTime_.startTime = DateTime.Now.ToString();
			// Setting isEditable and isEditableSpecified to true makes every child field that
			// copies these two flags editable.
			SchedulerConfiguration.isEditable = true;
			SchedulerConfiguration.isEditableSpecified = true;
		}

        /// <summary>
        /// Bind receives the current SCHEDULER object itself, so it writes the posted values into
        /// that same object and returns it. The assignment therefore keeps ModelConfiguration
        /// pointing at the updated model. Call this only after OnInit has built the inputs, or
        /// FindControl returns null.
        /// </summary>
        public string GetCurrentSettings()
        {
            ModelConfiguration = Bind(SchedulerConfiguration) as SCHEDULER;        
            return GUITools.Instance.SerializeObject(SchedulerConfiguration);
        }

		/// <summary>
		/// Returns an empty string unless exclusion configuration is enabled. Example: with
		/// powerUpIfOffline false, distributeStartingTimes true and staggerInterval 15, the result
		/// is "powerOn = 0, staggerTime = 15".
		/// </summary>
		public string GetSchedulerParameters()
		{
            ModelConfiguration = Bind(SchedulerConfiguration) as SCHEDULER;
			
			string returnval = "";
			
			// The flag is checked after Bind, but Bind never changes
			// configureExclusionConfiguration. The same setting therefore decides whether the
			// section was shown, whether it was read, and whether it appears here.
			if (SchedulerConfiguration.configureExclusionConfiguration)
			{
				if (SchedulerConfiguration.ExclusionConfiguration_.powerUpIfOffline)
				{
					returnval = "powerOn = 1";
				}
				else
				{
					returnval = "powerOn = 0";
				}	
				
				if (SchedulerConfiguration.ExclusionConfiguration_.distributeStartingTimes)
				{
					// staggerInterval is appended as plain integer text, with no unit conversion.
					returnval += ", staggerTime = " + SchedulerConfiguration.ExclusionConfiguration_.staggerInterval;
				}
				
			}
			
			return returnval;
		}
		
		/// <summary>
		/// Binds the posted form, then builds an assignment list that describes when the job first
		/// runs and how it repeats. The first run time is the short date of startDate joined to the
		/// short time of startTime, both formatted in the current culture and wrapped in
		/// CONVERT(DATETIME, '...').
		/// </summary>
		public string GetTimeString()
		{
            ModelConfiguration = Bind(SchedulerConfiguration) as SCHEDULER;

            // A null start date or time falls back to now. This keeps DateTime.Parse below from
            // receiving null. Text that cannot be parsed under the current culture still throws
            // FormatException.
            if (SchedulerConfiguration.StartDateAndTime_.startDate == null)
            {
                SchedulerConfiguration.StartDateAndTime_.startDate = DateTime.Now.ToString();
            }
		
            if (SchedulerConfiguration.StartDateAndTime_.startTime == null)
            {
                SchedulerConfiguration.StartDateAndTime_.startTime = DateTime.Now.ToString();
            }
			
			string returnval = "";
			
			// Any pattern without a case here, including WEEKLY, leaves returnval empty, so only
			// the runAtTime clause from the block below can be added.
			switch (SchedulerConfiguration.patternType)
			{
				case SCHEDULERPatternType.ONCE:
				
					// A one-time run: runcount is 1, and execPeriod and monthPeriod are written as
					// the fixed literals shown.
					returnval = "runcount = 1, execScriptTime = CONVERT(DATETIME, '" + DateTime.Parse(SchedulerConfiguration.StartDateAndTime_.startDate).ToShortDateString() + " " + DateTime.Parse(SchedulerConfiguration.StartDateAndTime_.startTime).ToShortTimeString() + "'), execPeriod = 100, monthPeriod = 0, logLevel = 0";
					
					break;
				
				case SCHEDULERPatternType.HOURLY:
				
					// The interval is left as an arithmetic expression for the receiver to
					// evaluate. Example: hoursInterval 4 yields "execPeriod = 4 * 60 * 60", which
					// is 14400 seconds, with runcount -1.
					returnval = "runcount = -1, execScriptTime = CONVERT(DATETIME, '" + DateTime.Parse(SchedulerConfiguration.StartDateAndTime_.startDate).ToShortDateString() + " " + DateTime.Parse(SchedulerConfiguration.StartDateAndTime_.startTime).ToShortTimeString() + "'),execPeriod = " + SchedulerConfiguration.RecurrencePattern_.HourlyRecurrencePattern_.hoursInterval + " * 60 * 60, monthPeriod = 0, logLevel = 0";
					
				    break;
				
				case SCHEDULERPatternType.DAILY:
				
					// Same pattern in days. Example: daysInterval 2 yields "execPeriod = 2 * 60 *
					// 60 * 24", which is 172800 seconds.
					returnval = "runcount = -1, execScriptTime = CONVERT(DATETIME, '" + DateTime.Parse(SchedulerConfiguration.StartDateAndTime_.startDate).ToShortDateString() + " " + DateTime.Parse(SchedulerConfiguration.StartDateAndTime_.startTime).ToShortTimeString() + "'),execPeriod = " + SchedulerConfiguration.RecurrencePattern_.DailyRecurrencePattern_.daysInterval + " * 60 * 60 * 24, monthPeriod = 0, logLevel = 0";
					
					break;
	
				case SCHEDULERPatternType.MONTHLY:
				
					// Monthly repetition is carried by monthPeriod instead of seconds. Example:
					// monthsInterval 3 yields "monthPeriod = 3, execPeriod = 0".
					returnval = "runcount = -1, execScriptTime = CONVERT(DATETIME, '" + DateTime.Parse(SchedulerConfiguration.StartDateAndTime_.startDate).ToShortDateString() + " " + DateTime.Parse(SchedulerConfiguration.StartDateAndTime_.startTime).ToShortTimeString() + "'),monthPeriod = " + SchedulerConfiguration.RecurrencePattern_.MonthlyRecurrencePattern_.monthsInterval + ", execPeriod = 0, logLevel = 0";
					
					break;
					
				// The yearly choice produces no timing text, so returnval stays empty for YEARLY.
				case SCHEDULERPatternType.YEARLY:
				
					break;
			}
			
			// Offline handling is added only when exclusion configuration is on. skipIfOffline
			// picks "runAtTime = 900" and a clear flag picks "runAtTime = 0"; the numbers are
			// written exactly as given.
			if (SchedulerConfiguration.configureExclusionConfiguration)
			{
				if (SchedulerConfiguration.ExclusionConfiguration_.skipIfOffline)
				{
					returnval += ", runAtTime = 900";
				}
				else
				{
					returnval += ", runAtTime = 0";
				}
			}
			
			return returnval;
		}

		/// <summary>
		/// InitializeControl must run before BuildControl. The client scripts created while
		/// building read this.ClientID, and ClientID depends on the ID fixed there. Building during
		/// OnInit also puts the dynamic inputs in the tree before the page loads postback data, so
		/// Bind later sees the posted values.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			InitializeControl();
			BuildControl();
			base.OnInit(e);
		}

		/// <summary>
		/// The widths are set late so they override widths given while building. The 150px given to
		/// the day-of-week combo in YearlySpecificDayInterval becomes 100% here. Reading these
		/// properties also creates the combos when the yearly page was never built.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{	
			YearlyRecurMonth.Width = Unit.Percentage(100);
			YearlyOccuranceType.Width = Unit.Percentage(100);
			YearlyDayOfWeek.Width = Unit.Percentage(100);
			YearlyMonthOfYear.Width = Unit.Percentage(100);

			base.OnPreRender(e);
		}

		/// <summary>
		/// Keeps the control ID and the model id equal. An explicit ID wins and is copied into the
		/// model. With no ID, the model id becomes the ID. When both are empty, an exception is
		/// thrown, because the client script names and FindControl lookups need a stable ID.
		/// </summary>
		private void InitializeControl()
		{
			if (ID == null || ID.Length == 0)
			{
                if (SchedulerConfiguration.id == null || SchedulerConfiguration.id.Length == 0)
                {
                    throw new Exception("if no ID is explicitly provided, then the model configuration id must be provided.");
                }
                ID = SchedulerConfiguration.id;
            }
            else
            {
                SchedulerConfiguration.id = ID;
            }
		}

		/// <summary>
		/// Adds the lazily built table as this control's only child. A failure while building is
		/// reported through PresentationManager.PushCriticalError and flagged on the model through
		/// RegisterCriticalError, instead of being thrown into the page life cycle.
		/// </summary>
		public override void BuildControl()
		{
			try
			{
				Controls.Add(SchedulerTable);
			}
			catch (Exception e)
			{
				PresentationManager.PushCriticalError(e);
				SchedulerConfiguration.RegisterCriticalError = true;
			}
		}

		/// <summary>
		/// Builds the whole form on first access. Each enabled section gets a translated label row
		/// followed by its content row, always in the order date/time, recurrence, range, timezone,
		/// execution. Later calls return the same table.
		/// </summary>
		private HtmlTable SchedulerTable
		{
			get
			{
				if (m_table == null)
				{
					m_table = new HtmlTable();
					m_table.Border = GUITools.Instance.WebFoundationConstants.tableBorderWidth;
					m_table.Width = "100%";

                    // Each section appears only when its configure flag is set, and Bind tests the
                    // same flags before calling FindControl, so no lookup is made for a section
                    // that was never built.
                    if (SchedulerConfiguration.configureStartDateAndTime)
                    {
						m_table.Rows.Add(SectionLabelRow(LanguageManager.TranslateString("Schedule Date and Time", PresentationManager.CurrentCultureCode)));
                        m_table.Rows.Add(StartDateAndTimeRow);
                    }
					
					if (SchedulerConfiguration.configureRecurrencePattern)
					{
						
						// The recurrence row is the only row with two cells: the pattern radio
						// list on the left and the pattern multipage on the right. The other rows
						// span two columns to match it.
						HtmlTableRow rptRow = new HtmlTableRow();
						HtmlTableCell rptCell = new HtmlTableCell();
						rptCell.Controls.Add(RecurrencePatternType);
						rptRow.Cells.Add(rptCell);
						
						HtmlTableCell multipageCell = new HtmlTableCell();
						multipageCell.Align = "left";
						multipageCell.Controls.Add(MultiPage);
						rptRow.Cells.Add(multipageCell);
						
                        m_table.Rows.Add(SectionLabelRow(LanguageManager.TranslateString("Recurrence", PresentationManager.CurrentCultureCode)));
						m_table.Rows.Add(rptRow);
					}
					if (SchedulerConfiguration.configureRangeOfRecurrence)
					{
						HtmlTableRow rngRow = new HtmlTableRow();
						rngRow.VAlign = "top";
						
						HtmlTableCell recurrenceRangeCell = new HtmlTableCell();
						recurrenceRangeCell.Controls.Add(RecurrenceMultipage);
						recurrenceRangeCell.ColSpan = 2;
						rngRow.Cells.Add(recurrenceRangeCell);
						
                        m_table.Rows.Add(SectionLabelRow(LanguageManager.TranslateString("Range of Recurrence", PresentationManager.CurrentCultureCode)));
						m_table.Rows.Add(rngRow);
					}
					if (SchedulerConfiguration.configureTimezone)
					{
                        m_table.Rows.Add(SectionLabelRow(LanguageManager.TranslateString("Timezone", PresentationManager.CurrentCultureCode)));
						m_table.Rows.Add(TimezoneRow);
					}
					if (SchedulerConfiguration.configureExclusionConfiguration)
					{
                        m_table.Rows.Add(SectionLabelRow(LanguageManager.TranslateString("Execution", PresentationManager.CurrentCultureCode)));
						m_table.Rows.Add(ExclusionConfigurationRow);
                    }
				}
				return m_table;
			}
		}

		/// <summary>
		/// Creates a new label row on each call. Its single cell spans both columns and holds a
		/// bold, non-wrapping caption, so every section title lines up above the two-column rows.
		/// </summary>
		private HtmlTableRow SectionLabelRow(string _label)
		{
			
			// add a header row
			HtmlTableRow trSectionLabel = new HtmlTableRow();
			
			HtmlTableCell tdSectionLabel = new HtmlTableCell();
			tdSectionLabel.ColSpan = 2;
			tdSectionLabel.VAlign = "top";
			
			
			K_Base_Text sectionLabel = new K_Base_Text();
			sectionLabel.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
			sectionLabel.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
			sectionLabel.Style.Add(HtmlTextWriterStyle.FontSize, "12px");
			sectionLabel.Style.Add(HtmlTextWriterStyle.FontWeight, "bold");
			sectionLabel.Style.Add(HtmlTextWriterStyle.PaddingLeft, "1px");
			sectionLabel.Wrap = false;
			sectionLabel.Value = _label;
			tdSectionLabel.Controls.Add(sectionLabel);
			trSectionLabel.Cells.Add(tdSectionLabel);
			
			return trSectionLabel;
		}

        #region Start Date and Time
        // ======================================================================
        // Start Date and Time
        private HtmlTableRow StartDateAndTimeRow
        {
            // Builds, once, a row with a nested two-row table of date and time fields. The fields
            // are created by ControlFactory from DATE and TIME models that take their values and
            // editability from the scheduler model.
            get
            {
                if (m_StartDateAndTimeRow == null)
                {
                    m_StartDateAndTimeRow = new HtmlTableRow();
                    m_StartDateAndTimeRow.VAlign = "top";

                    // ==============================================
                    // settings cell
                    HtmlTableCell settingsCell = new HtmlTableCell();
                    settingsCell.ColSpan = 2;

                    HtmlTable dtFigures = new HtmlTable();

                    // Date cell Row 1
                    HtmlTableRow dateRow = new HtmlTableRow();

                    // The field model's id becomes the created control's ID, which Bind finds
                    // again through BIND_START_DATE. Bind casts the result to K_DATE, so the
                    // factory must produce that type for DATE.
                    DATE date_ = new DATE();
                    date_.id = this.BIND_START_DATE;
                    date_.fieldName = BIND_START_DATE;
                    date_.type = KS_CONTROL_TYPES.DATE;
                    date_.caption = LanguageManager.TranslateString("Date", PresentationManager.CurrentCultureCode);
                    date_.Value = this.SchedulerConfiguration.StartDateAndTime_.startDate;
                    date_.isEditable = this.SchedulerConfiguration.isEditable;
                    date_.isEditableSpecified = this.SchedulerConfiguration.isEditableSpecified;
                    date_.cultureCode = SchedulerConfiguration.cultureCode;
                    date_.inputWidth = 200;
                    date_.inputWidthSpecified = true;
                    date_.widthUnit = KS_UNIT_TYPE.PX;

                    // The label and value are added as separate cells instead of a wrapped table,
                    // so the Date and Time captions line up in one column and their inputs in the
                    // next.
                    ConcreteFieldControl startDateControl_ = (ConcreteFieldControl)ControlFactory.Instance.CreateControl(KS_CONTROL_TYPES.DATE.ToString(), date_, VerboseUpdates, PresentationManager, LanguageManager);
                    dateRow.Cells.Add(startDateControl_.LabelCell);
                    dateRow.Cells.Add(startDateControl_.ValueCell(startDateControl_));

                    dtFigures.Rows.Add(dateRow);

                    // Date cell Row 2
                    HtmlTableRow timeRow = new HtmlTableRow();

                    TIME time_ = new TIME();
                    time_.id = this.BIND_START_TIME;
                    time_.fieldName = BIND_START_TIME;
                    time_.type = KS_CONTROL_TYPES.TIME;
                    time_.caption = LanguageManager.TranslateString("Time", PresentationManager.CurrentCultureCode);
                    time_.Value = this.SchedulerConfiguration.StartDateAndTime_.startTime;
                    time_.isEditable = this.SchedulerConfiguration.isEditable;
                    time_.isEditableSpecified = this.SchedulerConfiguration.isEditableSpecified;
                    time_.cultureCode = SchedulerConfiguration.cultureCode;
                    time_.inputWidth = 200 + 3;
                    time_.inputWidthSpecified = true;
                    time_.widthUnit = KS_UNIT_TYPE.PX;

                    // Bind casts the control found under BIND_START_TIME to K_TIME and reads its
                    // SingleValue into startTime.
                    ConcreteFieldControl startTimeControl_ = (ConcreteFieldControl)ControlFactory.Instance.CreateControl(KS_CONTROL_TYPES.TIME.ToString(), time_, VerboseUpdates, PresentationManager, LanguageManager);
                    timeRow.Cells.Add(startTimeControl_.LabelCell);
                    timeRow.Cells.Add(startTimeControl_.ValueCell(startTimeControl_));

                    dtFigures.Rows.Add(timeRow);

                    settingsCell.Controls.Add(dtFigures);

                    // ==============================================
                    // add the settings cells
                    m_StartDateAndTimeRow.Cells.Add(settingsCell);
                    // ==============================================
                }
                return m_StartDateAndTimeRow;
            }
        }
        // ======================================================================
        #endregion

        #region Recurrence Pattern
        // ======================================================================
        // Recurrence Pattern
		private Control RecurrencePatternType
		{
			get
			{
				// Builds the pattern radio list once. Patterns whose isEnabled flag is false are
				// left out entirely, so the posted SelectedValue can only be the name of an
				// enabled pattern.
				if (m_recurrencePatternType == null)
				{
					K_Base_RadioButtonGroupControl rpt = new K_Base_RadioButtonGroupControl();
					rpt.ID = BIND_RECURRENCE_PATTERN_TYPE;
			
			        // Only ONCE passes false for _enableRecurrence. Choosing it switches the range
			        // section to its disabled copy, and every other pattern switches back to the
			        // enabled one.
			        AddRecurrencePatternType(rpt, LanguageManager.TranslateString("Once", PresentationManager.CurrentCultureCode), SCHEDULERPatternType.ONCE.ToString(), SchedulerConfiguration.RecurrencePattern_.OneTimeRecurrencePattern_.isEnabled, false);
					AddRecurrencePatternType(rpt, LanguageManager.TranslateString("Hourly", PresentationManager.CurrentCultureCode), SCHEDULERPatternType.HOURLY.ToString(), SchedulerConfiguration.RecurrencePattern_.HourlyRecurrencePattern_.isEnabled, true);
					AddRecurrencePatternType(rpt, LanguageManager.TranslateString("Daily", PresentationManager.CurrentCultureCode), SCHEDULERPatternType.DAILY.ToString(), SchedulerConfiguration.RecurrencePattern_.DailyRecurrencePattern_.isEnabled, true);
					AddRecurrencePatternType(rpt, LanguageManager.TranslateString("Weekly", PresentationManager.CurrentCultureCode), SCHEDULERPatternType.WEEKLY.ToString(), SchedulerConfiguration.RecurrencePattern_.WeeklyRecurrencePattern_.isEnabled, true);
					AddRecurrencePatternType(rpt, LanguageManager.TranslateString("Monthly", PresentationManager.CurrentCultureCode), SCHEDULERPatternType.MONTHLY.ToString(), SchedulerConfiguration.RecurrencePattern_.MonthlyRecurrencePattern_.isEnabled, true);
					AddRecurrencePatternType(rpt, LanguageManager.TranslateString("Yearly", PresentationManager.CurrentCultureCode), SCHEDULERPatternType.YEARLY.ToString(), SchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.isEnabled, true);
					
					// css settings 
					rpt.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					rpt.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					rpt.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					
					m_recurrencePatternType = rpt;
				}
				return m_recurrencePatternType;
			}
		}

        /// <summary>
        /// Adds one pattern choice whose value is the SCHEDULERPatternType name. Its onclick script
        /// first shows the matching page of the pattern multipage. When the range section exists,
        /// the script also shows either its enabled or its disabled page, then returns true so the
        /// radio still changes.
        /// </summary>
        private void AddRecurrencePatternType(K_Base_RadioButtonGroupControl _rpt, string _name, string _value, bool _enabled, bool _enableRecurrence)
		{
			if (_enabled)
			{
				ListItem numType = new ListItem();
				numType.Text = _name;
				numType.Value = _value;
				
				// The page view IDs equal the pattern names, so SelectPageById(_value) shows the
				// settings page that belongs to the clicked pattern.
				string rolloverScript = this.ClientID + "_rmp.SelectPageById('" + _value + "');";
				
				if (SchedulerConfiguration.configureRangeOfRecurrence)
				{ 
					// this is the script to disable/enable the recurrence range settings
					rolloverScript += this.ClientID + "_" + RecurrenceMultipage.ID + ".SelectPageById('" + (_enableRecurrence ? "EnabledRecurrencePage":"DisabledRecurrencePage") + "');";
				}
				
				// add the script to roll over the recurrence pattern
				rolloverScript += "return true;";
				
				numType.Attributes.Add("onclick", rolloverScript);
				
				_rpt.Items.Add(numType);
				// The comparison is by enum name. Example: patternType DAILY selects the item
				// whose value is "DAILY". If the stored pattern is disabled, no item is selected,
				// and Enum.Parse in Bind fails on an empty SelectedValue if nothing is chosen
				// before postback.
				if (SchedulerConfiguration.patternType.ToString().Equals(_value))
				{
					numType.Selected = true;
				}
			}
		}
        /// <summary>
        /// Builds the pattern multipage once with all six page views, whether or not their patterns
        /// are enabled. The page matching patternType is marked selected on the server, so the
        /// right settings show before any click.
        /// </summary>
        private RadMultiPage MultiPage
		{
			get
			{
				if (m_rmp == null)
				{
					RadMultiPage rmp = new RadMultiPage();
					rmp.ID = "rmp";
					
					// those pesky page views..
					
			        // one time section
					PageView oneTime = OneTimePageView;
					// SelectedIndex must equal the position at which the page view is added below:
					// ONCE 0, HOURLY 1, DAILY 2, WEEKLY 3, MONTHLY 4, YEARLY 5. Reordering the
					// adds without updating these indexes shows the wrong page.
					if (SchedulerConfiguration.patternType == SCHEDULERPatternType.ONCE)
					{
						oneTime.Selected = true;
                        rmp.SelectedIndex = 0;
					}
					
					// hours section
					PageView hourly = HourlyPageView;
					if (SchedulerConfiguration.patternType == SCHEDULERPatternType.HOURLY)
					{
						hourly.Selected = true;
						rmp.SelectedIndex = 1;
					}
					
					// days section
					PageView daily = DailyPageView;
					if (SchedulerConfiguration.patternType == SCHEDULERPatternType.DAILY)
					{
						daily.Selected = true;
						rmp.SelectedIndex = 2;
					}
					
					// weekly section
					PageView weekly = WeeklyPageView;
					if (SchedulerConfiguration.patternType == SCHEDULERPatternType.WEEKLY)
					{
						weekly.Selected = true;
						rmp.SelectedIndex = 3;
					}
					
					// monthly section
					PageView monthly = MonthlyPageView;
					if (SchedulerConfiguration.patternType == SCHEDULERPatternType.MONTHLY)
					{
						monthly.Selected = true;
						rmp.SelectedIndex = 4;
					}
					
					// yearly section
					PageView yearly = YearlyPageView;
					if (SchedulerConfiguration.patternType == SCHEDULERPatternType.YEARLY)
					{
						yearly.Selected = true;
						rmp.SelectedIndex = 5;
					}
					
					
					rmp.PageViews.Add(oneTime);
					rmp.PageViews.Add(hourly);
					rmp.PageViews.Add(daily);
					rmp.PageViews.Add(weekly);
					rmp.PageViews.Add(monthly);
					rmp.PageViews.Add(yearly);
					m_rmp = rmp;
				}
				return m_rmp;
			}
		}

        // This part of the control is for a 'once' recurrence
        private PageView OneTimePageView
		{
			// The one-time page has content only when configureOnNextReboot is set; otherwise it
			// is an empty page view, so choosing Once shows nothing extra.
			get
			{
				if (m_oneTimePageView == null)
				{
					m_oneTimePageView = new PageView();
					m_oneTimePageView.ID = SCHEDULERPatternType.ONCE.ToString();
					
					if (SchedulerConfiguration.RecurrencePattern_.OneTimeRecurrencePattern_.configureOnNextReboot)
					{
                        HtmlTable table = new HtmlTable();
                        table.Border = GUITools.Instance.WebFoundationConstants.tableBorderWidth;

						HtmlTableRow row = new HtmlTableRow();
						
						HtmlTableCell cell = new HtmlTableCell();
						
						CHECKBOX boRow = new CHECKBOX();
						boRow.trueValue = "Y";
						boRow.falseValue = "N";
						boRow.caption = LanguageManager.TranslateString("On Next Reboot (Ignore Start Time)", PresentationManager.CurrentCultureCode);
						boRow.id = this.BIND_ONCE_ON_NEXT_REBOOT;
						// The checkbox posts "Y" or "N". Bind turns exactly "Y" back into true and
						// any other value into false.
						boRow.Value = this.SchedulerConfiguration.RecurrencePattern_.OneTimeRecurrencePattern_.onNextReboot ? boRow.trueValue:boRow.falseValue;
						boRow.isEditable = this.SchedulerConfiguration.isEditable;
						boRow.isEditableSpecified = this.SchedulerConfiguration.isEditableSpecified;
						boRow.cultureCode = SchedulerConfiguration.cultureCode;

						// The checkbox is wrapped in its own table by WrapInTable, and Bind casts
						// the control found under BIND_ONCE_ON_NEXT_REBOOT to K_CHECKBOX.
						ConcreteFieldControl boControl = (ConcreteFieldControl)ControlFactory.Instance.CreateControl(KS_CONTROL_TYPES.CHECKBOX.ToString(), boRow, VerboseUpdates, PresentationManager, LanguageManager);
						
						cell.Controls.Add(boControl.WrapInTable(boControl));
						cell.VAlign = "top";
						
						row.Cells.Add(cell);
						
						table.Rows.Add(row);
						
						m_oneTimePageView.Controls.Add(table);
					}
				}
				return m_oneTimePageView;
			}
		}

        // this part of the control is for the hourly recurring interval
		private PageView HourlyPageView
		{
			get
			{
				// Builds the hourly page once, holding the single "Every n hour(s)" row.
				if (m_hourlyPageView == null)
				{
					m_hourlyPageView = new PageView();
					m_hourlyPageView.ID = SCHEDULERPatternType.HOURLY.ToString();
					
					HtmlTable table = new HtmlTable();
					table.Border = GUITools.Instance.WebFoundationConstants.tableBorderWidth;
					
					table.Rows.Add(HourlyHoursInterval);
					m_hourlyPageView.Controls.Add(table);
				}
				return m_hourlyPageView;
			}
		}

		private HtmlTableRow HourlyHoursInterval
		{
			get
			{
				// Builds the hourly row once as three cells: a caption, a numeric input and a unit
				// caption. The input text is the stored hoursInterval, which Bind reads back from
				// BIND_HOURLY_INTERVAL.
				if (m_hourlyHoursInterval == null)
				{
					m_hourlyHoursInterval = new HtmlTableRow();
					
	                HtmlTableCell tdEveryCell = new HtmlTableCell();
					
					K_Base_Text everCell = new K_Base_Text();
					everCell.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					everCell.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					everCell.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					
					everCell.Value = LanguageManager.TranslateString("Every", PresentationManager.CurrentCultureCode);
					everCell.Wrap = false;
					
					tdEveryCell.Controls.Add(everCell);
					
					m_hourlyHoursInterval.Cells.Add(tdEveryCell);
					
	                HtmlTableCell tdStartCell = new HtmlTableCell();
					
					// creates a specific numeric entry field
					RadNumericTextBox hoursInterval = CreateIntegerControl(1, 999);
					hoursInterval.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					hoursInterval.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					hoursInterval.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					hoursInterval.ID = BIND_HOURLY_INTERVAL;
					hoursInterval.Text = Convert.ToString(SchedulerConfiguration.RecurrencePattern_.HourlyRecurrencePattern_.hoursInterval);;	
					
					tdStartCell.Controls.Add(hoursInterval);
					m_hourlyHoursInterval.Cells.Add(tdStartCell);
					
					// define the hours
					HtmlTableCell tdHourCell = new HtmlTableCell();
					
					K_Base_Text hourCell = new K_Base_Text();
					hourCell.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					hourCell.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					hourCell.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					hourCell.Wrap = false;
					hourCell.Value = LanguageManager.TranslateString("hour(s)", SchedulerConfiguration.cultureCode);
					
					tdHourCell.Controls.Add(hourCell);
					m_hourlyHoursInterval.Cells.Add(tdHourCell);
				}
				return m_hourlyHoursInterval;
			}
		}
		
		/// <summary>
		/// Builds the daily page once around the cached DailyDaysInterval row.
		/// </summary>
		private PageView DailyPageView
		{
			get
			{
				if (m_dailyPageView == null)
				{
					m_dailyPageView = new PageView();
					m_dailyPageView.ID = SCHEDULERPatternType.DAILY.ToString();
					
					HtmlTable table = new HtmlTable();
					table.Border = GUITools.Instance.WebFoundationConstants.tableBorderWidth;
					
					table.Rows.Add(DailyDaysInterval);
					
					
					m_dailyPageView.Controls.Add(table);
				}
				return m_dailyPageView;
			}
		}

		private HtmlTableRow DailyDaysInterval
		{
			get
			{
				// Same three-cell layout as the hourly row, bound to daysInterval through
				// BIND_DAILY_INTERVAL.
				if (m_dailyDaysInterval == null)
				{
					m_dailyDaysInterval = new HtmlTableRow();
					HtmlTableCell tdEveryCell = new HtmlTableCell();
					
					K_Base_Text everCell = new K_Base_Text();
					everCell.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					everCell.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					everCell.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					everCell.Value = LanguageManager.TranslateString("Every", PresentationManager.CurrentCultureCode);
					everCell.Wrap = false;
					
					tdEveryCell.Controls.Add(everCell);
					
					m_dailyDaysInterval.Cells.Add(tdEveryCell);
					
					HtmlTableCell tdStartCell = new HtmlTableCell();
					
					// creates a specific numeric entry field
					RadNumericTextBox daysInterval = CreateIntegerControl(1, 365);
					daysInterval.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					daysInterval.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					daysInterval.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					daysInterval.ID = BIND_DAILY_INTERVAL;
					daysInterval.Text = Convert.ToString(SchedulerConfiguration.RecurrencePattern_.DailyRecurrencePattern_.daysInterval);
					
					tdStartCell.Controls.Add(daysInterval);
					m_dailyDaysInterval.Cells.Add(tdStartCell);
					
					// define the days
					HtmlTableCell tDayCell = new HtmlTableCell();
					
					K_Base_Text dayCell = new K_Base_Text();
					dayCell.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					dayCell.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					dayCell.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					dayCell.Wrap = false;
					dayCell.Value = LanguageManager.TranslateString("day(s)", SchedulerConfiguration.cultureCode);
					
					tDayCell.Controls.Add(dayCell);
					m_dailyDaysInterval.Cells.Add(tDayCell);
				}
				return m_dailyDaysInterval;
			}
		}

		private PageView WeeklyPageView
		{
			get
			{
				// Builds the weekly page once: a row with the interval input and captions, then a
				// row with one checkbox per weekday. Bind reads both through BIND_WEEKLY_INTERVAL
				// and BIND_WEEKLY_DAYS_OF_WEEK.
				if (m_weeklyPageView == null)
				{
					m_weeklyPageView = new PageView();
					m_weeklyPageView.ID = SCHEDULERPatternType.WEEKLY.ToString();
					
					HtmlTable table = new HtmlTable();
					table.Align = "center";
					table.Border = GUITools.Instance.WebFoundationConstants.tableBorderWidth;
					
					HtmlTableRow row = new HtmlTableRow();
					row.VAlign = "top";
					
					HtmlTableCell cellRecurEveryText = new HtmlTableCell();
					
					K_Base_Text recurText = new K_Base_Text();
					recurText.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					recurText.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					recurText.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					cellRecurEveryText.Controls.Add(recurText);
					
					recurText.Value = LanguageManager.TranslateString("Recur every", PresentationManager.CurrentCultureCode);
					
					row.Cells.Add(cellRecurEveryText);
					
					HtmlTableCell cellRecurEveryInterval = new HtmlTableCell();
					
					// The weeks interval accepts 1 to 52 and starts from the stored weeksInterval.
					RadNumericTextBox recurInterval = CreateIntegerControl(1, 52);
					recurInterval.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					recurInterval.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					recurInterval.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					recurInterval.ID = BIND_WEEKLY_INTERVAL;
					recurInterval.Text = Convert.ToString(SchedulerConfiguration.RecurrencePattern_.WeeklyRecurrencePattern_.weeksInterval);
					
					cellRecurEveryInterval.Controls.Add(recurInterval);
					
					row.Cells.Add(cellRecurEveryInterval);
					
					HtmlTableCell cellRecurEveryTextOn = new HtmlTableCell();
					
					K_Base_Text recurOn = new K_Base_Text();	
					recurOn.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					recurOn.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					recurOn.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					cellRecurEveryTextOn.Controls.Add(recurOn);
					
					recurOn.Value = LanguageManager.TranslateString("week(s) on", PresentationManager.CurrentCultureCode);
					
					row.Cells.Add(cellRecurEveryTextOn);
					
					
					// The spacer cell holds only non-breaking spaces to widen the first row; it
					// has no ID and nothing reads it back.
					HtmlTableCell spacerCell = new HtmlTableCell();
					
					K_Base_Text spacer = new K_Base_Text();	
					spacer.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					spacer.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					spacer.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					spacerCell.Controls.Add(spacer);
					
					// dont see this text
					spacer.Value = "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;";
					
					row.Cells.Add(spacerCell);
					
					
	                HtmlTableRow row2 = new HtmlTableRow();
					row2.VAlign = "top";
					
					HtmlTableCell days = new HtmlTableCell();
					
					row2.Cells.Add(days);
					
					K_Base_CheckBoxGroupControl daysOfWeek = new K_Base_CheckBoxGroupControl();
					daysOfWeek.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					daysOfWeek.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					daysOfWeek.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					
					daysOfWeek.ID = BIND_WEEKLY_DAYS_OF_WEEK;
					daysOfWeek.RepeatDirection = RepeatDirection.Horizontal;
					daysOfWeek.RepeatLayout = RepeatLayout.Table;
					// With four columns in a horizontal layout, the seven checkboxes render as
					// Sunday to Wednesday on the first line and Thursday to Saturday on the
					// second.
					daysOfWeek.RepeatColumns = 4;

					// decode the multivalue string here and send it through..
					string selectedDaysOfWeek = SchedulerConfiguration.RecurrencePattern_.WeeklyRecurrencePattern_.selectedDaysOfWeek;
					// The stored days are a single delimited string. Each checkbox is pre-checked
					// when its KS_DAY_OF_WEEK name is among the decoded values.
					IList<string> selectedValues_ = DecodeMultiValueString(selectedDaysOfWeek);
					
					AddDaysOfWeekCheckbox(daysOfWeek, LanguageManager.TranslateString("Sunday", PresentationManager.CurrentCultureCode), KS_DAY_OF_WEEK.SUNDAY.ToString(), selectedValues_);
					AddDaysOfWeekCheckbox(daysOfWeek, LanguageManager.TranslateString("Monday", PresentationManager.CurrentCultureCode), KS_DAY_OF_WEEK.MONDAY.ToString(), selectedValues_);
					AddDaysOfWeekCheckbox(daysOfWeek, LanguageManager.TranslateString("Tuesday", PresentationManager.CurrentCultureCode), KS_DAY_OF_WEEK.TUESDAY.ToString(), selectedValues_);
					AddDaysOfWeekCheckbox(daysOfWeek, LanguageManager.TranslateString("Wednesday", PresentationManager.CurrentCultureCode), KS_DAY_OF_WEEK.WEDNESDAY.ToString(), selectedValues_);
					AddDaysOfWeekCheckbox(daysOfWeek, LanguageManager.TranslateString("Thursday", PresentationManager.CurrentCultureCode), KS_DAY_OF_WEEK.THURSDAY.ToString(), selectedValues_);
					AddDaysOfWeekCheckbox(daysOfWeek, LanguageManager.TranslateString("Friday", PresentationManager.CurrentCultureCode), KS_DAY_OF_WEEK.FRIDAY.ToString(), selectedValues_);
					AddDaysOfWeekCheckbox(daysOfWeek, LanguageManager.TranslateString("Saturday", PresentationManager.CurrentCultureCode), KS_DAY_OF_WEEK.SATURDAY.ToString(),selectedValues_);
					
					// The checkbox cell spans four columns so the day grid runs under all four
					// cells of the first row.
					days.ColSpan=4;
					days.Controls.Add(daysOfWeek);
					
					table.Rows.Add(row);
					table.Rows.Add(row2);
					m_weeklyPageView.Controls.Add(table);
				}
				return m_weeklyPageView;
			}
		}

        /// <summary>
        /// Splits a stored multi-value string on the configured delimiter. Null or empty input
        /// yields an empty list. StringSplitOptions.None keeps empty pieces, so two adjacent
        /// delimiters produce an empty entry.
        /// </summary>
        public IList<string> DecodeMultiValueString(string _multivalueString)
		{
			List<string> _decodedString = new List<string>();
			if (!String.IsNullOrEmpty(_multivalueString))
			{
				_decodedString = new List<string>(_multivalueString.Split(new string[] {GUITools.Instance.WebFoundationConstants.controlMultiValueDelimiter}, StringSplitOptions.None));
			}
			return _decodedString;
		}

		/// <summary>
		/// Joins values with the configured delimiter. A delimiter is inserted only once the text
		/// built so far is non-empty, so leading empty values vanish. Example: ["", "FRIDAY"]
		/// becomes "FRIDAY", and ["MONDAY", "FRIDAY"] becomes MONDAY, the delimiter, then FRIDAY.
		/// </summary>
		public string EncodeMultiValueString(IList<string> _multivalueString)
		{
			string returnValue = "";
			foreach(string v_ in _multivalueString)
			{
				if (returnValue.Length > 0)
				{
					returnValue += GUITools.Instance.WebFoundationConstants.controlMultiValueDelimiter;
				}
				returnValue += v_;
			}
			return returnValue;
		}

		/// <summary>
		/// Same joining rule as the IList overload, for a StringCollection.
		/// </summary>
		public string EncodeMultiValueString(StringCollection _multivalueString)
		{
			string returnValue = "";
			foreach(string v_ in _multivalueString)
			{
				if (returnValue.Length > 0)
				{
					returnValue += GUITools.Instance.WebFoundationConstants.controlMultiValueDelimiter;
				}
				returnValue += v_;
			}
			return returnValue;
		}

		/// <summary>
		/// Adds one weekday checkbox valued by its enum name and checks it when that name is in the
		/// decoded list. A null list leaves every box unchecked.
		/// </summary>
		private void AddDaysOfWeekCheckbox(K_Base_CheckBoxGroupControl _cbg, string _name, string _value, IList<string> _selectedValues)
		{
			ListItem item = new ListItem(_name, _value);
			if (_selectedValues != null && _selectedValues.Contains(_value))
			{
				item.Selected = true;
			}
			_cbg.Items.Add(item);
		}

        private PageView MonthlyPageView
		{
			get
			{
				// Builds the monthly page once. The left cell is left empty and the right cell
				// holds a nested table with the "Every n month(s)" row.
				if (m_monthlyPageView == null)
				{
					m_monthlyPageView = new PageView();
					m_monthlyPageView.ID = SCHEDULERPatternType.MONTHLY.ToString();
					
					HtmlTable table = new HtmlTable();
					table.Border = GUITools.Instance.WebFoundationConstants.tableBorderWidth;
					
	                HtmlTableRow row = new HtmlTableRow();

					// day of month cell
					HtmlTableCell cellLeft = new HtmlTableCell();
					HtmlTableCell cellRight = new HtmlTableCell();
					
					table.Rows.Add(row);
					row.Cells.Add(cellLeft);
					row.Cells.Add(cellRight);
					
					HtmlTable doms = new HtmlTable();
					doms.Border = GUITools.Instance.WebFoundationConstants.tableBorderWidth;
					
					HtmlTableRow doms1 = new HtmlTableRow();
					
					HtmlTableRow doms2 = new HtmlTableRow();	
					
					// MthlyDayOfMonthInterval builds a new row on each read, so it is read only
					// here, inside the cached page builder. A second read would add another input
					// with the same ID.
					doms.Rows.Add(MthlyDayOfMonthInterval);
					
					cellRight.Controls.Add(doms);
					
					m_monthlyPageView.Controls.Add(table);
				}
				return m_monthlyPageView;
			}
		}

		/// <summary>
		/// Not cached. Each access creates a caption, a numeric input bound to monthsInterval under
		/// BIND_MONTHLY_INTERVAL, and a unit caption.
		/// </summary>
		private HtmlTableRow MthlyDayOfMonthInterval
		{
			get
			{
				HtmlTableRow row = new HtmlTableRow();
				
				// define every
				HtmlTableCell cellEvery = new HtmlTableCell();
				
				K_Base_Text everyText = new K_Base_Text();
				everyText.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
				everyText.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
				everyText.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
				
				everyText.Wrap = false;
				everyText.Value = LanguageManager.TranslateString("Every", PresentationManager.CurrentCultureCode);

				cellEvery.Controls.Add(everyText);
				
				row.Cells.Add(cellEvery);
				
				// define the number of months interval
				HtmlTableCell cell1 = new HtmlTableCell();
				
				// Monthly intervals range from 1 to 12; Bind stores the posted whole number as
				// monthsInterval.
				RadNumericTextBox monthInterval = CreateIntegerControl(1, 12);
				monthInterval.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
				monthInterval.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
				monthInterval.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
				monthInterval.ID = BIND_MONTHLY_INTERVAL;
				monthInterval.Text = SchedulerConfiguration.RecurrencePattern_.MonthlyRecurrencePattern_.monthsInterval.ToString();
				
				cell1.Controls.Add(monthInterval);
				
				row.Cells.Add(cell1);
				
				// define the months
				HtmlTableCell cell3 = new HtmlTableCell();
				cell3.ColSpan = 2;
				
				K_Base_Text month = new K_Base_Text();
				month.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
				month.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
				month.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
				
				month.Wrap = false;
				month.Value = LanguageManager.TranslateString("month(s)", PresentationManager.CurrentCultureCode);
				
				cell3.Controls.Add(month);
				
				row.Cells.Add(cell3);
				
				return row;
			}
		}
        
        /// <summary>
        /// Builds a new combo of occurrence choices (First, Second, Third, Fourth, Last) valued by
        /// KS_RECURRENCE_CYCLE names. The item whose name equals _selectedValue is preselected.
        /// </summary>
        private K_Base_ComboBoxControl GetMonthlyCycleCombobox(string _selectedValue)
		{
			K_Base_ComboBoxControl numType = new K_Base_ComboBoxControl();
			numType.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
			numType.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
			numType.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("First", PresentationManager.CurrentCultureCode), KS_RECURRENCE_CYCLE.FIRST.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("Second", PresentationManager.CurrentCultureCode), KS_RECURRENCE_CYCLE.SECOND.ToString(),_selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("Third", PresentationManager.CurrentCultureCode), KS_RECURRENCE_CYCLE.THIRD.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("Fourth", PresentationManager.CurrentCultureCode), KS_RECURRENCE_CYCLE.FOURTH.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("Last", PresentationManager.CurrentCultureCode), KS_RECURRENCE_CYCLE.LAST.ToString(), _selectedValue);
			return numType;
		}

        /// <summary>
        /// Adds one item and selects it when its value equals _selectedValue exactly, case
        /// included. With a null _selectedValue nothing is preselected.
        /// </summary>
        protected void AddSingleValueComboBox(K_Base_ComboBoxControl _cbg, string _name, string _value, string _selectedValue)
		{
			ListItem item = new ListItem(_name, _value);
			if (_selectedValue != null && _selectedValue.Equals(_value))
			{
				item.Selected = true;
			}
			_cbg.Items.Add(item);
		}
	
		/// <summary>
		/// Day choices start with the three grouped options Day, Weekday and Weekend day, then list
		/// the seven weekdays. All are valued by KS_DAY_OF_WEEK names, which Bind parses back.
		/// </summary>
		private K_Base_ComboBoxControl GetMonthlyDaysCombobox(string _selectedValue)
		{
			K_Base_ComboBoxControl numType = new K_Base_ComboBoxControl();
			numType.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
			numType.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
			numType.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
			numType.Width = Unit.Percentage(100);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("Day", PresentationManager.CurrentCultureCode), KS_DAY_OF_WEEK.DAY.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("Weekday", PresentationManager.CurrentCultureCode), KS_DAY_OF_WEEK.WEEKDAY.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("Weekend day", PresentationManager.CurrentCultureCode), KS_DAY_OF_WEEK.WEEKENDDAY.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("Sunday", PresentationManager.CurrentCultureCode), KS_DAY_OF_WEEK.SUNDAY.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("Monday", PresentationManager.CurrentCultureCode), KS_DAY_OF_WEEK.MONDAY.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("Tuesday", PresentationManager.CurrentCultureCode), KS_DAY_OF_WEEK.TUESDAY.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("Wednesday", PresentationManager.CurrentCultureCode), KS_DAY_OF_WEEK.WEDNESDAY.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("Thursday", PresentationManager.CurrentCultureCode), KS_DAY_OF_WEEK.THURSDAY.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("Friday", PresentationManager.CurrentCultureCode), KS_DAY_OF_WEEK.FRIDAY.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("Saturday", PresentationManager.CurrentCultureCode), KS_DAY_OF_WEEK.SATURDAY.ToString(),_selectedValue);
			return numType;
		}

		/// <summary>
		/// Each month item's value is the KS_MONTH_OF_YEAR member name exactly as declared. Bind
		/// parses those names back case-insensitively, so the displayed text and the stored value
		/// are independent.
		/// </summary>
		private K_Base_ComboBoxControl GetMonthOfYearCombobox(string _selectedValue)
		{
			K_Base_ComboBoxControl numType = new K_Base_ComboBoxControl();
			numType.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
			numType.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
			numType.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
			numType.Width = Unit.Percentage(100);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("January", PresentationManager.CurrentCultureCode), KS_MONTH_OF_YEAR.JANUARY.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("February", PresentationManager.CurrentCultureCode), KS_MONTH_OF_YEAR.FEBUARY.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("March", PresentationManager.CurrentCultureCode), KS_MONTH_OF_YEAR.MARCH.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("April", PresentationManager.CurrentCultureCode), KS_MONTH_OF_YEAR.APRIL.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("May", PresentationManager.CurrentCultureCode), KS_MONTH_OF_YEAR.MAY.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("June", PresentationManager.CurrentCultureCode), KS_MONTH_OF_YEAR.JUNE.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("July", PresentationManager.CurrentCultureCode), KS_MONTH_OF_YEAR.JULY.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("August", PresentationManager.CurrentCultureCode), KS_MONTH_OF_YEAR.AUGUST.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("September", PresentationManager.CurrentCultureCode), KS_MONTH_OF_YEAR.SEPTEMBER.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("October", PresentationManager.CurrentCultureCode), KS_MONTH_OF_YEAR.OCTOBER.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("November", PresentationManager.CurrentCultureCode), KS_MONTH_OF_YEAR.NOVEMBER.ToString(), _selectedValue);
			AddSingleValueComboBox(numType, LanguageManager.TranslateString("December", PresentationManager.CurrentCultureCode), KS_MONTH_OF_YEAR.DECEMBER.ToString(), _selectedValue);
			return numType;
		}

		/// <summary>
		/// Builds the yearly page once: a two-item radio list on the left and, on the right, a
		/// nested table with the specific-date row and the nth-weekday row.
		/// </summary>
		private PageView YearlyPageView
		{
			get
			{
				if (m_yearlyPageView == null)
				{
					m_yearlyPageView = new PageView();
					m_yearlyPageView.ID = SCHEDULERPatternType.YEARLY.ToString();
					
					K_Base_RadioButtonGroupControl numType = new K_Base_RadioButtonGroupControl();
					numType.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					numType.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					numType.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					
					numType.ID = BIND_YEARLY_RECUR_TYPE;
					// Both radio items have empty text. They are paired with the two rows on the
					// right only by order: SPECIFIEDDAY first, DAYS second.
					ListItem firstType = new ListItem();
					firstType.Text = "";
					firstType.Value = YearlyRecurrencePatternYearlyRecurrenceType.SPECIFIEDDAY.ToString();
					numType.Items.Add(firstType);
					// Preselection compares the stored yearlyRecurrenceType name with each item's
					// value, so at most one item matches.
					if (SchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.yearlyRecurrenceType.ToString().Equals(firstType.Value))
					{
						firstType.Selected = true;
					}
					ListItem secondType = new ListItem();
					secondType.Text = "";
					secondType.Value = YearlyRecurrencePatternYearlyRecurrenceType.DAYS.ToString();
					numType.Items.Add(secondType);
					if (SchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.yearlyRecurrenceType.ToString().Equals(secondType.Value))
					{
						secondType.Selected = true;
					}
					
					HtmlTable table = new HtmlTable();
					table.Border = GUITools.Instance.WebFoundationConstants.tableBorderWidth;
					
	                HtmlTableRow row = new HtmlTableRow();
					
					// day of month cell
					HtmlTableCell cellLeft = new HtmlTableCell();
					HtmlTableCell cellRight = new HtmlTableCell();
					
					table.Rows.Add(row);
					row.Cells.Add(cellLeft);
					row.Cells.Add(cellRight);
					
					HtmlTable doms = new HtmlTable();
					doms.Border = GUITools.Instance.WebFoundationConstants.tableBorderWidth;
					
					HtmlTableRow doms1 = new HtmlTableRow();
					
					HtmlTableRow doms2 = new HtmlTableRow();	
					
					// These row getters create new controls on each read, so each is read only
					// once, here. The order must match the radio items added above.
					doms.Rows.Add(YearlyDayOfMonthInterval);
					doms.Rows.Add(YearlySpecificDayInterval);
					
					cellLeft.Controls.Add(numType);
					
					cellRight.Controls.Add(doms);
					
					m_yearlyPageView.Controls.Add(table);
				}
				return m_yearlyPageView;
			}
		}

		/// <summary>
		/// Creates, on each read, the "Every &lt;month&gt; &lt;day&gt;" row. It uses the cached
		/// month combo, renamed to BIND_YEARLY_MONTHS, and a 1 to 31 day input.
		/// </summary>
		private HtmlTableRow YearlyDayOfMonthInterval
		{
			get
			{
				HtmlTableRow row = new HtmlTableRow();
				
				// define every
				HtmlTableCell cellEvery = new HtmlTableCell();
				cellEvery.Width = "25px";
				
				K_Base_Text everyText = new K_Base_Text();
				everyText.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
				everyText.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
				everyText.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
				everyText.Value = LanguageManager.TranslateString("Every", PresentationManager.CurrentCultureCode);
				
				cellEvery.Controls.Add(everyText);
				
				row.Cells.Add(cellEvery);
				
				// define the specific month cell
				HtmlTableCell cell1 = new HtmlTableCell();
				cell1.Width = "75px";
				
				K_Base_ComboBoxControl allMonths = YearlyMonthOfYear;
				// Setting the ID on the cached combo is what lets Bind find it; OnPreRender later
				// widens the same instance.
				allMonths.ID = BIND_YEARLY_MONTHS;
				cell1.Controls.Add(allMonths);
				
				row.Cells.Add(cell1);
				
				// define the specific day cell (1-31)
				HtmlTableCell cell3 = new HtmlTableCell();
				cell3.Width = "30px";
				RadNumericTextBox specificMonthDay = CreateIntegerControl(1, 31);
				specificMonthDay.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
				specificMonthDay.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
				specificMonthDay.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
				specificMonthDay.ID = BIND_YEARLY_DAY_OF_MONTH;
				// The day input is empty unless dayOfMonthSpecified is set. Bind mirrors this by
				// marking the day specified only when the posted text is non-empty.
				specificMonthDay.Text = SchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.dayOfMonthSpecified ? Convert.ToString(SchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.dayOfMonth):"";
				
				cell3.Controls.Add(specificMonthDay);
				row.Cells.Add(cell3);
				
				return row;
			}
		}
	
		/// <summary>
		/// Caches the month combo for the specific-date row, preselected from specificMonth.
		/// </summary>
		private K_Base_ComboBoxControl YearlyMonthOfYear
		{
			get
			{
				if (m_yearly_month_of_year == null)
				{
					m_yearly_month_of_year = GetMonthOfYearCombobox(SchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.specificMonth.ToString());
				}
				return m_yearly_month_of_year;
			}
		}
	
		/// <summary>
		/// Caches the occurrence combo for the nth-weekday row, preselected from specificOccurance.
		/// </summary>
		private K_Base_ComboBoxControl YearlyOccuranceType
		{
			get
			{
				if (m_yearly_occurance_type == null)
				{
					m_yearly_occurance_type = GetMonthlyCycleCombobox(SchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.specificOccurance.ToString());
				}
				return m_yearly_occurance_type;
			}
		}
	
		/// <summary>
		/// Caches the day combo for the nth-weekday row, preselected from specificDay.
		/// </summary>
		private K_Base_ComboBoxControl YearlyDayOfWeek
		{
			get
			{
				if (m_yearly_day_of_week == null)
				{
					m_yearly_day_of_week = GetMonthlyDaysCombobox(SchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.specificDay.ToString());
				}
				return m_yearly_day_of_week;
			}
		}
	
		/// <summary>
		/// Caches the month combo for the nth-weekday row. It is preselected from specificMonth,
		/// while Bind saves its posted value into recurringMonth.
		/// </summary>
		private K_Base_ComboBoxControl YearlyRecurMonth
		{
			get
			{
				if (m_yearly_recur_month == null)
				{
					m_yearly_recur_month = GetMonthOfYearCombobox(SchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.specificMonth.ToString());
				}
				return m_yearly_recur_month;
			}
		}
	
		/// <summary>
		/// Creates a 25px numeric box limited to [_minValue, _maxValue] that formats with en-US
		/// rules and no decimal places. Example: CreateIntegerControl(1, 12) allows 1 through 12
		/// only.
		/// </summary>
		private RadNumericTextBox CreateIntegerControl(double _minValue, double _maxValue)
		{
			RadNumericTextBox numberControl = new RadNumericTextBox();
			numberControl.Type = NumericType.Number;
			numberControl.Width = Unit.Pixel(25);
			numberControl.MaxValue = _maxValue;
			numberControl.MinValue = _minValue;
			// CreateSpecificCulture returns a new, writable culture for each box, so setting
			// NumberDecimalDigits to 0 changes only this control's formatting.
			numberControl.Culture = CultureInfo.CreateSpecificCulture("en-US");
			numberControl.Culture.NumberFormat.NumberDecimalDigits = 0;
			return numberControl;
		}

		/// <summary>
		/// Creates, on each read, the "The &lt;occurrence&gt; &lt;day&gt; of &lt;month&gt;" row
		/// from three cached combos, assigning the BIND_ ids that Bind reads.
		/// </summary>
		private HtmlTableRow YearlySpecificDayInterval
		{
			get
			{
				HtmlTableRow row = new HtmlTableRow();
				
				// define the "the"
				HtmlTableCell cellThe = new HtmlTableCell();
				cellThe.Width = "15px";
				
				K_Base_Text everyText = new K_Base_Text();
				everyText.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
				everyText.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
				everyText.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
				everyText.Value = LanguageManager.TranslateString("The", PresentationManager.CurrentCultureCode);
				
				cellThe.Controls.Add(everyText);
				
				row.Cells.Add(cellThe);
				
				// define the occurance type (first/second/third/fourth/last)
				HtmlTableCell cellOccurance= new HtmlTableCell();
				cellOccurance.Width = "75px";
				
				K_Base_ComboBoxControl specificOccurance = YearlyOccuranceType;
				specificOccurance.ID = BIND_YEARLY_OCCURANCE_TYPE;
				cellOccurance.Controls.Add(specificOccurance);
				
				row.Cells.Add(cellOccurance);
				
				// define the weekday of week
				HtmlTableCell cellWeek = new HtmlTableCell();
				cellWeek.Width = "80px";
				
				K_Base_ComboBoxControl weekDay = YearlyDayOfWeek;
				weekDay.ID = BIND_YEARLY_DAY_OF_WEEK;
				// This fixed width is replaced by 100% in OnPreRender, which runs after the
				// control is built.
				weekDay.Width = Unit.Pixel(150);
				cellWeek.Controls.Add(weekDay);
				
				row.Cells.Add(cellWeek);
				
				// define the of
				HtmlTableCell cellOf = new HtmlTableCell();
				cellOf.Width = "10px";
				
				K_Base_Text ofText = new K_Base_Text();
				ofText.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
				ofText.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
				ofText.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
				ofText.Value = "of";
				
				cellOf.Controls.Add(ofText);
				
				row.Cells.Add(cellOf);
				
				// define the month cell
				HtmlTableCell cellMonths = new HtmlTableCell();
				cellMonths.Width = "80px";
				
				K_Base_ComboBoxControl recurringMonths = YearlyRecurMonth;
				recurringMonths.ID = BIND_YEARLY_RECURRING_MONTHS;
				cellMonths.Controls.Add(recurringMonths);
				
				row.Cells.Add(cellMonths);
				
				return row;
			}
		}
		// ======================================================================
		#endregion
		
        #region Recurrence Range
        // ======================================================================
		// Recurrence Range
		private RadMultiPage RecurrenceMultipage
		{
			// Builds the range section once as two pages: the enabled copy, which carries the
			// BIND_ ids, and a disabled copy. Its ID "RecurrenceMultipage" is part of the client
			// script in AddRecurrencePatternType.
			get
			{
				if (m_recurrenceMultipage == null)
				{
					m_recurrenceMultipage = new RadMultiPage();
					m_recurrenceMultipage.ID = "RecurrenceMultipage";
					
					PageView pgEnabledRecurrence = new PageView();
					// The enabled page is selected on the server whatever the current pattern is.
					// Only the client-side click script switches to the disabled page.
					pgEnabledRecurrence.Selected = true;
					pgEnabledRecurrence.ID = "EnabledRecurrencePage";
					pgEnabledRecurrence.Controls.Add(RecurrenceRange);
					
					PageView pgDisabledRecurrence = new PageView();
					pgDisabledRecurrence.ID = "DisabledRecurrencePage";
					pgDisabledRecurrence.Controls.Add(DisabledRecurrenceRange);
				
					// The page view IDs "EnabledRecurrencePage" and "DisabledRecurrencePage" must
					// match the strings used in the onclick script.
					m_recurrenceMultipage.PageViews.Add(pgEnabledRecurrence);
					m_recurrenceMultipage.PageViews.Add(pgDisabledRecurrence);
					
					m_recurrenceMultipage.SelectedIndex = 0;
				}
				return m_recurrenceMultipage;
			}
		}
		
		/// <summary>
		/// One row: the end-type radio list on the left and, on the right, the three option rows
		/// that the radio items sit beside.
		/// </summary>
		private HtmlTable RecurrenceRange
		{
			get
			{
				if (m_recurrenceRange == null)
				{
					m_recurrenceRange = new HtmlTable();
					m_recurrenceRange.Border = GUITools.Instance.WebFoundationConstants.tableBorderWidth;
					
					HtmlTableRow rowMain = new HtmlTableRow();
					
					HtmlTableCell cell1 = new HtmlTableCell();
					cell1.Controls.Add(RecurrenceRangeEndType);
					rowMain.Cells.Add(cell1);
					
					HtmlTableCell cell2 = new HtmlTableCell();
					cell2.Controls.Add(RecurrenceRangeEndInterval);
					
					rowMain.Cells.Add(cell2);
					
					m_recurrenceRange.Rows.Add(rowMain);
				}
				return m_recurrenceRange;
			}
		}
		
		/// <summary>
		/// Three empty-text radio items valued by RecurrenceRangeEndDateType names. By order they
		/// sit next to the "No end date", "End After n occurrences" and "End By" rows of
		/// RecurrenceRangeEndInterval.
		/// </summary>
		private Control RecurrenceRangeEndType
		{
			get
			{
				if (m_recurrenceRangeEndType == null)
				{
					K_Base_RadioButtonGroupControl numType = new K_Base_RadioButtonGroupControl();
					numType.ID = BIND_RECUR_RANGE_END_DATE_TYPE;
					
					ListItem firstType = new ListItem();
					firstType.Text = "";
					firstType.Value = RecurrenceRangeEndDateType.NONE.ToString();
					
					numType.Items.Add(firstType);
					numType.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					numType.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					numType.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					
					// Each item is selected when the stored endDateType name equals its value;
					// Bind parses the posted value back with Enum.Parse.
					if (SchedulerConfiguration.RecurrenceRange_.endDateType.ToString().Equals(firstType.Value))
					{
						firstType.Selected = true;
					}
					ListItem secondType = new ListItem();
					secondType.Text = "";
					secondType.Value = RecurrenceRangeEndDateType.AFTER_OCCURANCE.ToString();
					numType.Items.Add(secondType);
					if (SchedulerConfiguration.RecurrenceRange_.endDateType.ToString().Equals(secondType.Value))
					{
						secondType.Selected = true;
					}
					ListItem thirdType = new ListItem();
					thirdType.Text = "";
					thirdType.Value = RecurrenceRangeEndDateType.BY_DATE.ToString();
					numType.Items.Add(thirdType);
					if (SchedulerConfiguration.RecurrenceRange_.endDateType.ToString().Equals(thirdType.Value))
					{
						thirdType.Selected = true;
					}
					
					m_recurrenceRangeEndType = numType;
				}
				return m_recurrenceRangeEndType;
			}
		}
		
		/// <summary>
		/// The same three choices, built without an ID and with Enabled false, so they show the
		/// stored end type but are not read back.
		/// </summary>
		private Control DisabledRecurrenceRangeEndType
		{
			get
			{
				if (m_disabledRecurrenceRangeEndType == null)
				{
					K_Base_RadioButtonGroupControl numType = new K_Base_RadioButtonGroupControl();
					numType.Enabled = false;
					
					ListItem firstType = new ListItem();
					firstType.Text = "";
					firstType.Value = RecurrenceRangeEndDateType.NONE.ToString();
					
					numType.Items.Add(firstType);
					
					if (SchedulerConfiguration.RecurrenceRange_.endDateType.ToString().Equals(firstType.Value))
					{
						firstType.Selected = true;
					}
					ListItem secondType = new ListItem();
					secondType.Text = "";
					secondType.Value = RecurrenceRangeEndDateType.AFTER_OCCURANCE.ToString();
					numType.Items.Add(secondType);
					if (SchedulerConfiguration.RecurrenceRange_.endDateType.ToString().Equals(secondType.Value))
					{
						secondType.Selected = true;
					}
					ListItem thirdType = new ListItem();
					thirdType.Text = "";
					thirdType.Value = RecurrenceRangeEndDateType.BY_DATE.ToString();
					numType.Items.Add(thirdType);
					if (SchedulerConfiguration.RecurrenceRange_.endDateType.ToString().Equals(thirdType.Value))
					{
						thirdType.Selected = true;
					}
					numType.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					numType.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					numType.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					
					m_disabledRecurrenceRangeEndType = numType;
				}
				return m_disabledRecurrenceRangeEndType;
			}
		}
		
		/// <summary>
		/// Builds, once, a three-row table matching the three end-type radio items. The occurrence
		/// count and end date inputs get the BIND_ ids that Bind reads.
		/// </summary>
		private Control RecurrenceRangeEndInterval
		{
			get
			{
				if (m_recurrenceRangeEndInterval == null)
				{
					HtmlTable table = new HtmlTable();
					table.Border = GUITools.Instance.WebFoundationConstants.tableBorderWidth;
					
					HtmlTableRow row1 = new HtmlTableRow();
					
					HtmlTableRow row2 = new HtmlTableRow();
					
					HtmlTableRow row3 = new HtmlTableRow();
					
					table.Rows.Add(row1);
					
					table.Rows.Add(row2);
					
					table.Rows.Add(row3);
					
					HtmlTableCell cell1 = new HtmlTableCell();
					cell1.ColSpan = 3;
					
					K_Base_Text rngNone = new K_Base_Text();
					rngNone.Value = LanguageManager.TranslateString("No end date", PresentationManager.CurrentCultureCode);
					rngNone.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					rngNone.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					rngNone.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					
					cell1.Controls.Add(rngNone);
					
					row1.Cells.Add(cell1);
					
					HtmlTableCell cell2 = new HtmlTableCell();
					
					K_Base_Text rngAfterX = new K_Base_Text();
					rngAfterX.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					rngAfterX.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					rngAfterX.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					
					rngAfterX.Value = LanguageManager.TranslateString("End After", PresentationManager.CurrentCultureCode);
					
					cell2.Controls.Add(rngAfterX);
					
					row2.Cells.Add(cell2);
					
					HtmlTableCell cell3= new HtmlTableCell();
					// creates a specific numeric entry field
					RadNumericTextBox numOfEvents = CreateIntegerControl(1, 1000);
					numOfEvents.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					numOfEvents.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					numOfEvents.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					numOfEvents.ID = BIND_RECUR_RANGE_NUMBER_OF_OCCURENCES;
					numOfEvents.Text = Convert.ToString(SchedulerConfiguration.RecurrenceRange_.numberOfOccurences);
	
					cell3.Controls.Add(numOfEvents);
					
					row2.Cells.Add(cell3);
					
					HtmlTableCell cell4= new HtmlTableCell();
					
					K_Base_Text rngOcc = new K_Base_Text();
					rngOcc.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					rngOcc.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					rngOcc.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					
					rngOcc.Value = LanguageManager.TranslateString("occurrences", PresentationManager.CurrentCultureCode);
					
					cell4.Controls.Add(rngOcc);
					
					row2.Cells.Add(cell4);
					
					HtmlTableCell cell5 = new HtmlTableCell();
					cell5.ColSpan=3;
					
					// The DATETIME model's id becomes the created control's ID. Bind casts what it
					// finds under BIND_RECUR_RANGE_END_DATE to K_DATETIME.
					DATETIME _endByXDate = new DATETIME();
					_endByXDate.id = BIND_RECUR_RANGE_END_DATE;
					_endByXDate.Value = SchedulerConfiguration.RecurrenceRange_.endDateTime;
					_endByXDate.isEditable = this.SchedulerConfiguration.isEditable;
					_endByXDate.isEditableSpecified = this.SchedulerConfiguration.isEditableSpecified;
					_endByXDate.cultureCode = SchedulerConfiguration.cultureCode;
					_endByXDate.caption = LanguageManager.TranslateString("End By", PresentationManager.CurrentCultureCode);
					_endByXDate.labelWidth = 70;
					_endByXDate.captionPosition = KS_CAPTION_POSITION.LEFT;
					_endByXDate.captionPositionSpecified = true;

					// The factory result is added directly, without LabelCell/ValueCell splitting,
					// so its caption sits to its left at the 70 width set above.
					cell5.Controls.Add(ControlFactory.Instance.CreateControl(KS_CONTROL_TYPES.DATETIME.ToString(), _endByXDate, VerboseUpdates, PresentationManager, LanguageManager));

					row3.Cells.Add(cell5);
					
					m_recurrenceRangeEndInterval= table;
				}
				return m_recurrenceRangeEndInterval;
			}
		}

		/// <summary>
		/// The same layout for the disabled page. The inputs are disabled and have no BIND_ ids, so
		/// they show stored values without being read.
		/// </summary>
		private Control DisabledRecurrenceRangeEndInterval
		{
			get
			{
				if (m_disabledRecurrenceRangeEndInterval == null)
				{
					
					HtmlTable table = new HtmlTable();
					table.Border = GUITools.Instance.WebFoundationConstants.tableBorderWidth;
					
					HtmlTableRow row1 = new HtmlTableRow();
					
					HtmlTableRow row2 = new HtmlTableRow();
					
					HtmlTableRow row3 = new HtmlTableRow();
					
					table.Rows.Add(row1);
					
					table.Rows.Add(row2);
					
					table.Rows.Add(row3);
					
					HtmlTableCell cell1 = new HtmlTableCell();
					cell1.ColSpan = 3;
					
					K_Base_Text rngNone = new K_Base_Text();
					rngNone.Value = LanguageManager.TranslateString("No end date", PresentationManager.CurrentCultureCode);
					rngNone.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					rngNone.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					rngNone.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					rngNone.Wrap = false;
					
					cell1.Controls.Add(rngNone);
					
					row1.Cells.Add(cell1);
					
					HtmlTableCell cell2 = new HtmlTableCell();
					
					K_Base_Text rngAfterX = new K_Base_Text();
					rngAfterX.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					rngAfterX.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					rngAfterX.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					rngAfterX.Wrap = false;
					
					rngAfterX.Value = LanguageManager.TranslateString("End After", PresentationManager.CurrentCultureCode);
					
					cell2.Controls.Add(rngAfterX);
					
					row2.Cells.Add(cell2);
					
					HtmlTableCell cell3= new HtmlTableCell();
					cell3.Width = "25px";
					// creates a specific numeric entry field
					RadNumericTextBox numOfEvents = CreateIntegerControl(1, 1000);
					numOfEvents.Enabled = false;
					numOfEvents.Width = Unit.Pixel(25);
					numOfEvents.Text = Convert.ToString(SchedulerConfiguration.RecurrenceRange_.numberOfOccurences);
					
					cell3.Controls.Add(numOfEvents);
					
					row2.Cells.Add(cell3);
					
					HtmlTableCell cell4= new HtmlTableCell();
					
					K_Base_Text rngOcc = new K_Base_Text();
					rngOcc.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					rngOcc.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					rngOcc.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					rngOcc.Wrap = false;
					
					rngOcc.Value = LanguageManager.TranslateString("occurrences", PresentationManager.CurrentCultureCode);
					
					cell4.Controls.Add(rngOcc);
					
					row2.Cells.Add(cell4);
					
					HtmlTableCell cell5 = new HtmlTableCell();
					cell5.ColSpan=3;

					DATETIME _endByXDate = new DATETIME();
					// Unlike the enabled copy, this end-date field is marked disabled through
					// isDisabled and isDisabledSpecified.
					_endByXDate.isDisabled = true;
					_endByXDate.isDisabledSpecified = true;
					_endByXDate.Value = SchedulerConfiguration.RecurrenceRange_.endDateTime;
					_endByXDate.isEditable = this.SchedulerConfiguration.isEditable;
					_endByXDate.isEditableSpecified = this.SchedulerConfiguration.isEditableSpecified;
					_endByXDate.cultureCode = SchedulerConfiguration.cultureCode;
					_endByXDate.caption = LanguageManager.TranslateString("End By", PresentationManager.CurrentCultureCode);
					_endByXDate.labelWidth = 70;
					_endByXDate.captionPosition = KS_CAPTION_POSITION.LEFT;
					_endByXDate.captionPositionSpecified = true;

					cell5.Controls.Add(ControlFactory.Instance.CreateControl(KS_CONTROL_TYPES.DATETIME.ToString(), _endByXDate, VerboseUpdates, PresentationManager, LanguageManager));
									
					row3.Cells.Add(cell5);
					
					m_disabledRecurrenceRangeEndInterval = table;
				}
				return m_disabledRecurrenceRangeEndInterval;
			}
		}
		/// <summary>
		/// Builds, once, the disabled range table from the disabled end type and interval, in the
		/// same two-cell layout as RecurrenceRange.
		/// </summary>
		private HtmlTable DisabledRecurrenceRange
		{
			get
			{
				if (m_disabledRecurrenceRange == null)
				{
					m_disabledRecurrenceRange = new HtmlTable();
					m_disabledRecurrenceRange.Border = GUITools.Instance.WebFoundationConstants.tableBorderWidth;
					
					HtmlTableRow rowMain = new HtmlTableRow();
					
					HtmlTableCell cell1 = new HtmlTableCell();
					cell1.Controls.Add(DisabledRecurrenceRangeEndType);
					rowMain.Cells.Add(cell1);
					
					HtmlTableCell cell2 = new HtmlTableCell();
					cell2.Controls.Add(DisabledRecurrenceRangeEndInterval);
						
					rowMain.Cells.Add(cell2);
					
					m_disabledRecurrenceRange.Rows.Add(rowMain);
				}
				return m_disabledRecurrenceRange;
			}
		}
		// ======================================================================
		#endregion
	
		#region Timezone
		// ======================================================================
		// Timezone
		private HtmlTableRow TimezoneRow
		{
			// Builds, once, a single spanning cell holding the timezone radio list.
			get
			{
				if (m_timezoneRow == null)
				{
					m_timezoneRow = new HtmlTableRow();
					
					m_timezoneRow.VAlign = "top";
					
					// define the label row
					HtmlTableCell settingsCell = new HtmlTableCell();
					settingsCell.ColSpan = 2;
					
					settingsCell.Controls.Add(TimeZoneRadioButtons);
					
					m_timezoneRow.Cells.Add(settingsCell);
					
				}
				return m_timezoneRow;
			}
		}
		
		
		
		/// <summary>
		/// Builds the timezone radio list once, three items per line, with values taken from
		/// TIME_ZONE_.LIST_. Bind stores the posted value back into TIME_ZONE_.Value.
		/// </summary>
		protected K_Base_RadioButtonGroupControl TimeZoneRadioButtons
		{
			get
			{
				if (m_timezoneRadioButton == null)
				{
					m_timezoneRadioButton = new K_Base_RadioButtonGroupControl();
					m_timezoneRadioButton.ID = BIND_TIMEZONE;
					m_timezoneRadioButton.RepeatDirection = RepeatDirection.Horizontal;
					m_timezoneRadioButton.RepeatColumns = 3;
					
					m_timezoneRadioButton.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					m_timezoneRadioButton.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					m_timezoneRadioButton.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					
					// When the model has no timezone list, or an empty one, the default items are
					// added to the model itself. They are therefore also serialized by
					// GetCurrentSettings.
					if (SchedulerConfiguration.TIME_ZONE_ == null || SchedulerConfiguration.TIME_ZONE_.LIST_ == null || SchedulerConfiguration.TIME_ZONE_.LIST_.Item_ == null || SchedulerConfiguration.TIME_ZONE_.LIST_.Item_.Count == 0)
					{
						PopulateSchedulerTimezone();
					}
					
					for(int i=0; i<SchedulerConfiguration.TIME_ZONE_.LIST_.Item_.Count; i++)
					{
						m_timezoneRadioButton.Items.Add(new ListItem(SchedulerConfiguration.TIME_ZONE_.LIST_.Item_[i].Name, SchedulerConfiguration.TIME_ZONE_.LIST_.Item_[i].Value));
						// The stored TIME_ZONE_.Value picks the item by exact string match. If
						// values repeat, the last match wins because the loop keeps going.
						if (SchedulerConfiguration.TIME_ZONE_.LIST_.Item_[i].Value == SchedulerConfiguration.TIME_ZONE_.Value)
						{
							m_timezoneRadioButton.SelectedIndex = i;
						}
					}
					// If nothing matched, the first item is selected, so a value is always posted
					// when the list is non-empty.
					if (m_timezoneRadioButton.SelectedIndex == -1 && SchedulerConfiguration.TIME_ZONE_.LIST_.Item_.Count > 0)
					{
						m_timezoneRadioButton.SelectedIndex = 0;
					}
				}
				return m_timezoneRadioButton;
			}
		}
	
		/// <summary>
		/// Fills the model's timezone list with defaults, creating any missing containers first. It
		/// is virtual, so a subclass can supply a different list. The value strings are fixed and
		/// are stored as they are when chosen.
		/// </summary>
		protected virtual void PopulateSchedulerTimezone()
		{
			if (SchedulerConfiguration.TIME_ZONE_ == null)
			{
				SchedulerConfiguration.TIME_ZONE_ = new TIME_ZONE_();
			}
			if (SchedulerConfiguration.TIME_ZONE_.LIST_ == null)
			{
				SchedulerConfiguration.TIME_ZONE_.LIST_ = new LIST();
			}
			if (SchedulerConfiguration.TIME_ZONE_.LIST_.Item_ == null)
			{
				SchedulerConfiguration.TIME_ZONE_.LIST_.Item_ = new ItemCollection();
			}
			// With useAgentTimezones, three items are added (Admin, MSP, Agent). Otherwise five
			// are added (Data Center, MSP, User, Session, Agent). The MSP and Agent items use the
			// same value strings in both branches.
			if (SchedulerConfiguration.TIME_ZONE_.useAgentTimezones)
			{
				Item adminTimezone = new Item();
				adminTimezone.Name = LanguageManager.TranslateString("Admin", PresentationManager.CurrentCultureCode);
				adminTimezone.Value = "6";
				SchedulerConfiguration.TIME_ZONE_.LIST_.Item_.Add(adminTimezone);
				
				Item mspTimezone = new Item();
				mspTimezone.Name = LanguageManager.TranslateString("MSP", PresentationManager.CurrentCultureCode);
				mspTimezone.Value = "2";
				SchedulerConfiguration.TIME_ZONE_.LIST_.Item_.Add(mspTimezone);
				
				Item agentTimezone = new Item();
				agentTimezone.Name = LanguageManager.TranslateString("Agent", PresentationManager.CurrentCultureCode);
				agentTimezone.Value = "5";
				SchedulerConfiguration.TIME_ZONE_.LIST_.Item_.Add(agentTimezone);
				
			}
			else
			{
				Item dataCenterTimezone = new Item();
				dataCenterTimezone.Name = LanguageManager.TranslateString("Data Center", PresentationManager.CurrentCultureCode);
				dataCenterTimezone.Value = "1";
				SchedulerConfiguration.TIME_ZONE_.LIST_.Item_.Add(dataCenterTimezone);
				
				Item csTimezone = new Item();
				csTimezone.Name = LanguageManager.TranslateString("MSP", PresentationManager.CurrentCultureCode);
				csTimezone.Value = "2";
				SchedulerConfiguration.TIME_ZONE_.LIST_.Item_.Add(csTimezone);
				
				Item userTimezone = new Item();
				userTimezone.Name = LanguageManager.TranslateString("User", PresentationManager.CurrentCultureCode);
				userTimezone.Value = "3";
				SchedulerConfiguration.TIME_ZONE_.LIST_.Item_.Add(userTimezone);
				
				Item unsTimezone = new Item();
				unsTimezone.Name = LanguageManager.TranslateString("Session", PresentationManager.CurrentCultureCode);
				unsTimezone.Value = "4";
				SchedulerConfiguration.TIME_ZONE_.LIST_.Item_.Add(unsTimezone);
				
				Item agentTimezone = new Item();
				agentTimezone.Name = LanguageManager.TranslateString("Agent", PresentationManager.CurrentCultureCode);
				agentTimezone.Value = "5";
				SchedulerConfiguration.TIME_ZONE_.LIST_.Item_.Add(agentTimezone);
			}
		}
		// ======================================================================
		#endregion
		
		#region Exclusion Configuration
		// ======================================================================
		// Exclusion Configuration 
		private HtmlTableRow ExclusionConfigurationRow
		{
			// Builds, once, a single spanning cell holding the execution options table.
			get
			{
				if (m_exclusionConfigurationRow == null)
				{
					m_exclusionConfigurationRow = new HtmlTableRow();
					
					m_exclusionConfigurationRow.VAlign = "top";
					
					// define the label row
					HtmlTableCell settingsCell = new HtmlTableCell();
					settingsCell.ColSpan = 2;
					
					settingsCell.Controls.Add(ExclusionConfiguration);
					
					m_exclusionConfigurationRow.Cells.Add(settingsCell);
					
				}
				return m_exclusionConfigurationRow;
			}
		}
		
		private HtmlTable m_exclusionConfiguration = null;
		/// <summary>
		/// Builds, once, the execution options as a grid of checkbox rows with captions spanning
		/// three columns. includeEvenStagger decides whether the distribute caption and
		/// distribution radio list appear and where the stagger table is placed. exclusionRange
		/// decides whether the excluded time window rows appear.
		/// </summary>
		private HtmlTable ExclusionConfiguration
		{
			get
			{
				if (m_exclusionConfiguration == null)
				{
					m_exclusionConfiguration = new HtmlTable();
					m_exclusionConfiguration.Border = GUITools.Instance.WebFoundationConstants.tableBorderWidth;
					m_exclusionConfiguration.CellSpacing=0;
					m_exclusionConfiguration.CellPadding=0;
					
					// ======================================================
					// skip if offline
					HtmlTableRow rowSkipIfOffline = new HtmlTableRow();
					
					HtmlTableCell cellSkipIfOfflineCheckbox = new HtmlTableCell();
					
					K_Base_CheckBoxControl skipIfOfflineCheckbox = new K_Base_CheckBoxControl();
					skipIfOfflineCheckbox.ID = BIND_EXCLUSION_SKIP_OFFLINE;
					// Each checkbox starts from the model flag of the same meaning; Bind reads it
					// back through its BIND_ id.
					skipIfOfflineCheckbox.Checked = SchedulerConfiguration.ExclusionConfiguration_.skipIfOffline;
					
					cellSkipIfOfflineCheckbox.Controls.Add(skipIfOfflineCheckbox);
					
					rowSkipIfOffline.Cells.Add(cellSkipIfOfflineCheckbox);
					
					HtmlTableCell cellSkipIfOfflineLabel = new HtmlTableCell();
					cellSkipIfOfflineLabel.ColSpan = 3;
					
					Label skipIfOfflineLabel = new Label();
					skipIfOfflineLabel.Text=LanguageManager.TranslateString("Skip if offline", PresentationManager.CurrentCultureCode);
					skipIfOfflineLabel.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					skipIfOfflineLabel.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					skipIfOfflineLabel.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					
					cellSkipIfOfflineLabel.Controls.Add(skipIfOfflineLabel);
					
					rowSkipIfOffline.Cells.Add(cellSkipIfOfflineLabel);
					
					m_exclusionConfiguration.Rows.Add(rowSkipIfOffline);
					// ======================================================
					
					// ======================================================
					// power up if offline
					HtmlTableRow rowPowerUpIfOffline = new HtmlTableRow();
					
					HtmlTableCell cellPowerUpIfOfflineCheckbox = new HtmlTableCell();
					
					K_Base_CheckBoxControl powerUpIfOfflineCheckbox = new K_Base_CheckBoxControl();
					powerUpIfOfflineCheckbox.ID = BIND_EXCLUSION_POWERUP_OFFLINE;
					powerUpIfOfflineCheckbox.Checked = SchedulerConfiguration.ExclusionConfiguration_.powerUpIfOffline;
					
					cellPowerUpIfOfflineCheckbox.Controls.Add(powerUpIfOfflineCheckbox);
					
					rowPowerUpIfOffline.Cells.Add(cellPowerUpIfOfflineCheckbox);
					
					HtmlTableCell cellPowerUpIfOfflineLabel = new HtmlTableCell();
					cellPowerUpIfOfflineLabel.ColSpan = 3;
					
					Label powerUpIfOfflineLabel = new Label();
					powerUpIfOfflineLabel.Text=LanguageManager.TranslateString("Power up if offline (supported machines only)", PresentationManager.CurrentCultureCode);
					powerUpIfOfflineLabel.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					powerUpIfOfflineLabel.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					powerUpIfOfflineLabel.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					
					
					cellPowerUpIfOfflineLabel.Controls.Add(powerUpIfOfflineLabel);
					
					rowPowerUpIfOffline.Cells.Add(cellPowerUpIfOfflineLabel);
					
					// ======================================================
					
					// ======================================================
					// distribute starting times
					HtmlTableRow rowDistributeStartingTimes = new HtmlTableRow();
					
					HtmlTableCell cellDistributeStartingCheckbox = new HtmlTableCell();
					
					K_Base_CheckBoxControl distributeStartingTimes = new K_Base_CheckBoxControl();
					distributeStartingTimes.ID = BIND_EXCLUSION_DISTRIBUTE;
					distributeStartingTimes.Checked = SchedulerConfiguration.ExclusionConfiguration_.distributeStartingTimes;
					
					cellDistributeStartingCheckbox.Controls.Add(distributeStartingTimes);
					
					rowDistributeStartingTimes.Cells.Add(cellDistributeStartingCheckbox);
					
					// The "Distribute starting times" caption cell is added only with
					// includeEvenStagger. Without it, the stagger table fills that place in this
					// row further below.
					if (SchedulerConfiguration.ExclusionConfiguration_.includeEvenStagger)
					{
						HtmlTableCell cellDistributeStartingTime = new HtmlTableCell();
						cellDistributeStartingTime.ColSpan = 3;
	
						Label distributeStartingTimeLabel = new Label();
						distributeStartingTimeLabel.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
						distributeStartingTimeLabel.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
						distributeStartingTimeLabel.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
						distributeStartingTimeLabel.Text=LanguageManager.TranslateString("Distribute starting times", PresentationManager.CurrentCultureCode);
						cellDistributeStartingTime.Controls.Add(distributeStartingTimeLabel);
						
						rowDistributeStartingTimes.Cells.Add(cellDistributeStartingTime);
					}
					
					m_exclusionConfiguration.Rows.Add(rowDistributeStartingTimes);
					// ======================================================
					
					HtmlTableRow rowDistributeStartingTimesOptions = new HtmlTableRow();
					
					HtmlTableCell cellDistributeStartingTimesOptionsLeft = new HtmlTableCell();
					// A non-breaking space keeps the left indent cell from collapsing, so the
					// options below line up under the captions.
					cellDistributeStartingTimesOptionsLeft.Controls.Add(new LiteralControl("&nbsp;"));
					rowDistributeStartingTimesOptions.Cells.Add(cellDistributeStartingTimesOptionsLeft);
					
					HtmlTableCell cellDistributeStartingTimesOptionsRight = new HtmlTableCell();
					cellDistributeStartingTimesOptionsRight.ColSpan = 3;
					
					HtmlTable distributionChoices = new HtmlTable();
					distributionChoices.Border = GUITools.Instance.WebFoundationConstants.tableBorderWidth;
					distributionChoices.CellPadding=0;
					distributionChoices.CellSpacing=0;
					
					HtmlTableRow rowChoices = new HtmlTableRow();
					
					HtmlTableCell cellChoicesLeft = new HtmlTableCell();
					
					K_Base_RadioButtonGroupControl choices = new K_Base_RadioButtonGroupControl();
					choices.ID = BIND_EXCLUSION_DISTRIBUTION_TYPE;
					
					ListItem firstType = new ListItem();
					firstType.Text = "";
					firstType.Value = AGENT_RUN_NOWDistributionType.OVER_RECURRENCE.ToString();
					
					choices.Items.Add(firstType);
					
					// Selection compares distributionType's name with each item's value, which is
					// an AGENT_RUN_NOWDistributionType name.
					if (SchedulerConfiguration.ExclusionConfiguration_.distributionType.ToString().Equals(AGENT_RUN_NOWDistributionType.OVER_RECURRENCE.ToString()))
					{
						firstType.Selected = true;
					}
					ListItem secondType = new ListItem();
					secondType.Text = "";
					secondType.Value = AGENT_RUN_NOWDistributionType.BY_TIME.ToString();
					choices.Items.Add(secondType);
					if (SchedulerConfiguration.ExclusionConfiguration_.distributionType.ToString().Equals(AGENT_RUN_NOWDistributionType.BY_TIME.ToString()))
					{
						secondType.Selected = true;
					}
					
					// The distribution radio list is added to the page only with
					// includeEvenStagger. Bind matches this and reads it only then.
					if (SchedulerConfiguration.ExclusionConfiguration_.includeEvenStagger)
					{
						cellChoicesLeft.Controls.Add(choices);
						rowChoices.Cells.Add(cellChoicesLeft);
					}
					
					HtmlTableCell cellChoicesRight = new HtmlTableCell();
					
					HtmlTable staggerTable = new HtmlTable();
					staggerTable.Border = GUITools.Instance.WebFoundationConstants.tableBorderWidth;
					staggerTable.CellPadding=0;
					staggerTable.CellSpacing=0;
					
					HtmlTableRow staggerRow = new HtmlTableRow();
					
					HtmlTableCell staggerIntervalLabelCell = new HtmlTableCell();
					staggerIntervalLabelCell.Width = "1%";
					
					Label staggerIntervalLabelCellText=new Label();
					staggerIntervalLabelCellText.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					staggerIntervalLabelCellText.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					staggerIntervalLabelCellText.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					staggerIntervalLabelCellText.Style.Add(HtmlTextWriterStyle.WhiteSpace, "nowrap");
					staggerIntervalLabelCellText.Text = LanguageManager.TranslateString("Stagger by &nbsp;", PresentationManager.CurrentCultureCode);
					staggerIntervalLabelCell.Controls.Add(staggerIntervalLabelCellText);
					staggerRow.Cells.Add(staggerIntervalLabelCell);
					
					HtmlTableCell staggerIntervalCell = new HtmlTableCell();
					staggerIntervalCell.Width = "25px";

					// The stagger input is created by the factory from an INTEGER model with
					// updates not verbose. Bind casts the control found under
					// BIND_EXCLUSION_DISTRIBUTION_INTERVAL to K_INTEGER.
					INTEGER staggerInterval = new INTEGER();
					staggerInterval.id = BIND_EXCLUSION_DISTRIBUTION_INTERVAL;
					staggerInterval.isEditable = true;
					staggerInterval.isEditableSpecified = true;
					staggerInterval.inputWidth = 25;
					staggerInterval.inputWidthSpecified = true;
					// The stored staggerInterval is shown as text; Bind turns empty text back into
					// 0.
					staggerInterval.Value = SchedulerConfiguration.ExclusionConfiguration_.staggerInterval.ToString();
					staggerIntervalCell.Controls.Add(ControlFactory.Instance.CreateControl(KS_CONTROL_TYPES.INTEGER.ToString(), staggerInterval, false, PresentationManager, LanguageManager));
					
					staggerRow.Cells.Add(staggerIntervalCell);
					
					HtmlTableCell minutesLabelCell = new HtmlTableCell();
					 
					Label minutesLabel = new Label();
					minutesLabel.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
					minutesLabel.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
					minutesLabel.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
					minutesLabel.Text = LanguageManager.TranslateString("&nbsp;minute(s)", PresentationManager.CurrentCultureCode);
					minutesLabelCell.Controls.Add(minutesLabel);
					staggerRow.Cells.Add(minutesLabelCell);
					
					
					
					staggerTable.Rows.Add(staggerRow);
					
					// The even-stagger caption row is added under the stagger row only with
					// includeEvenStagger, beside the second distribution radio item.
					if (SchedulerConfiguration.ExclusionConfiguration_.includeEvenStagger)
					{
						// add stagger evenly over rows
						HtmlTableRow staggerEvenlyRow=new HtmlTableRow();

						HtmlTableCell staggerEvenlyCell=new HtmlTableCell();
						staggerEvenlyCell.ColSpan=3;

						Label staggerEvenly = new Label();
						staggerEvenly.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
						staggerEvenly.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
						staggerEvenly.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
						staggerEvenly.Text = LanguageManager.TranslateString("Stagger evenly over recurrence period", PresentationManager.CurrentCultureCode);
						staggerEvenlyCell.Controls.Add(staggerEvenly);

						staggerEvenlyRow.Cells.Add(staggerEvenlyCell);
						staggerTable.Rows.Add(staggerEvenlyRow);
					}
					
					cellChoicesRight.Controls.Add(staggerTable);
					
					// With includeEvenStagger, the stagger table sits to the right of the radio
					// list. Without it, the table is appended to the distribute checkbox row, and
					// rowChoices keeps no cells.
					if (SchedulerConfiguration.ExclusionConfiguration_.includeEvenStagger)
					{
						rowChoices.Cells.Add(cellChoicesRight);
					}
					else
					{
						rowDistributeStartingTimes.Cells.Add(cellChoicesRight);
					}
					
					distributionChoices.Rows.Add(rowChoices);
					
					cellDistributeStartingTimesOptionsRight.Controls.Add(distributionChoices);
					
					rowDistributeStartingTimesOptions.Cells.Add(cellDistributeStartingTimesOptionsLeft);
					rowDistributeStartingTimesOptions.Cells.Add(cellDistributeStartingTimesOptionsRight);
					
					m_exclusionConfiguration.Rows.Add(rowDistributeStartingTimesOptions);
					// ======================================================
					
					// ======================================================
					// exclusion range
					if (SchedulerConfiguration.ExclusionConfiguration_.exclusionRange)
					{
						HtmlTableRow rowExclusionRangeTitle=new HtmlTableRow();
						
						HtmlTableCell cellExclusionRangeicon = new HtmlTableCell();
						
						K_Base_CheckBoxControl exclusionRangeicon = new K_Base_CheckBoxControl();
						exclusionRangeicon.ID = BIND_EXCLUSION_RANGE;
						// Because this row exists only when exclusionRange is true, the checkbox
						// always starts checked.
						exclusionRangeicon.Checked = SchedulerConfiguration.ExclusionConfiguration_.exclusionRange;
						
						cellExclusionRangeicon.Controls.Add(exclusionRangeicon);
						
						rowExclusionRangeTitle.Cells.Add(cellExclusionRangeicon);
						
						HtmlTableCell cellExclusionRangeiconTitle=new HtmlTableCell();
						cellExclusionRangeiconTitle.ColSpan = 3;
						
						Label exclusionRangeiconTitle=new Label();
						exclusionRangeiconTitle.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
						exclusionRangeiconTitle.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
						exclusionRangeiconTitle.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
						exclusionRangeiconTitle.Text=LanguageManager.TranslateString("Excluding", PresentationManager.CurrentCultureCode);
						
						cellExclusionRangeiconTitle.Controls.Add(exclusionRangeiconTitle);
						
						rowExclusionRangeTitle.Cells.Add(cellExclusionRangeiconTitle);
						
						m_exclusionConfiguration.Rows.Add(rowExclusionRangeTitle);
					}
					
					if (SchedulerConfiguration.ExclusionConfiguration_.exclusionRange)
					{
						HtmlTableRow rowExclusionRange = new HtmlTableRow();

						HtmlTableCell cellExclusionRangeLeftIndent = new HtmlTableCell();
						cellExclusionRangeLeftIndent.Controls.Add(new LiteralControl("&nbsp;"));
						rowExclusionRange.Cells.Add(cellExclusionRangeLeftIndent);

						HtmlTableCell cellExclusionRangeBeginTime = new HtmlTableCell();
						cellExclusionRangeBeginTime.Width = "150px";
						
						// The start and end times are factory TIME fields wrapped in their own
						// tables. Bind casts them to K_TIME and stores their SingleValue as
						// exclusionStartTime and exclusionEndTime.
						TIME beginTime = new TIME();
						beginTime.id = BIND_EXCLUSION_START_TIME;
						beginTime.inputWidth = 150;
						beginTime.inputWidthSpecified = true;
						beginTime.isEditable = true;
						beginTime.isEditableSpecified = true;
						beginTime.captionPosition = KS_CAPTION_POSITION.LEFT;
						beginTime.captionPositionSpecified = true;
						beginTime.type = KS_CONTROL_TYPES.TIME;
						beginTime.Value = SchedulerConfiguration.ExclusionConfiguration_.exclusionStartTime;

						ConcreteFieldControl exclusionBeginTime = (ConcreteFieldControl)ControlFactory.Instance.CreateControl(KS_CONTROL_TYPES.TIME.ToString(), beginTime, false, PresentationManager, LanguageManager);
						
						cellExclusionRangeBeginTime.Controls.Add(exclusionBeginTime.WrapInTable(exclusionBeginTime));
						
						rowExclusionRange.Cells.Add(cellExclusionRangeBeginTime);
						
						HtmlTableCell cellExclusionRangeAnd=new HtmlTableCell();
						
						Label exclusionRangeAnd=new Label();
						exclusionRangeAnd.Style.Add(HtmlTextWriterStyle.Color, "#002d96");
						exclusionRangeAnd.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial, Verdana, Helvetica, Sans-serif");
						exclusionRangeAnd.Style.Add(HtmlTextWriterStyle.FontSize, "11px");
						exclusionRangeAnd.Text=LanguageManager.TranslateString(" and ", PresentationManager.CurrentCultureCode);
						
						cellExclusionRangeAnd.Controls.Add(exclusionRangeAnd);
						
						rowExclusionRange.Cells.Add(cellExclusionRangeAnd);
						
						HtmlTableCell cellExclusionRangeEndTime = new HtmlTableCell();
						cellExclusionRangeEndTime.Width = "150px";
						
						TIME endTime = new TIME();
						endTime.id = BIND_EXCLUSION_END_TIME;
						endTime.inputWidth = 150;
						endTime.inputWidthSpecified = true;
						endTime.isEditable = true;
						endTime.isEditableSpecified = true;
						endTime.captionPosition = KS_CAPTION_POSITION.LEFT;
						endTime.captionPositionSpecified = true;
						endTime.type = KS_CONTROL_TYPES.TIME;
						endTime.Value = SchedulerConfiguration.ExclusionConfiguration_.exclusionEndTime;
						
						ConcreteFieldControl exclusionEndTime = (ConcreteFieldControl)ControlFactory.Instance.CreateControl(KS_CONTROL_TYPES.TIME.ToString(), endTime, false, PresentationManager, LanguageManager);
						
						cellExclusionRangeEndTime.Controls.Add(exclusionEndTime.WrapInTable(exclusionEndTime));
						
						rowExclusionRange.Cells.Add(cellExclusionRangeEndTime);
						
						m_exclusionConfiguration.Rows.Add(rowExclusionRange);
					}
					// ======================================================
				}
				
				return m_exclusionConfiguration;
			}
			
		}
		// ======================================================================
		#endregion

		public SCHEDULER SchedulerConfiguration
		{
			// Typed view of ModelConfiguration. It is null when the model is not a SCHEDULER, and
			// every builder and Bind dereference it without checking.
			get
			{
				return ModelConfiguration as SCHEDULER;
			}
		}

		private string CSSStyleClass
		{
			get
			{
				// The edit class applies only when isEditable is both specified and true;
				// otherwise the view class is returned.
				if ((this.SchedulerConfiguration.isEditableSpecified && this.SchedulerConfiguration.isEditable))
				{
					return GUITools.Instance.ResolutionConstants.controlEditClass;    
				}
				return GUITools.Instance.ResolutionConstants.controlViewClass;
			}
		}

		/// <summary>
		/// Returns a new empty list on every call, so this control reports no postback controls for
		/// any event type.
		/// </summary>
		public override List<Control> GetPostbackControlsByEventType(EventTypesLibrary _type)
		{
			List<Control> returnValue = new List<Control>();
			return returnValue;
		}

		/// <summary>
		/// Binds without collecting updated fields; the weekly change check in the two-argument
		/// overload is skipped when the collection is null.
		/// </summary>
		public override object Bind(object _modelConfiguration)
		{
			return Bind(_modelConfiguration, null);
		}

		/// <summary>
		/// Accepts a SCHEDULER or its serialized string and returns the same kind. The type test is
		/// exact, so a subclass of SCHEDULER throws like any other type, and a null argument throws
		/// at GetType. Inputs are read from this control's tree, so it must be built and have
		/// loaded postback data.
		/// </summary>
		public override object Bind(object _modelConfiguration, UpdatedFieldCollection _updatedFieldCollection)
		{
			// check the type
			SCHEDULER updatedSchedulerConfiguration = null;
			if (_modelConfiguration.GetType() == typeof(SCHEDULER))
			{
				updatedSchedulerConfiguration = (SCHEDULER)_modelConfiguration;
			}
			else if (_modelConfiguration.GetType() == typeof(string))
			{
				updatedSchedulerConfiguration = GUITools.Instance.DeSerializeObject((string)_modelConfiguration, (new SCHEDULER())) as SCHEDULER;
			}
			else
			{
				throw new Exception("the model configuration must be of type string or SCHEDULER");
			}

			#region Bind Start Date/Time from the GUI
			// Sections are chosen by this control's own SchedulerConfiguration flags, not by the
			// incoming object. These are the flags that decided which inputs were built, so every
			// FindControl below targets a control that exists.
			if (SchedulerConfiguration.configureStartDateAndTime)
			{
				// SingleValue is copied as text; the date and time strings are only parsed later,
				// by GetTimeString.
				K_DATE d_ = (K_DATE)this.FindControl(BIND_START_DATE);
				updatedSchedulerConfiguration.StartDateAndTime_.startDate = d_.SingleValue;

				K_TIME t_ = (K_TIME)this.FindControl(BIND_START_TIME);
				updatedSchedulerConfiguration.StartDateAndTime_.startTime = t_.SingleValue;
			}
			#endregion

			#region Bind Recurrence Pattern from the GUI
			if (SchedulerConfiguration.configureRecurrencePattern)
			{
				K_Base_RadioButtonGroupControl rpb = (K_Base_RadioButtonGroupControl)this.FindControl(BIND_RECURRENCE_PATTERN_TYPE);
				// The parse ignores case and accepts only SCHEDULERPatternType names. An empty
				// SelectedValue, when no radio is chosen, makes Enum.Parse throw
				// ArgumentException.
				updatedSchedulerConfiguration.patternType = (SCHEDULERPatternType)Enum.Parse(typeof(SCHEDULERPatternType), rpb.SelectedValue, true);
				
				// bind the "on next reboot" part of the recurrence pattern
				if (SchedulerConfiguration.RecurrencePattern_.OneTimeRecurrencePattern_.isEnabled && SchedulerConfiguration.RecurrencePattern_.OneTimeRecurrencePattern_.configureOnNextReboot)
				{
					// Read only when the one-time pattern is enabled and configureOnNextReboot is
					// set, which are exactly the conditions under which the checkbox was rendered.
					K_CHECKBOX kchk = (K_CHECKBOX)this.FindControl(BIND_ONCE_ON_NEXT_REBOOT);
					updatedSchedulerConfiguration.RecurrencePattern_.OneTimeRecurrencePattern_.onNextReboot = kchk.SingleValue == "Y" ? true : false;
				}
				
				// bind the hourly part of the recurrence pattern
				if (SchedulerConfiguration.RecurrencePattern_.HourlyRecurrencePattern_.isEnabled)
				{
					RadNumericTextBox rnt = (RadNumericTextBox)this.FindControl(BIND_HOURLY_INTERVAL);
					// Empty text leaves the previous hoursInterval unchanged. Non-empty text goes
					// through Convert.ToInt16, which throws OverflowException above 32767, beyond
					// the 999 the input allows.
					if (!string.IsNullOrEmpty(rnt.Text))
					{
						updatedSchedulerConfiguration.RecurrencePattern_.HourlyRecurrencePattern_.hoursInterval = Convert.ToInt16(rnt.Text);
					}
				}
				
				// bind the daily part of the recurrence pattern
				if (SchedulerConfiguration.RecurrencePattern_.DailyRecurrencePattern_.isEnabled)
				{
					RadNumericTextBox rnt = (RadNumericTextBox)this.FindControl(BIND_DAILY_INTERVAL);
					// Empty text keeps the stored daysInterval; otherwise the posted whole number
					// replaces it.
					if (!string.IsNullOrEmpty(rnt.Text))
					{
						updatedSchedulerConfiguration.RecurrencePattern_.DailyRecurrencePattern_.daysInterval = Convert.ToInt16(rnt.Text);
					}
				}
				
				// bind the weekly part of the recurrence pattern
				if (SchedulerConfiguration.RecurrencePattern_.WeeklyRecurrencePattern_.isEnabled)
				{
					RadNumericTextBox rnt1 = (RadNumericTextBox)this.FindControl(BIND_WEEKLY_INTERVAL);
					// Empty text keeps the stored weeksInterval; otherwise the posted whole number
					// replaces it.
					if (!string.IsNullOrEmpty((string) rnt1.Text))
					{
						updatedSchedulerConfiguration.RecurrencePattern_.WeeklyRecurrencePattern_.weeksInterval = Convert.ToInt16(rnt1.Text);
					}
					
					K_Base_CheckBoxGroupControl selectedDaysOfWeek = (K_Base_CheckBoxGroupControl)this.FindControl(BIND_WEEKLY_DAYS_OF_WEEK);
					
					// encode the value here (couldn't do it in the control because only the updated object can see the changes to itself)
					updatedSchedulerConfiguration.RecurrencePattern_.WeeklyRecurrencePattern_.selectedDaysOfWeek = "";
					IList<string> selectedDays_ = new List<string>();
					// Checked days are collected in display order, Sunday to Saturday. Example:
					// Monday and Friday checked become ["MONDAY", "FRIDAY"] before encoding.
					foreach (ListItem item in selectedDaysOfWeek.Items)
					{
						if (item.Selected)
						{
							selectedDays_.Add(item.Value);
						}
					}
					
					// encode the multivalue string for this thang..
					if (_updatedFieldCollection != null)
					{
						if (VerboseUpdates || updatedSchedulerConfiguration.RecurrencePattern_.WeeklyRecurrencePattern_.selectedDaysOfWeek != this.EncodeMultiValueString(selectedDays_))
						{
							// assign it to the update field..
							UpdatedField updatedField = new UpdatedField();
							updatedField.fieldName = "SCHEDULER_EventEndDateTime";
							updatedField.oldValue = updatedSchedulerConfiguration.RecurrencePattern_.WeeklyRecurrencePattern_.selectedDaysOfWeek;
							updatedField.newValue = this.EncodeMultiValueString(selectedDays_);
						}
					}
					
					// The checked day names are stored as one delimited string, the same form that
					// WeeklyPageView decodes when it rebuilds the checkboxes.
					updatedSchedulerConfiguration.RecurrencePattern_.WeeklyRecurrencePattern_.selectedDaysOfWeek = this.EncodeMultiValueString(selectedDays_);
				}
				
				// bind the monthly part of the recurrence pattern
				if (SchedulerConfiguration.RecurrencePattern_.MonthlyRecurrencePattern_.isEnabled)
				{
					RadNumericTextBox rnt1 = (RadNumericTextBox)this.FindControl(BIND_MONTHLY_INTERVAL);
					// Empty text keeps the stored monthsInterval; otherwise the posted whole
					// number replaces it.
					if (!string.IsNullOrEmpty(rnt1.Text))
					{
						updatedSchedulerConfiguration.RecurrencePattern_.MonthlyRecurrencePattern_.monthsInterval = Convert.ToInt16(rnt1.Text);
					}
				}
				
				// bind the yearly part of the recurrence pattern
				if (SchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.isEnabled)
				{
					K_Base_RadioButtonGroupControl yrt = (K_Base_RadioButtonGroupControl)this.FindControl(BIND_YEARLY_RECUR_TYPE);
					// The yearly radio, month, occurrence, day and recurring-month combos must
					// each post a value, or Enum.Parse throws. Each parsed field also gets its
					// Specified flag set to true.
					updatedSchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.yearlyRecurrenceType = (YearlyRecurrencePatternYearlyRecurrenceType)Enum.Parse(typeof(YearlyRecurrencePatternYearlyRecurrenceType), yrt.SelectedValue, true);
					
					// define the recur every month array
					K_Base_ComboBoxControl twcb = (K_Base_ComboBoxControl)this.FindControl(BIND_YEARLY_MONTHS);
					updatedSchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.specificMonth = (KS_MONTH_OF_YEAR)Enum.Parse(typeof(KS_MONTH_OF_YEAR), twcb.SelectedValue, true);
					updatedSchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.specificMonthSpecified = true;
					
					// define the day of the month
					RadNumericTextBox dom = (RadNumericTextBox)this.FindControl(BIND_YEARLY_DAY_OF_MONTH);
					// dayOfMonthSpecified follows the posted text: empty text clears it and leaves
					// dayOfMonth as it was, and non-empty text sets it and stores the parsed day.
					updatedSchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.dayOfMonthSpecified = string.IsNullOrEmpty(dom.Text) ? false : true;
					if (updatedSchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.dayOfMonthSpecified)
					{
						updatedSchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.dayOfMonth = Convert.ToInt16(dom.Text);
					}
					
					
					// define the occurance type
					K_Base_ComboBoxControl oct = (K_Base_ComboBoxControl)this.FindControl(BIND_YEARLY_OCCURANCE_TYPE);
					updatedSchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.specificOccurance = (KS_RECURRENCE_CYCLE)Enum.Parse(typeof(KS_RECURRENCE_CYCLE), oct.SelectedValue, true);
					updatedSchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.specificOccuranceSpecified = true;
					
					// define the day of week
					K_Base_ComboBoxControl dow = (K_Base_ComboBoxControl)this.FindControl(BIND_YEARLY_DAY_OF_WEEK);
					updatedSchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.specificDay = (KS_DAY_OF_WEEK)Enum.Parse(typeof(KS_DAY_OF_WEEK), dow.SelectedValue, true);
					updatedSchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.specificDaySpecified = true;
					
					// define the begin month
					K_Base_ComboBoxControl rm = (K_Base_ComboBoxControl)this.FindControl(BIND_YEARLY_RECURRING_MONTHS);
					updatedSchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.recurringMonthSpecified = true;
					updatedSchedulerConfiguration.RecurrencePattern_.YearlyRecurrencePattern_.recurringMonth = (KS_MONTH_OF_YEAR)Enum.Parse(typeof(KS_MONTH_OF_YEAR), rm.SelectedValue, true);
				}
			}
			#endregion
				
			#region Recurrence Range
			if (SchedulerConfiguration.configureRangeOfRecurrence)
			{
				K_Base_RadioButtonGroupControl endRangeGroup = (K_Base_RadioButtonGroupControl)this.FindControl(BIND_RECUR_RANGE_END_DATE_TYPE);
				// The posted end type is parsed by name. The end date and occurrence count below
				// are read whichever end type was chosen.
				updatedSchedulerConfiguration.RecurrenceRange_.endDateType = (RecurrenceRangeEndDateType)Enum.Parse(typeof(RecurrenceRangeEndDateType), endRangeGroup.SelectedValue, true);
				
				K_DATETIME dateTime = (K_DATETIME)this.FindControl(BIND_RECUR_RANGE_END_DATE);
				// The end date is stored as the field's SingleValue text, without parsing.
				updatedSchedulerConfiguration.RecurrenceRange_.endDateTime = dateTime.SingleValue;
				
				RadNumericTextBox reccurenceRangeEndInterval = (RadNumericTextBox)this.FindControl(BIND_RECUR_RANGE_NUMBER_OF_OCCURENCES);
				// An empty occurrence count keeps the stored numberOfOccurences.
				if (!string.IsNullOrEmpty(reccurenceRangeEndInterval.Text))
				{
					updatedSchedulerConfiguration.RecurrenceRange_.numberOfOccurences = Convert.ToInt16(reccurenceRangeEndInterval.Text);
				}
			}
			#endregion
		
			#region Timezone
			if (SchedulerConfiguration.configureTimezone)
			{
				K_Base_RadioButtonGroupControl timeZone = (K_Base_RadioButtonGroupControl)this.FindControl(BIND_TIMEZONE);
				// The selected timezone's value string is stored as given. TimeZoneRadioButtons
				// selects the first item when nothing matched, so a non-empty list always posts a
				// value.
				updatedSchedulerConfiguration.TIME_ZONE_.Value = timeZone.SelectedValue;
			}
			#endregion
				
			#region ExclusionConfiguration
			if (SchedulerConfiguration.configureExclusionConfiguration)
			{
				// skip if offline
				K_Base_CheckBoxControl skipIfOffline = (K_Base_CheckBoxControl)this.FindControl(BIND_EXCLUSION_SKIP_OFFLINE);
				// Only the checkbox state is copied; the runAtTime text derived from it is
				// produced later by GetTimeString.
				updatedSchedulerConfiguration.ExclusionConfiguration_.skipIfOffline = skipIfOffline.Checked;
				
				// power up if offline
				updatedSchedulerConfiguration.ExclusionConfiguration_.powerUpIfOffline = false;
				
				// The distribution radio list is rendered only with includeEvenStagger, so it is
				// read only then; otherwise distributionType keeps its stored value.
				if (SchedulerConfiguration.ExclusionConfiguration_.includeEvenStagger)
				{
					// distribution type
					K_Base_RadioButtonGroupControl distributionTypeChoices = (K_Base_RadioButtonGroupControl)this.FindControl(BIND_EXCLUSION_DISTRIBUTION_TYPE);
					// Parsing is by name. The radio values are AGENT_RUN_NOWDistributionType
					// names, so each must also be a name in
					// ExclusionConfigurationDistributionType, or Enum.Parse throws
					// ArgumentException.
					updatedSchedulerConfiguration.ExclusionConfiguration_.distributionType = (ExclusionConfigurationDistributionType)Enum.Parse(typeof(ExclusionConfigurationDistributionType), distributionTypeChoices.SelectedValue, true);
				}
				
				// distribute starting times
				K_Base_CheckBoxControl distributeStartingTimes = (K_Base_CheckBoxControl)this.FindControl(BIND_EXCLUSION_DISTRIBUTE);
				updatedSchedulerConfiguration.ExclusionConfiguration_.distributeStartingTimes = distributeStartingTimes.Checked;
				
				// stagger interval
				K_INTEGER duration = (K_INTEGER)this.FindControl(BIND_EXCLUSION_DISTRIBUTION_INTERVAL);
				// Empty text gives 0. Other text goes through int.Parse, which throws
				// FormatException on non-digits and OverflowException beyond the Int32 range.
				updatedSchedulerConfiguration.ExclusionConfiguration_.staggerInterval = string.IsNullOrEmpty(duration.SingleValue) ? 0 : int.Parse(duration.SingleValue);
				
				if (SchedulerConfiguration.ExclusionConfiguration_.exclusionRange)
				{
					// These time fields exist only when exclusionRange was set at build time, and
					// the surrounding flag check matches that.
					K_TIME exclusionStart = (K_TIME)this.FindControl(BIND_EXCLUSION_START_TIME);
					K_TIME exclusionEnd = (K_TIME)this.FindControl(BIND_EXCLUSION_END_TIME);
					
					updatedSchedulerConfiguration.ExclusionConfiguration_.exclusionStartTime = exclusionStart.SingleValue;
					updatedSchedulerConfiguration.ExclusionConfiguration_.exclusionEndTime = exclusionEnd.SingleValue;
				}
			}
			#endregion
			
			// A string input gets a serialized string back; a SCHEDULER input gets the updated
			// object, which is the same object that was passed in.
			if (_modelConfiguration.GetType() == typeof(string))
			{
				return GUITools.Instance.SerializeObject(updatedSchedulerConfiguration);
			}
			return updatedSchedulerConfiguration;
		}

		/// <summary>
		/// Marks a SCHEDULER model as initialized and returns it. A non-SCHEDULER argument throws
		/// InvalidCastException, and null throws when Initialized is read.
		/// </summary>
		public static object InitializeConfiguration(object _modelConfiguration)
		{
			SCHEDULER updatedTimeRangeConfiguration = (SCHEDULER)_modelConfiguration;
						
			if (updatedTimeRangeConfiguration.Initialized == false)
			{
				updatedTimeRangeConfiguration.Initialized = true;
			}		
			
			return updatedTimeRangeConfiguration;
		}

		/// <summary>
		/// Normalizes the input to a SCHEDULER and returns it in the input's form: a serialized
		/// string for string input, the object itself otherwise. Any other type throws. No messages
		/// are added to _validatedMessages.
		/// </summary>
		public static object Validate(object _modelConfiguration, MESSAGECollection _validatedMessages)
		{
			SCHEDULER updatedTimeRangeConfiguration = null;

			if (_modelConfiguration.GetType() == typeof(SCHEDULER))
			{
				updatedTimeRangeConfiguration = (SCHEDULER)_modelConfiguration;
			}
			else if (_modelConfiguration.GetType() == typeof(string))
			{
				// A string that does not deserialize to a SCHEDULER leaves
				// updatedTimeRangeConfiguration null, and that null is what gets serialized below.
				updatedTimeRangeConfiguration = GUITools.Instance.DeSerializeObject((string)_modelConfiguration, (new SCHEDULER())) as SCHEDULER;
			}
			else
			{
				throw new Exception("the model configuration must be of type string or SCHEDULER");
			}
			
			if (_modelConfiguration.GetType() == typeof(string))
			{
				return GUITools.Instance.SerializeObject(updatedTimeRangeConfiguration);
			}
			return updatedTimeRangeConfiguration;
		}
	}
}
