/*
 * Date field control that adds helpers to test whether a string is a date and to re-render a date
 * string from one culture's format into another's.
 */
using System;
using System.ComponentModel;
using System.Web.UI.WebControls;
using Pridavex.Model.Interaction;
using System.Globalization;
using Telerik.WebControls;
using System.Web.UI.HtmlControls;

namespace Pridavex.Web.WebControls.FieldControls
{
    /// <summary>
    /// Extends the base class to have its own unique field control behaviors
    /// </summary>
    public class ConcreteDateFieldControl : ConcreteSingleValueControl
    {

        public ConcreteDateFieldControl()
        {
        }

        /// <summary>
        /// True only when DateTimeConverter accepts the string. Any conversion exception gives
        /// false.
        /// </summary>
        protected bool IsDateTime(string _dateString) {
            try {
                System.ComponentModel.DateTimeConverter dc = new System.ComponentModel.DateTimeConverter();
                DateTime dt = (DateTime)dc.ConvertFrom(_dateString); 
                return true;
            } catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Parses the date with the source culture through a RadDateInput limited to 1800–2100,
        /// then prints it with the target culture's default format. _dateFormat only configures the
        /// input control and does not affect the output. Empty input or any failure returns "".
        /// </summary>
        private string ConvertDate(string _date, CultureInfo _sourceCulture, CultureInfo _targetCulture, string _dateFormat) {
            string formattedDate = "";
            try {
                if (!String.IsNullOrEmpty(_date)) {

                    RadDateInput asItem = new RadDateInput();
                    asItem.MinDate = DateTime.Parse("1/1/1800");
                    asItem.MaxDate = DateTime.Parse("1/1/2100");
                    asItem.DateFormat = _dateFormat;
                    asItem.Culture = _sourceCulture;
                    asItem.SelectedDate = DateTime.Parse(_date, asItem.Culture);

                    formattedDate = asItem.SelectedDate.Value.ToString(_targetCulture);
                }
             
            } catch (Exception) {
                ////do nothing
            }

            return formattedDate;
        }
    }
}
