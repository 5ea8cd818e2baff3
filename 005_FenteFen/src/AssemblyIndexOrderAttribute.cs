using System;

namespace FenteFen
{
    /// <summary>
    /// Puts a desc first in its DescContainer's numbering, lowest order first; descs without it follow by name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AssemblyIndexOrderAttribute : Attribute
    {
        public AssemblyIndexOrderAttribute(int assemblyIndexOrder)
        {
            AssemblyIndexOrder = assemblyIndexOrder;
        }

        public int AssemblyIndexOrder { get; private set; }
    }
}
