namespace lib.service
{
    /// <summary>IReportService on the program's engine: the logged-on user and the sequence seq_report.</summary>
    public class ReportService : IReportService
    {
        private readonly IDBEngine m_engine = ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine;

        public string getActionUser()
        {
            return m_engine.getEnv("LIB_user_name");
        }

        /// <summary>The run's number: the next value of seq_report.</summary>
        public string get_seq()
        {
            return m_engine.getCurrentSeq("seq_report", 0);
        }
    }
}
