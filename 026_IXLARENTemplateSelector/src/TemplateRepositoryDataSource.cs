/*
 * Returns templates from TemplateRepository as non-generic collections, with each call creating
 * its own repository. The list query combines the admin found for a session id with the template
 * type stored in the current web session.
 */
using System.Collections.Generic;
using System.Collections;
using IXLAREN.Domain;
using Pridavex.SB.ServerInclude;
using System.Web;

namespace IXLAREN.TemplateSelector
{
    public class TemplateRepositoryDataSource
    {

        public TemplateRepositoryDataSource()
        {
        }

        public Template GetSingleTemplate(int templateId)
        {
            TemplateRepository tempRepo = new TemplateRepository();
            Template template = tempRepo.Get(templateId);
            return template;
        }

        public ICollection GetTemplate(int templateId)
        {
            Template template = GetSingleTemplate(templateId);

            // Wraps the one result in a list, so callers that expect a collection get exactly one
            // element.
            List<Template> templates = new List<Template>();
            templates.Add(template);

            return templates;
        }

        public ICollection GetTemplates(string sessionId)
        {
            AdminInfo ai = DatabaseUtilities.GetLoggedInAdminInfo(sessionId);

            TemplateRepository tempRepo = new TemplateRepository();
            // Needs HttpContext.Current with a TemplateType stored under "TemplateType", and
            // passes the admin's ID as a string.
            ICollection<Template> templates =
                tempRepo.FindByTemplateType((TemplateType)HttpContext.Current.Session["TemplateType"],
                ai.ID.ToString());
            return (ICollection)templates;
        }
    }
}
