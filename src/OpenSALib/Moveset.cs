/*
 * Parses a moveset section from a resource node's bytes. Counts in the header locate the data
 * table and the string table, and the entry named data leads to a header holding subaction flag
 * records and article offsets. Words are read big-endian, and offsets taken from the file are
 * shifted by 0x20 before use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BrawlLib.SSBB.ResourceNodes;

namespace OpenSALib
{
    public class SubactionFlag
    {
        public byte InTranslationTime { get; set; }
        public byte AnimationFlags { get; set; }
        public String AnimationName { get; set; }
    }

    /// <summary>
    /// A Brawl moveset file; every offset in it counts from 0x20, the end of its header
    /// </summary>
    public class Moveset
    {
        public List<SubactionFlag> SubactionFlags { get; } = new List<SubactionFlag>();
        //Offsets of the article headers
        public List<int> Articles { get; } = new List<int>();

        public Moveset(String filename) : this(NodeFactory.FromFile(null, filename).Children[0])
        {
        }

        public Moveset(ResourceNode node)
        {
            byte[] d = node.Data;
            // Skips the 0x20 header, the block sized at 4 and the 4-byte words counted at 8.
            int dataTable = 0x20 + Int(d, 4) + Int(d, 8) * 4;
            // The entries counted at 0xC and 0x10 take 8 bytes each: an offset, then a name offset
            // into the strings that follow them.
            int strings = dataTable + (Int(d, 0xC) + Int(d, 0x10)) * 8;
            for (int i = 0; i < Int(d, 0xC); i++)
            {
                //Only the fighter header, named "data", holds subactions and articles
                if (Str(d, strings + Int(d, dataTable + i * 8 + 4)) != "data")
                    continue;
                int header = 0x20 + Int(d, dataTable + i * 8);
                int flags = 0x20 + Int(d, header);
                // The gap between the offsets at +0x30 and +0x34, in 4-byte units, is the record
                // count; 0x100 to 0x10C gives 3.
                int count = (Int(d, header + 0x34) - Int(d, header + 0x30)) / 4;
                for (int j = 0; j < count; j++)
                {
                    // Each record is 8 bytes, and a name offset of 0 means no animation name.
                    int name = Int(d, flags + j * 8 + 4);
                    SubactionFlags.Add(new SubactionFlag
                    {
                        InTranslationTime = d[flags + j * 8],
                        AnimationFlags = d[flags + j * 8 + 1],
                        AnimationName = name == 0 ? null : Str(d, 0x20 + name)
                    });
                }
                // Static articles come from an array offset and a count found here, and are added
                // before the one at +0x68.
                int statics = Int(d, header + 0x64);
                if (statics != 0)
                    for (int j = 0; j < Int(d, 0x20 + statics + 4); j++)
                        Articles.Add(Int(d, 0x20 + Int(d, 0x20 + statics) + j * 4));
                int entry = Int(d, header + 0x68);
                if (entry != 0)
                    Articles.Add(entry);
            }
        }

        static int Int(byte[] d, int o)
        {
            return d[o] << 24 | d[o + 1] << 16 | d[o + 2] << 8 | d[o + 3];
        }

        static String Str(byte[] d, int o)
        {
            return Encoding.ASCII.GetString(d, o, Array.IndexOf(d, (byte)0, o) - o);
        }
    }
}
