using lib.service;

namespace lib.process
{
    /// <summary>Statements on the trade execution table.</summary>
    public class TradeExecutionQueries
    {
        private readonly IDBEngine m_engine = ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine;

        /// <summary>Completes the executions that have no product yet with the id of their product code; returns how many.</summary>
        public int genTrade()
        {
            return m_engine.executeNonQueryStatement("UPDATE trade_execution e JOIN product p ON p.product_code = e.product_code"
                + " SET e.product_id = p.product_id WHERE e.product_id IS NULL");
        }
    }
}
