/*
 * Models a device's configuration. LwbUnit holds one device's identity and version bytes, a list
 * of CcsBox entries and one Module per slot, and LwbList keeps the devices. SetNos must run before
 * InitUnitConfig, because InitUnitConfig writes into the module array that SetNos allocates.
 * InitUnitConfig sizes each Module's arrays from the module id and channel count. Arrays that do
 * not apply to that id are left null.
 */
using System;
using System.Collections.Generic;
namespace LwcV2
{   //Lwb定義文モジュール  task 2014/03/13
    /// <summary>
    /// Per-slot definition data filled by InitUnitConfig. Which arrays get allocated depends on
    /// type, so grp_exslt_dir, gain_bxi, intcmGain, intcmRtno, bxodr and their T partners can be
    /// null and must be checked before use.
    /// </summary>
    public class Module
    {
        public byte type;
        public byte chnum;
        public byte ver;
        /// <summary>
        /// Holds chnum * 2 entries for type 13 and chnum entries otherwise. InitUnitConfig sets
        /// only the first chnum entries to empty strings, so any further entries stay null.
        /// </summary>
        public String[] name;
        public byte[] grp_exslt_dir;
        // ルーティング番号(出力グループ番号 表示)
        public Int32[] rtno;
        //task add start  20150428  ccs定義文が消去されない
        public byte ptm_emp_pow_bxt;		//	ＴＤ空出力		
        public byte pad_src_trm_nob;		//	ヘッドアンプ終端			
        public byte lmt_err_typ_rmt;		//	リミッタ特性			
        public byte[] gain_bxi;             //	レイヤゲイン		task 2014/1/11
        public Int32[] intcmRtno;           //割り込みルーティング番号(機器本体に登録されていない)
        public Byte[] intcmGain;			// 割り込みゲイン
        public Byte[] peak;                 // ピークレべル
        public Byte[] bxodr;                //ボックス出力順序
        public Int32 vsbp;                  //ループバック
        //task 2014/04/03
        //比較用
        public Int32[] rtnoT;
        /// <summary>
        /// Partners of the fields above, used for comparison. InitUnitConfig allocates them with
        /// the same lengths as their originals but does not fill them.
        /// </summary>
        public byte[] gain_bxiT;
        public byte[] intcmGainT;
        public Int32[] intcmRtnoT;
        public byte[] grp_exslt_dirT;
        public String[] nameT;
        public byte ptm_emp_pow_bxtT;
        public byte pad_src_trm_nobT;
        public byte lmt_err_typT;
        //task add end  20150428  ccs定義文が消去されない
    }

    //ルーティンググループメンバー構成  task 2014/03/19
    class GrpMem
    {
        /// <summary>
        /// RtGroup marks an unused member slot by setting uid, slot and ch all to 0xff.
        /// </summary>
        public Byte uid;
        public Byte slot;
        public Byte ch;
        public Int32 rtno;
    };

    //LWB構成、機器構成ウィンドウに対応
    public class LwbUnit
    {
        private string type;     //LWB型名
        private byte id;			//LWB機器ＩＤ
        private string name;     //LWB機器名
        private string nameT;    // task for file cp
        private byte nos;		//スロット数
        private byte fver;		//Fronticバージョン
        private byte esver;		//外部SRAMバージョン
        private byte pwver;		//消音部バージョン
        private byte sver_maj;	//ソフトウェアバージョン メジャー task add 20151225
        private byte sver_mid;	//ソフトウェアバージョン マイナー
        private byte sver_min;	//ソフトウェアバージョン マイナー
        private byte sver_der;  //ソフトウェアバージョン デリバッド
        /// <summary>
        /// The @ prefix is needed because lock is a C# keyword.
        /// </summary>
        private bool @lock;      //本体ロックオン
        private byte serial;	 //シリアル番号
        private byte e2mask;     //本体e2pからコピーしたデータにマジックナンバーが入っていたかどうか
        private Int32 fdrthr;		//フェーダースレースホールド 0.1dB単位 task add 20140326
        private Int32 monthr;		//スピーカーモニタ－リターンスレースホールド 0.1dB単位 task add 20140326
        private Module[] module;	//Lwb定義モジュールへの参照
        /// <summary>
        /// Both constructors create this list empty, so the box methods never see it null.
        /// </summary>
        private List<CcsBox> boxes;	//ＬＷＢボックス

        public string Type      //LWB型名
        {
            get { return type; }
            set { type = value; }
        }
        public byte Id			//ＬＷＢＩＤ
        {
            get { return id; }
            set { id = value; }
        }
        public string Name      //LWB機器名
        {
            get { return name; }
            set { name = value; }
        }

        // task add start  20140708
        public string NameT
        {
            get { return nameT; }
            set { nameT = value; }
        }
        // task add en  20140708

        public byte Nos			//スロット数
        {
            get { return nos; }
            set { nos = value; }
        }
        public byte Fver		//Fronticバージョン
        {
            get { return fver; }
            set { fver = value; }
        }
        public byte ESver		//外部SRAMバージョン
        {
            get { return esver; }
            set { esver = value; }
        }
        public byte PWver		//消音部バージョン
        {
            get { return pwver; }
            set { pwver = value; }
        }
        public byte SverMaj		//ソフトウェアメジャーバージョン
        {
            get { return sver_maj; }
            set { sver_maj = value; }
        }
        public byte SverMid		//ソフトウェアマイナーバージョン
        {
            get { return sver_mid; }
            set { sver_mid = value; }
        }
        public byte SverMin		//ソフトウェアマイナーバージョン
        {
            get { return sver_min; }
            set { sver_min = value; }
        }
        public byte SverDer     //ソフトウェアデリバッドバージョン
        {
            get { return sver_der; }
            set { sver_der = value; }
        }
        public Module[] LwbMod //Lwb定義モジュールへの参照
        {
            get { return module; }
            set { module = value; }
        }

        public bool Lock        //本体ロックオン
        {
            get { return @lock; }
            set { @lock = value; }
        }
        public byte Serial		//シリアル番号
        {
            get { return serial; }
            set { serial = value; }
        }
        public byte E2Mask     //本体e2pからコピーしたデータにマジックナンバーが入っていたかどうか
        {
            get { return e2mask; }
            set { e2mask = value; }
        }

        public Int32 FdrThr		//フェーダースレースホールド 0.1dB単位 task add 20140326
        {
            get { return fdrthr; }
            set { fdrthr = value; }
        }
        public Int32 MonThr		//スピーカーモニタ－リターンスレースホールド 0.1dB単位 task add 20140326
        {
            get { return monthr; }
            set { monthr = value; }
        }

        //LWBボックスリストから、LWBボックスをクリアします
        public void Clear()
        {
            this.boxes.Clear();
        }
        //LWBボックスをリストに追加
        public void Add(CcsBox box)
        {
            boxes.Add(box);
        }

        //LWBボックスをリストに追加
        public void Add(byte type, byte id, byte slt, byte bcch)
        {
            CcsBox box = new CcsBox(type, id, slt, bcch);

            boxes.Add(box);
        }
        //LWBボックスをリストから削除
        public void Remove(CcsBox box)
        {
            boxes.Remove(box);
        }
        //LWBボックスをリストから削除
        public void Remove(byte type, byte id)
        {
            // Removes only the first box matching both type and id. The break is required, because
            // continuing a foreach after the list changes makes the enumerator throw
            // InvalidOperationException. If nothing matches, the list is left unchanged.
            foreach (CcsBox b in boxes)
            {
                if ((b.Type == type) && (b.Id == id))
                {
                    boxes.Remove(b);
                    break;
                }
            }
        }

        //ボックス定義情報の取得 task 2014/03/13
        public void InitUnitConfig(byte s, byte mid, byte chnum)
        {
            // Precondition: SetNos has run and s is below nos; otherwise module is null or the
            // index is out of range. Any Module already in slot s is replaced by a fresh one, so
            // its data is lost.
            if (this.module[s] != null)
            {
                this.module[s] = null;
            }
            module[s] = new Module();
            module[s].type = mid;
            module[s].chnum = chnum;
            module[s].ver = 0x00;
            if (mid == 13) //LMS-208(D)
            {
                module[s].name = new System.String[chnum * 2];
                module[s].nameT = new System.String[chnum * 2]; //task for file cp
            }
            else
            {
                module[s].name = new System.String[chnum];
                module[s].nameT = new System.String[chnum];//task for file cp
            }
            module[s].rtno = new Int32[chnum];
            module[s].rtnoT = new Int32[chnum];	//task for file cp
            module[s].peak = new byte[chnum];
            module[s].vsbp = 0;

            // Type 0x16 gets a 9-byte grp_exslt_dir whatever chnum is, plus a four-entry bxodr
            // preset to 0xff. Types that match none of these branches keep grp_exslt_dir null.
            if (mid == 0x16)  //LMA-80R
            {
                module[s].grp_exslt_dir = new System.Byte[9];
                module[s].grp_exslt_dirT = new System.Byte[9];//task for file cp
                module[s].bxodr = new System.Byte[] { 0xff, 0xff, 0xff, 0xff };
            }
            else if ((mid == 0x01) || (mid == 0x02) || (mid == 0x04) || (mid == 0x06) || (mid == 0x0C) || (mid == 0x0D) || (mid == 0x18))
            //LMS-202D,LMS-202A,LMS-102A,LMS-102D,LMA-120,LMS-208(D),LMA-240
            {
                module[s].grp_exslt_dir = new System.Byte[chnum];
                module[s].grp_exslt_dirT = new System.Byte[chnum];//task for file cp
            }
            else if ((mid == 0x07) || (mid == 0x17))
            //LMS-204D ,LMA-80RR5
            {
                // Halves the channel count, e.g. chnum 8 gives 4 bytes. Integer division
                // truncates, so chnum 5 gives 2.
                module[s].grp_exslt_dir = new System.Byte[chnum / 2];
                module[s].grp_exslt_dirT = new System.Byte[chnum / 2];//task for file cp
            }

            int i;
            // The loop stops at chnum, so for type 13 the second half of name stays null, and
            // nameT is never filled here.
            for (i = 0; i < chnum; i++)
            {
                module[s].name[i] = "";
                module[s].rtno[i] = 0;
            }

            // Only types 0x06, 0x0C and 0x0D get the 18-entry interrupt gain and routing arrays;
            // for every other type they stay null.
            switch (mid)
            {
                case 0x06:
                case 0x0C:
                case 0x0D:
                    module[s].intcmGain = new byte[18];
                    module[s].intcmGainT = new byte[18];//task for file cp
                    module[s].intcmRtno = new Int32[18];
                    module[s].intcmRtnoT = new Int32[18];	//task for file cp
                    break;
            }

            // gain_bxi is chnum bytes for type 0x01 and 4 bytes for 0x16. Other types leave it
            // null.
            if (mid == 0x01)        //LMS-202D
            {
                module[s].gain_bxi = new byte[chnum];
                module[s].gain_bxiT = new byte[chnum]; //task for file cp
            }
            else if (mid == 0x16)
            {
                module[s].gain_bxi = new byte[4];
                module[s].gain_bxiT = new byte[4];//task for file cp
            }
        }

        /// <summary>
        /// Replaces module with nos null entries, discarding every Module defined earlier.
        /// InitUnitConfig then has to be called for each slot to fill it.
        /// </summary>
        public void SetNos(byte nos)
        {
            this.nos = nos;
            module = new Module[nos];
        }

        //LWBボックスリストの取得
        public List<CcsBox> Boxes
        {
            get { return boxes; }
        }
        //LWBボックス数の取得
        public byte bNum
        {
            // Count is cast to byte, so only its low 8 bits remain; 256 boxes read as 0. The
            // setter does nothing, so the count changes only through Add, Remove and Clear.
            get
            {
                return (byte)this.boxes.Count;
            }
            set
            {
            }
        }


        public LwbUnit(string type, byte id)	//コンストラクタ
        {
            this.type = type;
            this.id = id;
            boxes = new List<CcsBox>();
        }
        /// <summary>
        /// A default unit has an empty type and id 255, and module stays null until SetNos runs.
        /// </summary>
        public LwbUnit()
        {
            type = "";
            id = 255;
            boxes = new List<CcsBox>();
        }
    };

    //機器構成リストのクラス
    public class LwbList
    {
        private List<LwbUnit> units;	//機器構成ユニットリスト

        //機器構成リストから、機器構成ユニットをクリアします
        public void Clear()
        {
            units.Clear();
        }

        //機器番号idの機器が登録されているかどうかをチェック ccs取得、新規作成時にのみ使用
        public void Insert(string type, byte id)
        {
            // Keeps units in ascending id order by inserting before the first unit with a larger
            // id. Example: ids 1, 3, 5 plus a new id 4 stops at i = 2, giving 1, 3, 4, 5. An equal
            // id goes after the existing ones. If no larger id exists, including when the list is
            // empty, i ends equal to uNum and the unit is appended. The Add overloads append
            // without this ordering.
            LwbUnit unit = new LwbUnit(type, id);

            byte i;
            for (i = 0; i < uNum; i++)
            {
                if (id < units[i].Id)
                {
                    units.Insert(i, unit);
                    break;
                }
            }
            if (i == uNum)
            {
                units.Add(unit);
            }
        }

        //機器構成リストに機器构成ユニットを追加
        public void Add()
        {
            LwbUnit unit = new LwbUnit();

            units.Add(unit);
        }

        //機器構成リストに機器构成ユニットを追加
        public void Add(LwbUnit unit)
        {
            units.Add(unit);
        }

        //機器構成リストに機器构成ユニットを追加
        public void Add(string type, byte id)
        {
            LwbUnit unit = new LwbUnit(type, id);

            units.Add(unit);
        }

        //機器構成リストから、ユニットを削除
        public void Remove(LwbUnit unit)
        {
            units.Remove(unit);
        }
        //機器構成リストから、ユニットを削除
        public void Remove(string type, byte id)
        {
            // Uses the same first-match-and-break removal as LwbUnit.Remove by type and id.
            foreach (LwbUnit u in units)
            {
                if ((u.Type == type) && (u.Id == id))
                {
                    units.Remove(u);
                    break;
                }
            }
        }
        //機器構成リストから、ユニットを取得
        public List<LwbUnit> Units
        {
            get { return units; }
        }

        //機器構成リストに登録されている機器数を取得
        public byte uNum
        {
            get
            {
                // Uses the same low-8-bit cast as bNum. Insert's byte counter is compared against
                // this value.
                return (byte)this.units.Count;
            }
        }

        public LwbList()
        {
            units = new List<LwbUnit>();
        }
    }
}
