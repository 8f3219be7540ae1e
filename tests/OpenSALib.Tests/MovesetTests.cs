/*
 * Builds moveset and ARC archive bytes in memory, writes them to temporary files where a path is
 * needed, and checks what Moveset and NodeFactory read back. The tests cover subaction fields,
 * article order, nested archive children and skipping entries not named data.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using BrawlLib.SSBB.ResourceNodes;
using OpenSALib;
using Xunit;

public class MovesetTests
{
    /// <summary>
    /// Writes v big-endian, as Moveset and NodeFactory read it.
    /// </summary>
    static void Set(byte[] b, int o, int v)
    {
        b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v;
    }

    //A moveset whose one data entry is named entryName: three subactions and, with articles, two static ones and an entry article
    static byte[] MovesetFile(String entryName, bool articles)
    {
        // With 0x100 at 4 and one entry, the data table sits at 0x120 and the strings at 0x128,
        // where entryName is copied; entry offset 0 puts the header at 0x20.
        byte[] f = new byte[0x200];
        Set(f, 4, 0x100);
        Set(f, 0xC, 1);
        // Records start at 0x20+0x70 = 0x90, and the words at 0x50 and 0x54 make 3 records, the
        // third with name offset 0.
        Set(f, 0x20, 0x70);
        Set(f, 0x50, 0x100);
        Set(f, 0x54, 0x10C);
        // Name offsets 0x98 and 0x9E point to 0xB8 and 0xBE, which hold Wait1 and Walk.
        f[0x90] = 5; f[0x91] = 0x40; Set(f, 0x94, 0x98);
        f[0x98] = 7; Set(f, 0x9C, 0x9E);
        Encoding.ASCII.GetBytes("Wait1\0Walk").CopyTo(f, 0xB8);
        if (articles)
        {
            // The word at 0x84 (header+0x64) is 0x88, leading to 0xA8: array offset 0x90 (0xB0 in
            // the file) and count 2, giving 0x300 and 0x310; the word at 0x88 (header+0x68) is
            // entry article 0x1C0.
            Set(f, 0x84, 0x88); Set(f, 0x88, 0x1C0);
            Set(f, 0xA8, 0x90); Set(f, 0xAC, 2); Set(f, 0xB0, 0x300); Set(f, 0xB4, 0x310);
        }
        Encoding.ASCII.GetBytes(entryName).CopyTo(f, 0x128);
        Set(f, 0, f.Length);
        return f;
    }

    static byte[] Arc(String name, params byte[][] entries)
    {
        // A 0x40 archive header, then for each entry a 0x20 header and data padded to 0x20 bytes.
        byte[] f = new byte[0x40 + entries.Sum(e => 0x20 + (e.Length + 0x1F & ~0x1F))];
        Encoding.ASCII.GetBytes("ARC").CopyTo(f, 0);
        Set(f, 4, 0x0101 << 16 | entries.Length);
        Encoding.ASCII.GetBytes(name).CopyTo(f, 0x10);
        for (int i = 0, o = 0x40; i < entries.Length; o += 0x20 + (entries[i++].Length + 0x1F & ~0x1F))
        {
            Set(f, o, i);
            Set(f, o + 4, entries[i].Length);
            entries[i].CopyTo(f, o + 0x20);
        }
        return f;
    }

    static String Write(byte[] file)
    {
        String path = Path.GetTempFileName();
        File.WriteAllBytes(path, file);
        return path;
    }

    [Fact]
    public void OpensAFighterFile()
    {
        // Needs Data/Events.txt beside the test binaries.
        Util.loadData();
        Assert.Equal("Subroutine", Util.EventNames[0x00070100]);
        Moveset m = new Moveset(Write(Arc("FitMario", MovesetFile("data", true), new byte[0x10])));
        Assert.Equal(new[] { "Wait1", "Walk", null }, m.SubactionFlags.Select(s => s.AnimationName));
        Assert.Equal(5, m.SubactionFlags[0].InTranslationTime);
        Assert.Equal(0x40, m.SubactionFlags[0].AnimationFlags);
        Assert.Equal(7, m.SubactionFlags[1].InTranslationTime);
        Assert.Equal(new[] { 0x300, 0x310, 0x1C0 }, m.Articles);
    }

    [Fact]
    public void OpensTheItemsAndIFMovesetOfCommon3()
    {
        // 0x21 bytes pad to 0x40, which checks that the later entries stay aligned.
        byte[] misc = new byte[0x21];
        ResourceNode node = NodeFactory.FromFile(null, Write(Arc("common3_en", misc, misc, misc, misc,
            Arc("ItmCommonParam", Arc("ItmBat", MovesetFile("data", true))), misc, Arc("IF", MovesetFile("data", false)))));
        Assert.StartsWith("common3", node.Name);
        Assert.Equal("ItmBat", node.Children[4].Children[0].Name);
        Moveset item = new Moveset(node.Children[4].Children[0].Children[0]);
        Assert.Equal(3, item.Articles.Count);
        Moveset ifMoveset = new Moveset(node.Children[6].Children[0]);
        Assert.Equal("Walk", ifMoveset.SubactionFlags[1].AnimationName);
        Assert.Empty(ifMoveset.Articles);
    }

    [Fact]
    public void AFileWithoutFighterDataHasNoSubactionsOrArticles()
    {
        Moveset m = new Moveset(Write(Arc("Fighter", MovesetFile("dataCommon", true))));
        Assert.Empty(m.SubactionFlags);
        Assert.Empty(m.Articles);
    }
}
