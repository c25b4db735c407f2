/*
 * Defines ZhanYiPro, a plain holder of three settable ints: Index, CfgId and GroupId.
 */
using System;
using Assets.Scripts.Chapter;

namespace Assets.Scripts.Chapter
{
    public class ZhanYiPro
    {
        public int Index
        {
            get;
            set;
        }

        public int CfgId
        {
            get;
            set;
        }

        public int GroupId
        {
            get;
            set;
        }
    }
}
