/*
 * Deletes and inserts rows of the market to product mapping table through the database engine,
 * which is fetched once for each instance. delete clears one interface's rows for a calendar day,
 * and insert writes one mapping, logging a database error instead of throwing it.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using lib.data;
using lib.service;
using lib.util;

namespace lib.process
{
    /// <summary>Statements on the market to product mapping table.</summary>
    public class MarketProductMappingQueries
    {
        private readonly IDBEngine m_engine = ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine;

        /// <summary>Deletes the interface's mappings created on that date; returns the number deleted.</summary>
        public int delete(DateTime a_date, string a_interfaceName)
        {
            List<DbParameter> l_params = m_engine.createParameterList();
            // The time of day is dropped so that, together with DATE(create_date), every row
            // created at any hour of that day matches.
            l_params.Add(m_engine.createParameter("create_date", a_date.Date));
            l_params.Add(m_engine.createParameter("interface_name", a_interfaceName));
            return m_engine.executeNonQueryStatement("DELETE FROM " + MarketProductMappingRow.TABLE_NAME
                + " WHERE DATE(create_date) = @create_date AND interface_name = @interface_name", l_params);
        }

        /// <summary>Inserts the mapping; success is false when the database refuses it.</summary>
        public QueryResult insert(MarketProductMappingRow a_row)
        {
            List<DbParameter> l_params = m_engine.createParameterList();
            // The six columns are read from the row through its indexer, so a name the row lacks
            // is sent as null.
            foreach (string l_name in new[] { "market", "product_group", "product_type", "product_code", "create_date", "interface_name" })
            {
                l_params.Add(m_engine.createParameter(l_name, a_row[l_name]));
            }
            QueryResult l_result = new QueryResult();
            try
            {
                l_result.numRows = m_engine.executeNonQueryStatement("INSERT INTO " + MarketProductMappingRow.TABLE_NAME
                    + " (market, product_group, product_type, product_code, create_date, interface_name)"
                    + " VALUES (@market, @product_group, @product_type, @product_code, @create_date, @interface_name)", l_params);
                // success is true only when exactly one row was written.
                l_result.success = l_result.numRows == 1;
            }
            catch (DbException l_ex)
            {
                // Only a DbException is caught and logged; the result then keeps its defaults, and
                // any other exception propagates to the caller.
                Logger.logError("market product mapping not inserted: " + l_ex.Message);
            }
            return l_result;
        }
    }
}
