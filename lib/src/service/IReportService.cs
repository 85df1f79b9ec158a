namespace lib.service
{
    /// <summary>What a job's report run knows: the user acting and the run's sequence number.</summary>
    public interface IReportService
    {
        string getActionUser();
        string get_seq();
    }
}
