/*
 * Declares the NHibernate repository for PowerProfile, keyed by int, adding nothing to the
 * inherited NHRepositoryBase members.
 */
using Pridavex.DataAccess.NHRepository;
using System.Data.SqlClient;
using Pridavex.DataAccess;
using NHibernate.Expression;
using Pridavex.SB.ServerInclude;
using Pridavex.Utility.ConnectionString;

namespace IXLAREN.Domain        
{
    public class PowerProfileRepository : NHRepositoryBase<PowerProfile, int>
    {
    }
}
