using lib.service;

namespace lib.data
{
    /// <summary>A trading group as the view shows it: its trading group row.</summary>
    public class View_TradingGroup
    {
        public TradingGroupRow tradingGroup { get; } = new TradingGroupRow();

        public View_TradingGroup() { }

        /// <summary>The trading group of the code, from the trading group table (left empty when there is none).</summary>
        public View_TradingGroup(string a_tgCode)
        {
            IDBEngine l_engine = ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine;
            var l_params = l_engine.createParameterList();
            l_params.Add(l_engine.createParameter("tg_code", a_tgCode));
            System.Data.DataTable l_table = l_engine.qeryDataTable("SELECT tg_code, acct_centre_code, acct_centre_desc FROM "
                + TradingGroupRow.TABLE_NAME + " WHERE tg_code = @tg_code", l_params);
            if (l_table.Rows.Count > 0) tradingGroup.fromTable(l_table, 0);
        }
    }
}
