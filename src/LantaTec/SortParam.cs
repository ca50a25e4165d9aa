/*
 * A sort option pairing an integer type with a display name; select starts false on construction.
 */
using System;

namespace LantaTec
{
    [System.Serializable]
    public class SortParam
    {
        public int type;
        public string name;
        public bool select;
        
        public SortParam(int _type,string _name)
        {
            type = _type;
            name = _name;
            select = false;
        }
    }
}
