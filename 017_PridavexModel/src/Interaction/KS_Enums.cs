namespace Pridavex.Model.Interaction {
    // Enums the generated classes of this namespace use, with the members the code names. XmlSerializer
    // cannot reflect an enum without members, so one that no code or comment names a member of holds NONE.

    [System.SerializableAttribute()]
    public enum KS_ACTIONCOMMAND_DISPLAY_TYPE { NONE }

    [System.SerializableAttribute()]
    public enum KS_ACTIONCOMMAND_ORIENTATION { NONE }

    [System.SerializableAttribute()]
    public enum KS_BORDER_TYPES { NONE }

    [System.SerializableAttribute()]
    public enum KS_CAPTION_POSITION { LEFT, TOP, RIGHT, NONE }

    [System.SerializableAttribute()]
    public enum KS_CONTROL_TYPES { CHECKBOX, DATE, DATETIME, TIME, INTEGER, SCHEDULER, MESSAGES, ERROR }

    [System.SerializableAttribute()]
    public enum KS_DAY_OF_WEEK { SUNDAY, MONDAY, TUESDAY, WEDNESDAY, THURSDAY, FRIDAY, SATURDAY, DAY, WEEKDAY, WEEKENDDAY }

    [System.SerializableAttribute()]
    public enum KS_DEPENDENCY_TYPES { NONE }

    [System.SerializableAttribute()]
    public enum KS_FLOWCHART_FORM_SIZE { DETAILED }

    [System.SerializableAttribute()]
    public enum KS_GLOBAL_ALIGNMENT { LEFT, CENTER }

    [System.SerializableAttribute()]
    public enum KS_GLOBAL_ORIENTATION { NONE }

    [System.SerializableAttribute()]
    public enum KS_IMAGE_SIZE { SIZE72 }

    [System.SerializableAttribute()]
    public enum KS_MESSAGE_TYPES { Error, Human }

    [System.SerializableAttribute()]
    public enum KS_MONTH_OF_YEAR { JANUARY, FEBUARY, MARCH, APRIL, MAY, JUNE, JULY, AUGUST, SEPTEMBER, OCTOBER, NOVEMBER, DECEMBER }

    [System.SerializableAttribute()]
    public enum KS_OPERATION_TYPES { NONE }

    [System.SerializableAttribute()]
    public enum KS_PROCEDURE_TYPE { NONE }

    [System.SerializableAttribute()]
    public enum KS_RECURRENCE_CYCLE { FIRST, SECOND, THIRD, FOURTH, LAST }

    [System.SerializableAttribute()]
    public enum KS_RESPONSE_CODES { NONE }

    [System.SerializableAttribute()]
    public enum KS_SHARE_ACCESSABILITY { NONE }

    [System.SerializableAttribute()]
    public enum KS_SHARE_RIGHTS { NONE }

    [System.SerializableAttribute()]
    public enum KS_TREE_STYLE_TYPE { NONE }

    [System.SerializableAttribute()]
    public enum KS_TREE_TYPE { NONE }

    [System.SerializableAttribute()]
    public enum KS_UNIT_TYPE { PX, PCT }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum RecurrenceRangeEndDateType { NONE, AFTER_OCCURANCE, BY_DATE }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SCHEDULERPatternType { ONCE, HOURLY, DAILY, WEEKLY, MONTHLY, YEARLY }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum YearlyRecurrencePatternYearlyRecurrenceType { INTERVAL_DAY_OF_YEAR, SPECIFIEDDAY, DAYS }
}
