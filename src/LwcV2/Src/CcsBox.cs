/*
 * Holds one box's settings as pairs of arrays, a stored copy and a T copy of edit values;
 * RenameBox always writes the T copy and the stored one only when mode is non-zero. Construction
 * gives ten name, routing, group and gain slots and 72 intercom routing and gain slots, with names
 * empty and gains 101. Array properties hand out the arrays themselves, so callers change their
 * contents in place.
 */
using System;
namespace LwcV2
{
    //ＬＷＢボックス (commentary 1, remote 2, audio 4)
    public class CcsBox
    {
        private byte type;      //ボックス種別
        private byte id;        //ボックスＩＤ
        private byte slt;       //ホストLMA-80Rのスロット
        /// <summary>
        /// E.g. 0x24 gives 2 in the upper nibble and 4 in the lower.
        /// </summary>
        private byte chnum;     //上位 intercom/出力数, 下位 入力数
        private byte rev;       //リビジョン
        private bool nofdr;     //フェーダーなし
        private byte pad;       //パッド (ch毎のビット)
        private String[] name, nameT;
        private Int32[] rtno, rtnoT, intcmRtno, intcmRtnoT;
        private byte[] grp, grpT, gain, gainT, intcmGain, intcmGainT;

        public byte Type { get { return type; } set { type = value; } }
        public byte Id { get { return id; } set { id = value; } }
        public byte Slt { get { return slt; } set { slt = value; } }
        public byte ChNum { get { return chnum; } set { chnum = value; } }
        public byte Rev { get { return rev; } set { rev = value; } }
        public bool NoFdr { get { return nofdr; } set { nofdr = value; } }
        public byte Pad { get { return pad; } set { pad = value; } }
        /// <summary>
        /// Getters return the stored arrays, not copies, so writes through them change this box.
        /// </summary>
        public String[] Name { get { return name; } }
        public String[] NameT { get { return nameT; } }
        public Int32[] RtNo { get { return rtno; } }
        public Int32[] RtNoT { get { return rtnoT; } }
        public byte[] Grp { get { return grp; } }
        public byte[] GrpT { get { return grpT; } }
        public Int32[] IntCmRtNo { get { return intcmRtno; } }
        public Int32[] IntCmRtNoT { get { return intcmRtnoT; } }
        public byte[] Gain { get { return gain; } }
        public byte[] GainT { get { return gainT; } }
        public byte[] IntCmGain { get { return intcmGain; } }
        public byte[] IntCmGainT { get { return intcmGainT; } }

        //mode 0: 編集値のみ, それ以外: 確定値も
        public void RenameBox(byte ch, ref string name, int mode)
        {
            // ch must be below 10, or the array access throws.
            nameT[ch] = name;
            if (mode != 0) this.name[ch] = name;
        }
        public string ReadBoxName(byte ch)
        {
            // A null slot reads as an empty string.
            return name[ch] ?? "";
        }

        /// <summary>
        /// this() runs first, so the arrays exist before the fields are set; bcch is stored as
        /// chnum.
        /// </summary>
        public CcsBox(byte type, byte id, byte slt, byte bcch) : this()
        {
            this.type = type;
            this.id = id;
            this.slt = slt;
            this.chnum = bcch;
        }
        public CcsBox()
        {
            name = new String[10]; nameT = new String[10];
            for (int i = 0; i < 10; i++) { name[i] = ""; nameT[i] = ""; }
            rtno = new Int32[10]; rtnoT = new Int32[10];
            grp = new byte[10]; grpT = new byte[10];
            intcmRtno = new Int32[72]; intcmRtnoT = new Int32[72];
            gain = new byte[10]; gainT = new byte[10];
            // Every channel gain starts at 101 in both copies; intercom gains stay 0.
            for (int i = 0; i < 10; i++) { gain[i] = 101; gainT[i] = 101; }
            intcmGain = new byte[72]; intcmGainT = new byte[72];
        }
    }

    public enum disp_param { DISP_PARAM_ROUTING, DISP_PARAM_LINE_SELECTOR, KEEP_CURRENT_DISP }
}
