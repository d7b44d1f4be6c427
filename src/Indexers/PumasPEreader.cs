using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace minermoleGUIcs.Indexers
{
    /// <summary>
    /// Reads the headers of a PE file (an .exe or .dll): the DOS header, the PE signature, the
    /// file header, the 32- or 64-bit optional header, the section table and the names of the
    /// modules in the import directory. Throws BadImageFormatException when the file is not a PE
    /// image.
    /// </summary>
    class PumasPEreader
    {
        public struct IMAGE_DATA_DIRECTORY
        {
            public uint VirtualAddress;
            public uint Size;
        }

        public struct IMAGE_FILE_HEADER
        {
            public ushort Machine;
            public ushort NumberOfSections;
            public ushort SizeOfOptionalHeader;
        }

        public struct IMAGE_OPTIONAL_HEADER32
        {
            public ushort Magic;
            public ushort Subsystem;
            public IMAGE_DATA_DIRECTORY[] DataDirectory;
        }

        public struct IMAGE_OPTIONAL_HEADER64
        {
            public ushort Magic;
            public ushort Subsystem;
            public IMAGE_DATA_DIRECTORY[] DataDirectory;
        }

        public struct IMAGE_SECTION_HEADER
        {
            public byte[] Name;
            public uint VirtualSize;
            public uint VirtualAddress;
            public uint SizeOfRawData;
            public uint PointerToRawData;
        }

        private const int IMAGE_DIRECTORY_ENTRY_IMPORT = 1;

        public bool Is32BitHeader;
        public IMAGE_FILE_HEADER FileHeader;
        public IMAGE_OPTIONAL_HEADER32 OptionalHeader32;
        public IMAGE_OPTIONAL_HEADER64 OptionalHeader64;
        public IMAGE_SECTION_HEADER[] Sections;
        public List<string> ImportedModules = new List<string>();

        public PumasPEreader(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (BinaryReader r = new BinaryReader(fs))
            {
                // DOS header: "MZ", and at 0x3C the file offset of the PE signature.
                if (fs.Length < 0x40 || r.ReadUInt16() != 0x5A4D)
                    throw new BadImageFormatException("No DOS header: " + fileName);
                fs.Position = 0x3C;
                uint peOffset = r.ReadUInt32();
                if (peOffset + 24 > fs.Length)
                    throw new BadImageFormatException("No PE header: " + fileName);
                fs.Position = peOffset;
                if (r.ReadUInt32() != 0x00004550)
                    throw new BadImageFormatException("No PE signature: " + fileName);

                FileHeader.Machine = r.ReadUInt16();
                FileHeader.NumberOfSections = r.ReadUInt16();
                r.ReadBytes(12); // TimeDateStamp, PointerToSymbolTable, NumberOfSymbols
                FileHeader.SizeOfOptionalHeader = r.ReadUInt16();

                long optStart = fs.Position;
                ushort magic = r.ReadUInt16();
                IMAGE_DATA_DIRECTORY[] dirs;
                // PE32 (0x10B) and PE32+ (0x20B) differ in the width of ImageBase and of the
                // stack and heap sizes, so the directory count sits at 92 or 108.
                if (magic == 0x10B)
                {
                    Is32BitHeader = true;
                    OptionalHeader32.Magic = magic;
                    fs.Position = optStart + 68;
                    OptionalHeader32.Subsystem = r.ReadUInt16();
                    fs.Position = optStart + 92;
                    dirs = OptionalHeader32.DataDirectory = ReadDirectories(r);
                }
                else if (magic == 0x20B)
                {
                    OptionalHeader64.Magic = magic;
                    fs.Position = optStart + 68;
                    OptionalHeader64.Subsystem = r.ReadUInt16();
                    fs.Position = optStart + 108;
                    dirs = OptionalHeader64.DataDirectory = ReadDirectories(r);
                }
                else
                    throw new BadImageFormatException("Unknown optional header: " + fileName);

                // The section table follows the optional header, 40 bytes a section.
                fs.Position = optStart + FileHeader.SizeOfOptionalHeader;
                Sections = new IMAGE_SECTION_HEADER[FileHeader.NumberOfSections];
                for (int i = 0; i < Sections.Length; i++)
                {
                    Sections[i].Name = r.ReadBytes(8);
                    Sections[i].VirtualSize = r.ReadUInt32();
                    Sections[i].VirtualAddress = r.ReadUInt32();
                    Sections[i].SizeOfRawData = r.ReadUInt32();
                    Sections[i].PointerToRawData = r.ReadUInt32();
                    r.ReadBytes(16); // relocations, line numbers, characteristics
                }

                // Import directory: 20-byte descriptors up to an all-zero one; the fourth field is
                // the RVA of the module's name.
                if (dirs.Length > IMAGE_DIRECTORY_ENTRY_IMPORT && dirs[IMAGE_DIRECTORY_ENTRY_IMPORT].VirtualAddress != 0)
                {
                    long pos = RvaToOffset(dirs[IMAGE_DIRECTORY_ENTRY_IMPORT].VirtualAddress);
                    while (pos >= 0 && pos + 20 <= fs.Length)
                    {
                        fs.Position = pos;
                        uint lookup = r.ReadUInt32();
                        r.ReadBytes(8); // TimeDateStamp, ForwarderChain
                        uint name = r.ReadUInt32(), thunk = r.ReadUInt32();
                        if (lookup == 0 && name == 0 && thunk == 0)
                            break;
                        long noff = RvaToOffset(name);
                        if (noff >= 0)
                        {
                            fs.Position = noff;
                            ImportedModules.Add(ReadAsciiz(r));
                        }
                        pos += 20;
                    }
                }
            }
        }

        private static IMAGE_DATA_DIRECTORY[] ReadDirectories(BinaryReader r)
        {
            uint n = Math.Min(r.ReadUInt32(), 16);
            IMAGE_DATA_DIRECTORY[] d = new IMAGE_DATA_DIRECTORY[n];
            for (int i = 0; i < n; i++)
            {
                d[i].VirtualAddress = r.ReadUInt32();
                d[i].Size = r.ReadUInt32();
            }
            return d;
        }

        /// <summary>
        /// The file offset of a relative virtual address, through the section that holds it; -1
        /// when no section does.
        /// </summary>
        private long RvaToOffset(uint rva)
        {
            foreach (IMAGE_SECTION_HEADER s in Sections)
            {
                uint size = Math.Max(s.VirtualSize, s.SizeOfRawData);
                if (rva >= s.VirtualAddress && rva < s.VirtualAddress + size)
                    return rva - s.VirtualAddress + s.PointerToRawData;
            }
            return -1;
        }

        private static string ReadAsciiz(BinaryReader r)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < 256 && r.BaseStream.Position < r.BaseStream.Length; i++)
            {
                byte b = r.ReadByte();
                if (b == 0)
                    break;
                sb.Append((char)b);
            }
            return sb.ToString();
        }
    }
}
