/*
 * Loads event names once, from lines holding an 8-digit hex id, one separator character and the
 * name; a repeated id keeps its last name.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace OpenSALib
{
    public static class Util
    {
        //Event names by id, from Data/Events.txt beside the program
        public static Dictionary<uint, String> EventNames;

        public static void loadData()
        {
            if (EventNames != null)
                return;
            // Filling a local dictionary first means a failed read leaves EventNames null, so a
            // later call tries again.
            Dictionary<uint, String> names = new Dictionary<uint, String>();
            foreach (String line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Events.txt")))
                names[Convert.ToUInt32(line.Substring(0, 8), 16)] = line.Substring(9);
            EventNames = names;
        }
    }
}
