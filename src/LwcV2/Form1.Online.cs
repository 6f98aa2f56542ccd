/*
 * Talks to the connected units over serialPort1 with a one-line request and reply protocol, and
 * keeps LWBs and sysParams in step with them. DevRequest is the single request path. Readers send
 * SYS, UNIT, MOD or BOX and parse the space-separated fields into the model. Writers send WUNIT,
 * WMOD or WSYS and reload the reply. Reconnect reads the whole system and sets Mode and SysSts.
 * timer1 then polls once a second in SysSts 3 or steps the boot loader and update states, while
 * rxPump passes raw port text to Form9. A request that gets no reply goes through PortError to
 * GoOffline.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace LwcV2
{
    //機器との通信: 接続, ポーリング, アラーム, HA, 設定, ファームウェア更新
    public partial class Form1
    {
        /// <summary>
        /// Ticks once a second. timer1_Tick uses it both for polling and for stepping the boot
        /// loader and update states, and GoOffline stops it.
        /// </summary>
        Timer timer1 = new Timer { Interval = 1000 };

        public bool CheckAndGetBusy(bool get)
        {
            // True while a request is running (MainBusy), or in the boot loader or update states
            // (16 and 20..25 are all at least 15). Also true while a port-error dialog is still
            // waiting for OK (RcvCmplt false).
            return MainBusy || SysSts >= 15 || !RcvCmplt;
        }

        //要求を1行送り応答を読む. 1: OK (reply = フィールド), -n: NG n, -1: 応答なし (ポートエラー)
        public int DevRequest(string req, out string[] reply)
        {
            reply = null;
            string line = null;
            // MainBusy keeps timer1_Tick from starting a POLL during this exchange; finally clears
            // it even when the read fails.
            MainBusy = true;
            try
            {
                // Drops stale bytes, such as a late reply to an earlier timed-out request, so
                // ReadLine returns the answer to this request.
                serialPort1.DiscardInBuffer();
                serialPort1.Write(req + "\r\n");
                // ReadLine waits up to ReadTimeout (2000 ms, set at connect) for CRLF. Timeout,
                // port and closed-port exceptions leave line null.
                line = serialPort1.ReadLine();
            }
            catch (Exception e) when (e is TimeoutException || e is IOException || e is InvalidOperationException) { }
            finally { MainBusy = false; }
            if (line == null)
            {
                // PortError has already taken the link offline and shown the error, so callers
                // only pass -1 on.
                PortError();
                return -1;
            }
            string[] t = line.Trim().Split(' ');
            // An error reply is "NG n": "NG 16" gives -16, which Reconnect treats as boot loader
            // mode. For an OK reply the first token is dropped, so reply[0] is the first data
            // field.
            if (t[0] == "NG") return -int.Parse(t[1]);
            reply = t.Skip(1).ToArray();
            return 1;
        }

        //応答なし: オフラインにしてエラーダイアログ (OK で RcvCmplt = true)
        void PortError()
        {
            // Goes offline first so the timers stop and no further request goes out while the
            // dialog is open. RcvCmplt false then makes CheckAndGetBusy report busy.
            GoOffline();
            RcvCmplt = false;
            ShowForm5(ConstData.portComErrMsgs[4], InSqar(serialPort1.PortName), "F", SystemIcons.Error);
        }

        void ShowForm5(string mainMsg, string suppMsg, string tag, Icon icon)
        {
            Form5 f = new Form5();
            f.LocChgdByFrm1 = true;
            f.Location = frm5Pt;
            f.LocChgdByFrm1 = false;
            f.makeNewDialog(mainMsg, suppMsg, tag, 0, AppNameWarning, icon.ToBitmap());
            // Shown non-modal, so the call returns at once and several dialogs can be open
            // together.
            f.Show(this);
        }

        //テキスト項目: UTF-8 をパーセント符号化
        static string Enc(string s)
        {
            StringBuilder sb = new StringBuilder();
            // Printable ASCII from '!' to '~' passes through, except '%' and ','. Every other
            // byte, space included, becomes %XX, so a name can't split a space-separated field or
            // the comma-joined name list. "Mic 1" gives "Mic%201", "é" gives "%C3%A9", and null
            // gives "".
            foreach (byte b in Encoding.UTF8.GetBytes(s ?? ""))
                sb.Append(b > 0x20 && b < 0x7F && b != '%' && b != ',' ? ((char)b).ToString() : "%" + b.ToString("X2"));
            return sb.ToString();
        }

        static string DecText(string tok)
        {
            // Drops the first character, the '=' that Names puts in front of a text field, then
            // undoes the %XX escapes as UTF-8.
            return Uri.UnescapeDataString(tok.Substring(1));
        }

        //リスト項目を配列へ ("-" は空)
        static void Ld<T>(T[] dst, string tok)
        {
            // "-" is what ListStr sends for an empty or missing list; the target array is then
            // left as it is.
            if (dst == null || tok == "-") return;
            string[] v = tok.Split(',');
            // Copies only as many entries as both sides have. A short reply leaves the tail of dst
            // unchanged, and extra values are ignored.
            for (int i = 0; i < dst.Length && i < v.Length; i++) dst[i] = (T)Convert.ChangeType(v[i], typeof(T));
        }

        static void LdNames(string[] dst, string tok)
        {
            if (dst == null || tok == "-") return;
            // Substring(1) skips the '=' marker. Each name is unescaped on its own, which works
            // because Enc turns a comma inside a name into %2C.
            string[] v = tok.Substring(1).Split(',');
            for (int i = 0; i < dst.Length && i < v.Length; i++) dst[i] = Uri.UnescapeDataString(v[i]);
        }

        //MOD 応答: type chnum ver ptm pad lmt vsbp rtno grp gain icrt icgain bxodr names
        static void LdMod(Module m, string[] f, bool setT = true)
        {
            // f[0] (type) and f[1] (channel count) are not read here; ReadSystem hands them to
            // InitModule before calling this.
            m.ver = byte.Parse(f[2]);
            m.ptm_emp_pow_bxt = byte.Parse(f[3]);
            m.pad_src_trm_nob = byte.Parse(f[4]);
            m.lmt_err_typ_rmt = byte.Parse(f[5]);
            m.vsbp = int.Parse(f[6]);
            Ld(m.rtno, f[7]); Ld(m.grp_exslt_dir, f[8]); Ld(m.gain_bxi, f[9]);
            Ld(m.intcmRtno, f[10]); Ld(m.intcmGain, f[11]); Ld(m.bxodr, f[12]); LdNames(m.name, f[13]);
            // WriteRecord passes setT false, so a write reply updates the values without
            // SetModuleT.
            if (setT) SetModuleT(m);
        }

        //BOX 応答: type slot chnum rev pad nofdr rtno grp gain icrt icgain names
        static void LdBox(CcsBox b, string[] f, bool setT = true)
        {
            // f[0] type, f[1] slot and f[2] channel count are used by ReadSystem for u.Add, not
            // here.
            b.Rev = byte.Parse(f[3]);
            b.Pad = byte.Parse(f[4]);
            b.NoFdr = f[5] != "0";
            Ld(b.RtNo, f[6]); Ld(b.Grp, f[7]); Ld(b.Gain, f[8]);
            Ld(b.IntCmRtNo, f[9]); Ld(b.IntCmGain, f[10]); LdNames(b.Name, f[11]);
            if (setT) SetBoxT(b);
        }

        //UNIT 応答: type nos fver esver pwver smaj smid smin sder lock serial e2mask fdrthr monthr autono boxIds name
        static void LdUnit(LwbUnit u, string[] f)
        {
            // f[0], f[1], f[14] and f[15] are not read here; ReadSystem reads the type text, slot
            // count and auto-assign number itself.
            u.Fver = byte.Parse(f[2]); u.ESver = byte.Parse(f[3]); u.PWver = byte.Parse(f[4]);
            u.SverMaj = byte.Parse(f[5]); u.SverMid = byte.Parse(f[6]); u.SverMin = byte.Parse(f[7]); u.SverDer = byte.Parse(f[8]);
            u.Lock = f[9] != "0";
            u.Serial = byte.Parse(f[10]);
            u.E2Mask = byte.Parse(f[11]);
            u.FdrThr = int.Parse(f[12]);
            u.MonThr = int.Parse(f[13]);
            u.Name = u.NameT = DecText(f[16]);
        }

        //SYS 応答: pc ads loop clkMstr clkSrc fs lvlBM lvl ids
        void LdSys(string[] f)
        {
            // f[8], the unit id list, is not stored here; ReadSystem and RdSysSts read it
            // themselves.
            sysParams.PcConnectedUnit = byte.Parse(f[0]);
            ads.SverMaj = byte.Parse(f[1]);
            sysParams.LoopConnection = f[2] != "0";
            sysParams.ClkMstrUnit = byte.Parse(f[3]);
            sysParams.ClkSrc = byte.Parse(f[4]);
            sysParams.Fs = byte.Parse(f[5]);
            sysParams.lvlThrVariBM = byte.Parse(f[6]);
            Ld(sysParams.LvlThr, f[7]);
        }

        //全ユニットの UNIT を読み直し, 各ユニットに fld を適用
        int RdUnits(Action<LwbUnit, string[]> fld)
        {
            // Offline (Mode 0), nothing is sent and success is reported.
            if (Mode == 0) return 1;
            foreach (LwbUnit u in LWBs.Units)
            {
                string[] f;
                int r = DevRequest("UNIT " + u.Id, out f);
                // Stops at the first failing unit. Units before it keep the values already
                // applied.
                if (r != 1) return r;
                fld(u, f);
            }
            return 1;
        }

        public int ReadSerialSetting()
        {
            // Only field 10 of each UNIT reply is applied, though the whole record is read.
            return RdUnits((u, f) => u.Serial = byte.Parse(f[10]));
        }

        public int ReadE2MaskSetting()
        {
            return RdUnits((u, f) => u.E2Mask = byte.Parse(f[11]));
        }

        //unitCnt: ユニット数, uidBits: ユニットIDのビット
        public int RdSysSts(byte what, ref byte unitCnt, ref int uidBits)
        {
            string[] f;
            if (Mode == 0) return 1;
            int r = DevRequest("SYS", out f);
            if (r != 1) return r;
            int bits = 0;
            // Sets bit n for unit id n. Ids "0,2,3" give uidBits 13 (binary 1101) and unitCnt 3;
            // "-" gives 0 and 0.
            if (f[8] != "-")
                foreach (string s in f[8].Split(',')) bits |= 1 << int.Parse(s);
            // Both ref outputs are set before the unit reads, so they hold the SYS values even if
            // a UNIT request then fails.
            uidBits = bits;
            unitCnt = (byte)f[8].Split(',').Count(s => s != "-");
            return RdUnits((u, g) => { u.Lock = g[9] != "0"; u.Serial = byte.Parse(g[10]); u.E2Mask = byte.Parse(g[11]); });
        }

        public int RdClkSts()
        {
            string[] f;
            if (Mode == 0) return 1;
            int r = DevRequest("SYS", out f);
            if (r != 1) return r;
            // Only the clock fields 3..5 of SYS are applied.
            sysParams.ClkMstrUnit = byte.Parse(f[3]);
            sysParams.ClkSrc = byte.Parse(f[4]);
            sysParams.Fs = byte.Parse(f[5]);
            return 1;
        }

        public int RdExtraSts()
        {
            string[] f;
            if (Mode == 0) return 1;
            int r = DevRequest("SYS", out f);
            if (r != 1) return r;
            // Only fields 0..2 of SYS are applied.
            sysParams.LoopConnection = f[2] != "0";
            sysParams.PcConnectedUnit = byte.Parse(f[0]);
            ads.SverMaj = byte.Parse(f[1]);
            return 1;
        }

        //機器から構成全体を読み LWBs を作り直す
        int ReadSystem()
        {
            string[] f, g, m, b;
            int r = DevRequest("SYS", out f);
            if (r != 1) return r;
            // Builds into a new list and assigns LWBs only at the end. A failed request therefore
            // returns with the previous configuration in place.
            LwbList lst = new LwbList();
            // f[8] lists the unit ids comma-separated, in the order used for unitTplgyMap, or "-"
            // when there are none.
            string[] ids = f[8] == "-" ? new string[0] : f[8].Split(',');
            foreach (string s in ids)
            {
                byte id = byte.Parse(s);
                if ((r = DevRequest("UNIT " + id, out g)) != 1) return r;
                // g[0] is the unit type text. Insert adds the unit, which is then looked up again
                // by id.
                lst.Insert(DecText(g[0]), id);
                LwbUnit u = lst.Units.Find(x => x.Id == id);
                LdUnit(u, g);
                // The auto-assign number comes only from the PC-connected unit (SYS f[0]).
                if (id == byte.Parse(f[0])) AutoAssignNo = byte.Parse(g[14]);
                u.SetNos(byte.Parse(g[1]));
                for (byte sl = 0; sl < u.Nos; sl++)
                {
                    if ((r = DevRequest("MOD " + id + " " + sl, out m)) != 1) return r;
                    // InitModule gets the type and channel count before LdMod fills the module.
                    InitModule(u, sl, byte.Parse(m[0]), byte.Parse(m[1]));
                    LdMod(u.LwbMod[sl], m);
                    // Only type 22 modules have boxes. For them gain_bxi lists box ids, with 255
                    // for an empty position.
                    if (u.LwbMod[sl].type != 22) continue;
                    foreach (byte bx in u.LwbMod[sl].gain_bxi.Where(x => x != 255))
                    {
                        if ((r = DevRequest("BOX " + id + " " + bx, out b)) != 1) return r;
                        u.Add(byte.Parse(b[0]), bx, sl, byte.Parse(b[2]));
                        // u.Add appends, so the new box is the last one (index bNum - 1).
                        LdBox(u.Boxes[u.bNum - 1], b);
                    }
                }
            }
            // SYS fields are applied only after every unit read has succeeded.
            LdSys(f);
            arrowsDirMap = new byte[16];
            for (int i = 0; i < 16; i++)
            {
                // unitTplgyMap keeps the SYS id order and pads to 16 with 255. arrowsDirMap marks
                // a link after each unit but the last, and after the last one too when looped.
                // Three units give 1,1,0, or 1,1,1 with LoopConnection.
                unitTplgyMap[i] = i < ids.Length ? byte.Parse(ids[i]) : (byte)255;
                if (i < ids.Length - 1 || (i < ids.Length && sysParams.LoopConnection)) arrowsDirMap[i] = 1;
            }
            LWBs = lst;
            return 1;
        }

        private void menuOnlineConnect_Click(object sender, EventArgs e)
        {
            // Line ending and timeout must be set before any DevRequest, which depends on
            // ReadLine.
            serialPort1.NewLine = "\r\n";
            serialPort1.ReadTimeout = 2000;
            try
            {
                // An already open port is reused, so Connect also works as a fresh read.
                if (!serialPort1.IsOpen) serialPort1.Open();
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is InvalidOperationException)
            {
                // On failure the link state is not changed and no read is tried.
                ShowForm5(ConstData.portComErrMsgs[0], InSqar(serialPort1.PortName), "F", SystemIcons.Error);
                return;
            }
            Reconnect();
        }

        //接続時の読み込み: OK → オンライン (Mode 2, SysSts 3), NG 16 → ブートローダー (SysSts 16)
        void Reconnect()
        {
            // A -1 has already gone through PortError. Other NG codes go offline below without a
            // dialog.
            int r = ReadSystem();
            // NG 16 means the unit answered from its boot loader. No configuration is read and
            // Mode stays 0. rxPump starts so boot loader text reaches Form9.
            if (r == -16)
            {
                ChangeMode(0);
                SysSts = 16;
                timer1.Start();
                rxPump.Start();
                frm4.AddStatusComment("The unit is in boot loader mode: " + InSqar(serialPort1.PortName), 17, "Yellow", false);
                return;
            }
            if (r != 1)
            {
                GoOffline();
                return;
            }
            // fV is 1 when the PC-connected unit's firmware version is 330 or more, else 0.
            fV = (byte)(FirmwareVersion(255, sysParams.PcConnectedUnit) >= 330 ? 1 : 0);
            // Clears the removed-box flags that RaiseAlarm checks, plus the level meter and
            // selection (255 = none). Ids from the old configuration may no longer exist.
            boxRemovedFlag = new int[16];
            LvlUnit = LvlSlot = LvlCh = 255;
            SeldUnit = SeldSlot = SeldBoxIdx = 255;
            // RcvCmplt true and SysSts 3 together let timer1_Tick start polling.
            RcvCmplt = true;
            ChangeMode(2);
            SysSts = 3;
            timer1.Start();
            frm4.AddStatusComment("Online: " + InSqar(serialPort1.PortName) + InSqar("Units: " + LWBs.uNum), 17, "Whitesmoke");
            RefreshConfigViews();
        }

        private void menuOnlineDisconnect_Click(object sender, EventArgs e)
        {
            GoOffline();
            frm4.AddStatusComment("Offline", 17, "Whitesmoke");
        }

        //ポートを閉じてオフライン (構成は残す)
        void GoOffline()
        {
            // Both timers stop before the port closes, so no tick touches a closed port.
            timer1.Stop();
            rxPump.Stop();
            if (serialPort1.IsOpen) serialPort1.Close();
            ChangeMode(0);
            SysSts = 0;
            CloseRoutingWindow();
        }

        //SysSts 3: ポーリング, 16: ブートローダー, 20..25: ファームウェア更新 (firmUp は Form9 からの要求)
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Update running (20..25). While firmUp stays 1 nothing happens; any other value ends
            // the update and reads the system again. timer1 was stopped on entering 20 or 22, so
            // this runs only after Timer1_On restarts it.
            if (SysSts >= 20)
            {
                if (firmUp == 1) return;
                rxPump.Stop();
                firmUp = 0;
                StopPolling = false;
                Reconnect();
            }
            else if (SysSts == 16)
            {
                // In the boot loader, request 1 enters update state 22 and leaves rxPump running;
                // request 3 goes offline.
                if (firmUp == 1) { firmUp = 0; SysSts = 22; timer1.Stop(); }
                else if (firmUp == 3) { firmUp = 0; GoOffline(); }
            }
            else if (SysSts == 3)
            {
                // An update request moves to state 20. Polling and timer1 stop, and rxPump takes
                // over reading the port for Form9.
                if (firmUp == 1) { firmUp = 0; StopPolling = true; SysSts = 20; timer1.Stop(); rxPump.Start(); return; }
                firmUp = 0;
                // No POLL while another request is running or an error dialog is pending.
                if (!StopPolling && !MainBusy && RcvCmplt) Poll();
            }
        }

        //更新中の受信を Form9 へ: 偶数 SysSts は置き換え, 奇数は追加 (応答がひと区切りしてから渡す)
        Timer rxPump = new Timer { Interval = 50 };
        /// <summary>
        /// Gathers text across ticks until a tick finds no new bytes, so one reply reaches Form9 in
        /// one piece. At 50 ms, a reply arriving over three ticks is passed on in the fourth.
        /// </summary>
        string rxPending = "";
        private void rxPump_Tick(object sender, EventArgs e)
        {
            string s = "";
            try { if (serialPort1.BytesToRead > 0) s = serialPort1.ReadExisting(); }
            catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is TimeoutException) { }
            if (s != "") { rxPending += s; return; }
            // In even states, a lone character is held back until more arrives.
            if (rxPending == "" || (SysSts % 2 == 0 && rxPending.Length < 2)) return;
            // If Form9 is not open, the gathered text is dropped below.
            Form9 f9 = (Form9)Application.OpenForms["Form9"];
            if (f9 != null)
            {
                if (SysSts % 2 == 0) f9.txtFirmRcv.Text = rxPending;
                else f9.txtFirmRcv.Text += rxPending;
            }
            rxPending = "";
        }

        //POLL: レベル値と警報イベント
        void Poll()
        {
            string[] f;
            // A failure skips this tick; DevRequest has already handled a missing reply.
            if (DevRequest("POLL", out f) != 1) return;
            // f[0] is the peak for the one channel chosen by LvlMeterChSelect. It is stored only
            // while a channel is chosen and its unit is still in LWBs (IdxOfUid 255 = absent).
            if (f[0] != "-" && LvlUnit != 255 && IdxOfUid[LvlUnit] != 255)
                LWBs.Units[IdxOfUid[LvlUnit]].LwbMod[LvlSlot].peak[LvlCh] = byte.Parse(f[0]);
            if (f[1] != "-") RaiseAlarm(f[1]);
        }

        //警報ダイアログ (タグ E21-id-slot, E32-id-slot-box, W0-id-slot-ch)
        void RaiseAlarm(string tag)
        {
            string[] t = tag.Split('-');
            byte id = byte.Parse(t[1]), slot = byte.Parse(t[2]);
            // Unit ids are shown 1-based, and the slot index becomes a letter through ASCII_ABC.
            string supp = InSqar("Unit Id: " + (id + 1));
            // E32 is shown only while that box's bit in boxRemovedFlag[id] is clear. "E32-2-0-5"
            // shows unit 3, box 5, unless bit 5 of boxRemovedFlag[2] is set. Unknown codes show
            // nothing.
            if (t[0] == "E21")
                ShowForm5("Module alarm", supp + InSqar("Slot: " + ConstData.ASCII_ABC[slot]), tag, SystemIcons.Warning);
            else if (t[0] == "E32" && (boxRemovedFlag[id] >> byte.Parse(t[3]) & 1) == 0)
                ShowForm5("Box removed", supp + InSqar("Box: " + BoxIdStr(byte.Parse(t[3]))), tag, SystemIcons.Warning);
            else if (t[0] == "W0")
                ShowForm5("Level over", supp + InSqar("Slot: " + ConstData.ASCII_ABC[slot]) + InSqar("Ch: " + (int.Parse(t[3]) + 1)), tag, SystemIcons.Warning);
        }

        public int cmdErrorControl()
        {
            string[] f;
            // Offline returns 0, where the readers report 1.
            return Mode == 0 ? 0 : DevRequest("ERRCLR", out f);
        }

        public int cmdErrorControl(byte id, byte sltBx)
        {
            string[] f;
            return Mode == 0 ? 0 : DevRequest("ERRCLR " + id + " " + sltBx, out f);
        }

        //タグの数字を順に: d (ユニットID), i (スロット), mode 0 なら u (ch またはボックスID)
        public void DecodeUSCh(sbyte[] chrs, int start, ref byte d, ref byte i, ref byte u, byte mode)
        {
            // Each number is the next run of decimal digits after any non-digits, so start must
            // lie past the alarm code. "W0-2-1-4" from index 2 gives d 2, i 1 and u 4.
            int p = start;
            d = NextNum(chrs, ref p);
            i = NextNum(chrs, ref p);
            if (mode == 0) u = NextNum(chrs, ref p);
        }

        static byte NextNum(sbyte[] c, ref int p)
        {
            while (p < c.Length && (c[p] < '0' || c[p] > '9')) p++;
            int n = 0;
            while (p < c.Length && c[p] >= '0' && c[p] <= '9') n = n * 10 + c[p++] - '0';
            // A missing number gives 0, and the byte cast keeps only the low 8 bits.
            return (byte)n;
        }

        //レベルメーター ch の選択 (set 1) / 解除 (0). 成功で 0 以外
        public int cmdSetMonChannel(byte uid, byte slot, byte ch, byte set)
        {
            string[] f;
            // Returns 0 offline or on any failure, 1 on OK.
            return Mode != 0 && DevRequest("MON " + uid + " " + slot + " " + ch + " " + set, out f) == 1 ? 1 : 0;
        }

        public void LvlMeterChSelect(byte uid, byte slot, byte ch, bool set)
        {
            // Clearing sets all three to 255, which Poll reads as no channel chosen.
            LvlUnit = set ? uid : (byte)255;
            LvlSlot = set ? slot : (byte)255;
            LvlCh = set ? ch : (byte)255;
            Acfrm13.frm3UpdateLvlCh(uid, slot, ch);
        }

        public void Timer1_On()
        {
            timer1.Start();
        }

        //HA ウィンドウ: マイクモジュール (type 1) のあるユニットとその ch
        void RebuildMicWindow()
        {
            frmMic.MicWndwCompulsiveClose();
            frmMic.Clear();
            // bm gets bit u.Id for each unit with at least one type 1 module. names is indexed by
            // unit id, so ids must be below 16.
            int bm = 0;
            string[] names = new string[16];
            foreach (LwbUnit u in LWBs.Units)
            {
                names[u.Id] = u.Name;
                if (u.LwbMod.Any(m => m.type == 1)) bm |= 1 << u.Id;
            }
            frmMic.ResetMicPanels(bm, names);
            // Channels are passed module by module in slot order, chnum names each.
            // CmdSetUsrMicParams counts checkedList in this same order.
            foreach (LwbUnit u in LWBs.Units.Where(x => (bm >> x.Id & 1) != 0))
                frmMic.AddMicChs(u.Id, u.LwbMod.Where(m => m.type == 1).SelectMany(m => m.name.Take(m.chnum)).ToArray());
            frmMic.SetUsrHA_Params(usrSetMicParams);
            // Controls are enabled only when CheckAndGetBusy reports nothing busy.
            frmMic.ChangeEnabledStsFrmMic(!CheckAndGetBusy(false), Mode);
        }

        static byte SetBit(byte v, int bit, bool on)
        {
            // SetBit(0b0101, 1, true) gives 0b0111; SetBit(0b0101, 0, false) gives 0b0100.
            return (byte)(on ? v | 1 << bit : v & ~(1 << bit));
        }

        //プリセット usrSet (ゲイン | 0x100 +48V | 0x200 PAD | 0x400 リミッタ) をチェックされた ch へ
        public int CmdSetUsrMicParams(int usrSet, int id, bool[] checkedList, bool only48)
        {
            LwbUnit u = LWBs.Units[IdxOfUid[id]];
            // k indexes checkedList across every mic channel of the unit in slot order. It also
            // advances for unchecked channels, because the increment sits in the loop header.
            int k = 0;
            for (byte s = 0; s < u.Nos; s++)
            {
                Module m = u.LwbMod[s];
                if (m.type != 1) continue;
                bool touched = false;
                for (int ch = 0; ch < m.chnum; ch++, k++)
                {
                    if (k >= checkedList.Length || !checkedList[k]) continue;
                    touched = true;
                    // Bit ch of each byte holds that channel's flag. usrSet 0x30A gives gain 10
                    // with +48V on, PAD on and the limiter off.
                    m.ptm_emp_pow_bxt = SetBit(m.ptm_emp_pow_bxt, ch, (usrSet & 0x100) != 0);
                    if (only48) continue;
                    m.pad_src_trm_nob = SetBit(m.pad_src_trm_nob, ch, (usrSet & 0x200) != 0);
                    m.lmt_err_typ_rmt = SetBit(m.lmt_err_typ_rmt, ch, (usrSet & 0x400) != 0);
                    m.gain_bxi[ch] = (byte)(usrSet & 0xFF);
                }
                if (!touched) continue;
                // Each touched module is written at once. Offline, only the model changes.
                int r = Mode != 0 ? WriteRecord(u, s, false) : 1;
                if (r != 1)
                {
                    // A failed write restores the working values from the T copies and stops.
                    // Modules written before it stay changed on the unit.
                    m.ptm_emp_pow_bxt = m.ptm_emp_pow_bxtT; m.pad_src_trm_nob = m.pad_src_trm_nobT; m.lmt_err_typ_rmt = m.lmt_err_typT;
                    CopyArr(m.gain_bxiT, m.gain_bxi);
                    return r;
                }
                m.ptm_emp_pow_bxtT = m.ptm_emp_pow_bxt; m.pad_src_trm_nobT = m.pad_src_trm_nob; m.lmt_err_typT = m.lmt_err_typ_rmt;
                CopyArr(m.gain_bxi, m.gain_bxiT);
                // Refreshes the mic panel only if this module is the selected one and no box is
                // selected.
                if (u.Id == SeldUnit && s == SeldSlot && SeldBoxIdx == 255) UpdateMicParamMod(IdxOfUid[id], s, 0, true, null);
            }
            return 1;
        }

        //UNIT を読み, フィールド field (UNIT 応答の位置) だけ変えて WUNIT. 応答のキーロック, シリアル, E2P マスク, 名前をモデルに
        int SetUnitField(LwbUnit u, int field, object value)
        {
            string[] f;
            // Read-modify-write: the current UNIT record supplies every field that is not being
            // changed.
            int r = DevRequest("UNIT " + u.Id, out f);
            if (r != 1) return r;
            f[field] = value.ToString();
            // WUNIT takes UNIT fields 9..14 and 16 (lock, serial, mask, both thresholds, auto
            // number, encoded name), not field 15. Its reply has the UNIT layout.
            r = DevRequest("WUNIT " + u.Id + " " + string.Join(" ", f[9], f[10], f[11], f[12], f[13], f[14], f[16]), out f);
            if (r != 1) return r;
            u.Lock = f[9] != "0";
            u.Serial = byte.Parse(f[10]);
            u.E2Mask = byte.Parse(f[11]);
            u.Name = DecText(f[16]);
            return 1;
        }

        public int cmdSet1stRtNoByGrpRtng(byte aaNo_m1, int uidBits)
        {
            int r = 1;
            foreach (LwbUnit u in LWBs.Units)
                if (r == 1 && (uidBits >> u.Id & 1) != 0) r = SetUnitField(u, 14, aaNo_m1);
            return r;
        }

        public int cmdSetFdrOnThr(byte thr)
        {
            int r = 1;
            for (byte i = 0; i < LWBs.uNum && r == 1; i++)
                if (FirmwareVersion(i, 255) >= 360) r = SetUnitField(LWBs.Units[i], 12, thr);
            return r;
        }

        public int cmdSetMonCallThr(int thr)
        {
            int r = 1;
            for (byte i = 0; i < LWBs.uNum && r == 1; i++)
                if (FirmwareVersion(i, 255) >= 360) r = SetUnitField(LWBs.Units[i], 13, thr);
            return r;
        }

        public int cmdSetLvlColThr(int[] thr3)
        {
            string[] f;
            // Resends the current clock master, source and rate from sysParams, with the three
            // thresholds comma-joined last: {10,20,30} goes as "10,20,30".
            return DevRequest(string.Join(" ", "WSYS", sysParams.ClkMstrUnit, sysParams.ClkSrc, sysParams.Fs, string.Join(",", thr3)), out f);
        }

        public void GetLvlLedColorThr(ref byte variBM, ref int[] thr)
        {
            string[] f;
            // On failure both ref values keep what was passed in.
            if (DevRequest("SYS", out f) != 1) return;
            variBM = byte.Parse(f[6]);
            Ld(thr, f[7]);
        }

        //デバッグコマンド 1行 (応答は rxPump が Form9 へ). 1: 送信, -1: ポートが閉じている, -2: 送信エラー
        public int SendDbgCmd(string cmd, ref string needfulPerm)
        {
            // No reply is read here; rxPump collects whatever the unit answers.
            if (!serialPort1.IsOpen) return -1;
            try { serialPort1.Write(cmd + "\r\n"); }
            catch (Exception e) when (e is IOException || e is InvalidOperationException || e is TimeoutException) { return -2; }
            return 1;
        }

        //Form9 (更新) をモーダルで: Tag = 表示ユニットID (PC 接続ユニットが先頭), ローダー時 "xx"
        void OpenUpdateWindow(string text)
        {
            // Opens only while online and polling, or in the boot loader.
            if (!((Mode != 0 && SysSts == 3) || SysSts == 16)) return;
            string ids = "xx";
            // Two-digit 1-based ids, the PC-connected unit first, then ascending. Units 0, 1 and 2
            // with the PC on 2 give "030102".
            if (SysSts != 16)
                ids = string.Concat(LWBs.Units.OrderBy(u => u.Id == sysParams.PcConnectedUnit ? -1 : u.Id).Select(u => (u.Id + 1).ToString("D2")));
            using (Form9 f9 = new Form9())
            {
                f9.Text = text;
                f9.Tag = ids;
                f9.StartPosition = FormStartPosition.Manual;
                f9.Location = new Point(Location.X + 60, Location.Y + 60);
                // timer1 keeps ticking during ShowDialog, and that is how the firmUp requests from
                // Form9 are acted on.
                updFrm = true;
                f9.ShowDialog(this);
            }
        }

        private void menuPrefPref_Click(object sender, EventArgs e)
        {
            // Bit 0 is menuPrefABup, bit 1 menuPrefCpCpg and bit 2 menuPrefE2m.
            int chkBm = (menuPrefABup.Checked ? 1 : 0) | (menuPrefCpCpg.Checked ? 2 : 0) | (menuPrefE2m.Checked ? 4 : 0);
            using (FrmPref f = new FrmPref(chkBm, AutoAssignNo)) f.ShowDialog(this);
        }

        private void menuToolFirm_Click(object sender, EventArgs e)
        {
            OpenUpdateWindow("Firmware Update");
        }

        private void menuToolFpga_Click(object sender, EventArgs e)
        {
            OpenUpdateWindow("FPGA Update");
        }

    }
}
