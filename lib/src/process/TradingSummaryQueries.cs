using System;
using System.Collections.Generic;
using System.Data.Common;
using lib.service;

namespace lib.process
{
    /// <summary>Today's trading summary: whether it is there, and building it from today's trade executions.</summary>
    public class TradingSummaryQueries
    {
        private readonly IDBEngine m_engine = ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine;

        /// <summary>numRows is the number of summary rows of today.</summary>
        public QueryResult getStatus()
        {
            List<DbParameter> l_params = m_engine.createParameterList();
            l_params.Add(m_engine.createParameter("summary_date", DateTime.Today));
            object l_count = m_engine.qerySingleDataParameter("SELECT COUNT(*) AS num_rows FROM trading_summary WHERE summary_date = @summary_date",
                l_params)["num_rows"];
            return new QueryResult { success = true, numRows = Convert.ToInt32(l_count) };
        }

        /// <summary>Sums the executions imported today by product and type into today's summary; returns the rows written.</summary>
        public int genSummary()
        {
            List<DbParameter> l_params = m_engine.createParameterList();
            l_params.Add(m_engine.createParameter("summary_date", DateTime.Today));
            return m_engine.executeNonQueryStatement("INSERT INTO trading_summary"
                + " (summary_date, product_code, transact_type, num_trades, amount, gross_amt, net_amt)"
                + " SELECT @summary_date, product_code, transact_type, COUNT(*), SUM(amount), SUM(gross_amt), SUM(net_amt)"
                + " FROM trade_execution WHERE imp_date >= @summary_date GROUP BY product_code, transact_type", l_params);
        }
    }
}
