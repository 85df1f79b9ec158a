using System.Security.Cryptography;


namespace bos.report
{
    /// <summary>
    /// This object is designed for temporary use
    /// It is used to load the targe class in reflection
    /// </summary>
    public class StaticLoader
    {
        /// <summary>
        /// Call to statica the static method and class initialziation
        /// </summary>
        static public void load_class() { }
    }
}
