// Stand-in for the framework: data queries. A query selects columns (common ids) of the rows of one
// component kept in the component store, filtered and ordered by operatives, into a paged data set.
namespace Welririx.Core.Data
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Welririx.Core.Business;
    using Welririx.Core.Data.Paging;

    /// <summary>The user's data provider.</summary>
    public class DataProvider
    {
        public int GetInt(object value)
        {
            return Converter.CastToInt(value);
        }
    }

    public class SqlBuilder
    {
        private string m_domain;
        private string m_table;
        private DBOperativeCollection m_where;
        private readonly List<IDOperative> m_select = new List<IDOperative>();
        private readonly DBOperativeCollection m_orderBy = new DBOperativeCollection();

        public SqlBuilder(DataProvider provider)
        {
        }

        public void InitializeQuery()
        {
            m_domain = m_table = null;
            m_where = null;
            m_select.Clear();
            m_orderBy.Clear();
        }

        public void SetAllWhereOperatives(DBOperativeCollection where)
        {
            m_where = where;
        }

        /// <summary>The first table named is the component queried; joined tables ("A.B") are reached by path.</summary>
        public void AddTableToQuery(string domain, string commonId)
        {
            if (m_table == null)
            {
                m_domain = domain;
                m_table = commonId.Split('.')[0];
            }
        }

        public void AddSelectColumn(string domain, string commonId)
        {
            m_select.Add(new IDOperative(domain, commonId));
        }

        public void AddOrderBy(string domain, string commonId)
        {
            m_orderBy.Add(new IDOperative(domain, commonId));
        }

        public Result ExecuteSql(out DataSetPager result)
        {
            return Query.Run(Query.Entity(m_domain, m_table), m_where, m_select, m_orderBy, out result);
        }
    }

    /// <summary>The components and columns a data source reads.</summary>
    public class CDBSchema
    {
        internal CDBSchema(string domain, string commonId)
        {
            Domain = domain;
            Table = commonId.Split('.')[0];
        }

        internal string Domain { get; private set; }
        internal string Table { get; private set; }
    }

    public class SchemaLoader
    {
        public SchemaLoader(DataProvider provider)
        {
        }

        public Result GenerateSchemaByCommonID(string domain, string commonId, out CDBSchema schema)
        {
            schema = new CDBSchema(domain, commonId);
            return Result.Success;
        }

        /// <summary>Further components are reached from the schema's first one by path.</summary>
        public Result AddToSchemaByCommonID(string domain, string commonId, ref CDBSchema schema)
        {
            if (schema == null)
                schema = new CDBSchema(domain, commonId);
            return Result.Success;
        }
    }

    public class DataSource
    {
        private Type m_entity;

        /// <summary>Fails when the schema's component does not exist.</summary>
        public Result Init(CDBSchema schema, DataProvider provider)
        {
            m_entity = schema == null ? null : Query.Entity(schema.Domain, schema.Table);
            return m_entity != null ? Result.Success
                : new Result(100L, ResultSeverity.Error, "Unknown component " + (schema == null ? "" : schema.Domain + "." + schema.Table));
        }

        public Result Select_AsSingleTable(DBOperativeCollection what, DBOperativeCollection where, DBOperativeCollection orderBy, out DataSetPager result)
        {
            return Query.Run(m_entity, where, what.OfType<IDOperative>().ToList(), orderBy, out result);
        }
    }

    internal static class Query
    {
        internal static Type Entity(string domain, string table)
        {
            return domain == null || table == null ? null : ComponentFactory.FindType(Moniker.Create(domain, table));
        }

        internal static Result Run(Type entity, IComponentFilter where, IList<IDOperative> select, IComparer<IComponent> orderBy, out DataSetPager result)
        {
            result = new DataSetPager();
            DataTablePager table = new DataTablePager();
            result.Tables.Add(table);
            if (entity == null)
                return new Result(100L, ResultSeverity.Error, "The query names no known component.");
            foreach (IDOperative column in select)
            {
                string name = CommonPath.ColumnName(entity, column.CommonId);
                while (table.Columns.Contains(name))
                    name += "_";
                table.Columns.Add(name, typeof(object)).Caption = column.CommonId;
            }
            List<Component> rows = new List<Component>();
            foreach (object key in ComponentStore.Keys(entity))
            {
                Component row = (Component)Activator.CreateInstance(entity);
                if (ComponentStore.Read(row, key) && (where == null || where.Matches(row)))
                    rows.Add(row);
            }
            if (orderBy != null)
                rows = rows.OrderBy(r => (IComponent)r, orderBy).ToList();
            foreach (Component row in rows)
            {
                DataRow data = table.NewRow();
                for (int i = 0; i < select.Count; i++)
                {
                    object value = CommonPath.Values(row, select[i].CommonId).FirstOrDefault();
                    data[i] = CommonPath.IsNull(value) ? DBNull.Value : value;
                }
                table.Rows.Add(data);
            }
            return rows.Count > 0 ? Result.Success : Result.NoDataFound;
        }
    }
}

namespace Welririx.Core.Data.Paging
{
    using System.Collections.Generic;
    using System.Data;

    /// <summary>A page of a query result; the column captions hold the common ids selected.</summary>
    public class DataTablePager : DataTable
    {
    }

    public class DataSetPager
    {
        public DataSetPager()
        {
            Tables = new List<DataTablePager>();
        }

        public List<DataTablePager> Tables { get; private set; }
    }
}
