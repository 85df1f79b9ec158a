namespace lib.interfaceFile
{
    /// <summary>An interface-file job that InterfaceWrapper builds from its profile and runs.</summary>
    public interface IInterfaceFile
    {
        System.IO.FileInfo fileInfo { get; set; }
        int process();
    }
}
