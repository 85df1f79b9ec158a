using System.Runtime.CompilerServices;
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
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public void load_class() { }
    }
}
