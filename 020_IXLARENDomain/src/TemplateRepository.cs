/*
 * Repository for templates that adds one native SQL lookup: the templates of a given type that a
 * given admin can see, ordered by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Data.SqlClient;
using Pridavex.DataAccess.NHRepository;
using NHibernate.Expression;
using Pridavex.DataAccess;
using Pridavex.Utility.ConnectionString;
using NHibernate;

namespace IXLAREN.Domain        
{
    public class TemplateRepository : NHRepositoryBase<Template, int>
    {

        public IList<Template> FindByTemplateType(TemplateType templateType, string adminID)
        {
            int adminIdValue;
            // A null or non-numeric adminID leaves adminIdValue at 0. Formatting the int with the
            // invariant culture puts only digits, with an optional minus sign, into the SQL text.
            int.TryParse(adminID, out adminIdValue);
            string adminIdSql = adminIdValue.ToString(CultureInfo.InvariantCulture);
            // Selects templates whose Type column equals the enum member name and that the admin
            // owns, that the ixlarenObjectAcl subquery returns for the admin or the admin's
            // groups, or whose ShareAll is above 0. DISTINCT drops duplicate rows.
            string querry = "SELECT DISTINCT * FROM ixlarenTemplate WHERE Type='" + templateType.ToString() + "' AND (OwnerID=" + adminIdSql + " OR ID IN (select ID from ixlarenObjectAcl WHERE ObjectType=11 AND AdminID=" + adminIdSql + " OR AdminID IN (SELECT adminGroupId FROM adminGroupAcl WHERE adminId=" + adminIdSql + ")) OR ShareAll > 0) ORDER BY Name";
            return FindByNativeSQL(querry);
        }

    }
}
