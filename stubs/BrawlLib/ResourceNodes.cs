// Stand-in for BrawlLib, which no package registry serves: it reads uncompressed ARC archives (.pac)
// into a tree of nodes, with only the members that OpenSA2 and OpenSALib call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace BrawlLib.SSBB.ResourceNodes
{
    public class ResourceNode
    {
        public String Name { get; set; }
        public List<ResourceNode> Children { get; } = new List<ResourceNode>();
        public byte[] Data { get; set; }
    }

    public static class NodeFactory
    {
        public static ResourceNode FromFile(ResourceNode parent, String path)
        {
            ResourceNode node = FromData(File.ReadAllBytes(path));
            if (node != null && parent != null)
                parent.Children.Add(node);
            return node;
        }

        //An ARC archive becomes a node with its entries as children, or null for any other data
        static ResourceNode FromData(byte[] d)
        {
            if (d.Length < 0x40 || Encoding.ASCII.GetString(d, 0, 4) != "ARC\0")
                return null;
            ResourceNode node = new ResourceNode { Name = Encoding.ASCII.GetString(d, 0x10, 48).Split('\0')[0], Data = d };
            for (int i = 0, o = 0x40; i < (d[6] << 8 | d[7]); i++)
            {
                byte[] data = new byte[d[o + 4] << 24 | d[o + 5] << 16 | d[o + 6] << 8 | d[o + 7]];
                Array.Copy(d, o + 0x20, data, 0, data.Length);
                node.Children.Add(FromData(data) ?? new ResourceNode { Name = "MiscData[" + (d[o + 2] << 8 | d[o + 3]) + "]", Data = data });
                o = (o + 0x20 + data.Length + 0x1F) & ~0x1F;
            }
            return node;
        }
    }
}
