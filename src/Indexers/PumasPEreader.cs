using System;
using System.Collections.Generic;

namespace minermoleGUIcs.Indexers
{
    /// <summary>
    /// Reads the headers of a PE file. Placeholder: the [indexers] issue gives it its behaviour.
    /// </summary>
    class PumasPEreader
    {
        public struct IMAGE_OPTIONAL_HEADER32
        {
            public ushort Subsystem;
        }

        public struct IMAGE_SECTION_HEADER
        {
            public byte[] Name;
        }

        public bool Is32BitHeader;
        public IMAGE_OPTIONAL_HEADER32 OptionalHeader32;
        public IMAGE_SECTION_HEADER[] Sections;
        public List<string> ImportedModules;

        public PumasPEreader(string fileName) { throw new NotImplementedException(); }
    }
}
