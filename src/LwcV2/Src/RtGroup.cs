/*
 * Keeps routing groups, each a fixed array of nine GrpMem slots plus a count of how many leading
 * slots are in use. GrpList finds a group by using grpno - 1 as its list index and never consults
 * No, so groups must be added in number order from 1 for the member methods to reach the right
 * group. Members are appended after the used range and removed by shifting later members down, so
 * used members stay contiguous.
 */
using System;
using System.Collections.Generic;

namespace LwcV2
{
    //ルーティンググループクラス
    class RtGroup
    {
        private byte grpno;		//グループ番号
        private byte numOfmem;	//ルーティンググループメンバー数
        private GrpMem[] grpmem;	//メンバー構成

        //プロパティ
        public byte No
        {
            get { return grpno; }
            set { grpno = value; }
        }
        public byte NumOfmem
        {
            get { return numOfmem; }
            set { numOfmem = value; }
        }
        public GrpMem[] Member
        {
            get { return grpmem; }
            set { grpmem = value; }
        }

        /// <summary>
        /// Presets all nine members to the empty marker (uid, slot and ch 0xff, rtno 0). NumOfmem
        /// starts at its default of 0.
        /// </summary>
        private void RtGroupCommon()
        {
            grpmem = new GrpMem[9];

            for (byte i = 0; i < 9; i++)
            {
                grpmem[i] = new GrpMem();
                grpmem[i].uid = 0xff;
                grpmem[i].slot = 0xff;
                grpmem[i].ch = 0xff;
                grpmem[i].rtno = 0;
            }
        }
        public RtGroup(byte grpno)
        {
            this.grpno = grpno;
            RtGroupCommon();
        }

        public RtGroup()
        {
            grpno = 0;
            RtGroupCommon();
        }

    } ;

    //ルーティンググループリストのクラス
    class GrpList
    {
        private List<RtGroup> grps;	//ルーティンググループリスト

        public void Clear()
        {
            grps.Clear();
        }

        //ルーティンググループリストにルーティンググループを追加
        public void Add(RtGroup grp)
        {
            grps.Add(grp);
        }

        //ルーティンググループリストにルーティンググループを追加
        public void Add(byte grpno)
        {
            RtGroup grp = new RtGroup(grpno);

            grps.Add(grp);
        }

        //ルーティンググループリストから、ルーティンググループを削除
        public void Remove(RtGroup grp)
        {
            grps.Remove(grp);
        }

        /// <summary>
        /// Removing a group shifts the list positions of later groups, which changes what grpno - 1
        /// selects in the member methods.
        /// </summary>
        public void Remove(byte grpno)
        {
            foreach (RtGroup grp in grps)
            {
                if (grp.No == grpno)
                {
                    grps.Remove(grp);
                    break;
                }
            }
        }

        //　　グループにメンバー追加
        public int AddGrpMember(byte grpno, byte uid, byte s, byte ch, int rtno)
        {
            // Returns 1 on success, -1 when the group already has nine members, -2 for group 0 and
            // -3 for numbers above 12. A grpno from 1 to 12 that lies beyond the list length makes
            // the indexer throw ArgumentOutOfRangeException.
            if (grpno == 0)
            {
                return -2;
            }
            if (grpno > 12)
            {
                return -3;
            }

            int mem;
            mem = grpno - 1;
            byte num = grps[mem].NumOfmem;

            if (num < 9)
            {
                grps[mem].Member[num].uid = uid;
                grps[mem].Member[num].slot = s;
                grps[mem].Member[num].ch = ch;
                grps[mem].Member[num].rtno = rtno;
                grps[mem].NumOfmem++;
                return 1;		//正常
            }
            else
            {    //グループ最大数
                return -1;		//追加できない
            }
        }

        //　　グループからメンバー削除
        public int DelGrpMember(byte grpno, byte uid, byte s, byte ch)
        {
            // grpno is not range-checked here, so it must index an existing group. Returns -2 when
            // no member matches uid, slot and ch; for an empty group delptr stays 0, which equals
            // the count. Returns 1 after removing the first match.
            int mem;
            byte delptr = 0;
            mem = grpno - 1;
            if (grps[mem].NumOfmem > 0)
            {
                do
                {
                    if ((grps[mem].Member[delptr].uid == uid) && (grps[mem].Member[delptr].slot == s) && (grps[mem].Member[delptr].ch == ch))
                        break;
                    delptr++;
                } while (delptr < grps[mem].NumOfmem);
            }

            if (delptr == grps[mem].NumOfmem)
            {	//見つからない
                return -2;
            }

            delptr++;

            // Example: with members A, B, C, deleting B stops the search at 1. delptr becomes 2, C
            // is copied into index 1, then index 2 gets uid 255 and the count drops to 2. Only uid
            // is reset in the freed slot.
            if (delptr < grps[mem].NumOfmem)
            {
                do
                {
                    grps[mem].Member[delptr - 1].uid = grps[mem].Member[delptr].uid;
                    grps[mem].Member[delptr - 1].slot = grps[mem].Member[delptr].slot;
                    grps[mem].Member[delptr - 1].ch = grps[mem].Member[delptr].ch;
                    grps[mem].Member[delptr - 1].rtno = grps[mem].Member[delptr].rtno;
                    delptr++;
                } while (delptr < grps[mem].NumOfmem);
            }
            grps[mem].Member[grps[mem].NumOfmem - 1].uid = 255;
            grps[mem].NumOfmem--;
            return 1;			//正常
        }
        //　　グループメンバ数を０に
        public void GrpMemberNumZero(byte grpno)
        {
            // Only the count is cleared, and old member data stays until AddGrpMember overwrites
            // it. A grpno with no list index is ignored by catching the indexer's exception.
            try
            {
                grps[grpno - 1].NumOfmem = 0;
            }
            catch (ArgumentOutOfRangeException)
            {
            }
        }
        //　　指定グループのメンバ数
        public byte NumOfMemberOfTheGroup(byte grpno)
        {
            // Unlike GrpMemberNumZero, this throws for a grpno outside the list.
            byte num = grps[grpno - 1].NumOfmem;
            return (num);
        }


        //ルーティンググループリストから、ルーティンググループを取得
        public List<RtGroup> Grps
        {
            get { return grps; }
        }

        public GrpList()
        {
            grps = new List<RtGroup>();
        }
    }
}
