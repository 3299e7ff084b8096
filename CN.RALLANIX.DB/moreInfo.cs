/*
 * Declares two enums, of three and of two members, numbered from zero.
 */
using System.Data.SqlClient;

namespace CN.RALLANIX.DB
{
    public enum fromType
    {
        HUOCHE,
        IP138,
        LL
    }
    public enum infoType { 
        转让,
        求购
    }
}
