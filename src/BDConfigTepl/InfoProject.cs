/*
 * Keeps a list of BDInfo entries in an ArrayList. It supports adding, clearing, counting, reading
 * by index, and sorting in place by each entry's CommentBase.Name.
 */
using System;
using System.Collections;

namespace BDConfigTepl
{
    [System.SerializableAttribute()]
    public class InfoProject
    {
        public InfoProject()
        {

        }

        public int AddInfo(BDInfo bdinfo)
        {
            // Returns the index at which the entry was stored.
            return BDsInfo.Add(bdinfo);
        }

        public void Clear()
        {
            BDsInfo.Clear();
        }

        public int Count
        {
            get { return BDsInfo.Count; }
        }

        public BDInfo this[int ind]
        {
            // An index outside 0..Count-1 throws ArgumentOutOfRangeException from the ArrayList.
            get { return (BDInfo)BDsInfo[ind]; }
        }

        public void sort()
        {
            BDsInfo.Sort(new BDInfoComparer());
        }

        private sealed class BDInfoComparer : IComparer
        {

            public int Compare(
                     object a, object b)
            {
                BDInfo c = a as BDInfo;
                BDInfo d = b as BDInfo;
                // The comparison depends on the current culture, and a null name sorts before any
                // other. A null entry, or one that is not a BDInfo, makes c or d null and throws
                // here.
                return string.Compare(c.CommentBase.Name, d.CommentBase.Name);
            }
        }

        ArrayList BDsInfo = new ArrayList();
    }
}
