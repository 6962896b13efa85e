/*
 * Database helper contract: queries give a DataTable, executions give an int or a bool.
 */
using System.Collections;
using System.Data;

namespace DORMELIA.NSRTJ.Base
{
    public interface IDBHelp
    {
        DataTable getTableBySql(string sql);

        int ExecuteQuery(string sql);

        bool ExecutePrc(ArrayList list);

        string setConStr();
    }
}
