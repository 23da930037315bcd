/*
 * Declares the template kinds and the security object type codes, which are numbered 10, 11 and
 * 12.
 */
#define DEBUG
#define TRACE
using Pridavex.SB.ServerInclude;

namespace IXLAREN.Domain {
    #region Template

    public enum TemplateType {
        Desktop,
        UserState,
        Migration
    }

    #endregion

    public enum ObjectTypeForSecurity {
        PowerProfile = 10,
        Template,
        GoldenDesktopProfile
	}
}
