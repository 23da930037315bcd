/*
 * Lists the two origins an action can have: a screen or a form.
 */
namespace Pridavex.Model.Application {
    using System.Xml.Serialization;

    public enum KS_ACTION_ORIGIN {
        
        /// <summary>
        /// As the first member, SCREEN is 0, so an unassigned field of this type reads as SCREEN.
        /// </summary>
        SCREEN,
        
        FORM,
    }
}
