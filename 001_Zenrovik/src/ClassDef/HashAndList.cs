using System.Collections.Generic;

namespace ClassDef
{
    /// <summary>
    /// One loop of points kept twice: as a set for lookups and as the ordered list.
    /// </summary>
    public class HashAndList<T>
    {
        public HashSet<T> hashTable;
        public List<T> list;

        public HashAndList(HashSet<T> _hashTable, List<T> _list)
        {
            hashTable = _hashTable;
            list = _list;
        }
    }
}
