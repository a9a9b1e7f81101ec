using System;
using System.IO;

namespace Library
{
    /// <summary>
    /// Facts about the running program's assembly.
    /// </summary>
    public class AssemblyInfo
    {
        /// <summary>
        /// Folder that holds the running program's assembly, ending with the directory separator.
        /// </summary>
        public string RPath;
        public AssemblyInfo()
        {
            RPath = AppDomain.CurrentDomain.BaseDirectory;
            if(!RPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                RPath += Path.DirectorySeparatorChar;
            }
        }
    }
}
