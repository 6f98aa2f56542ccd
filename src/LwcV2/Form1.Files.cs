/*
 * Saves and loads the configuration as tab-separated text, with field 0 of every line as a
 * keyword. WriteConfig writes CFG structure lines (unit, module, box), a CLK line, data lines
 * driven by the DataKeys table through reflection on member names, and NRN routing names. OpenFile
 * finds which keywords are present and lets the user choose among them in Form8, where bit k
 * stands for KeyWords[k]. It can rebuild the structure from CFG, then applies the chosen data
 * lines through LoadData, which writes both a member and its edit twin. Filename and set_changed
 * track the current file and whether there are unsaved edits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace LwcV2
{
    //ファイル: 保存, 開く, 自動バックアップ (TAB 区切り, 1行目のフィールド = キーワード)
    public partial class Form1
    {
        const string FileFilter = "LWC files (*.lwc)|*.lwc|All files (*.*)|*.*";
        //Form8 のビット順
        static readonly string[] KeyWords = { "CFG", "CLK", "ART", "GPN", "MIC", "AIN", "IC4", "IC2", "CBX", "ABX", "GRP", "MAD", "NRN", "GPD" };
        /// <summary>
        /// keyBmSaved is the Form8 selection remembered when its keep box is checked; keyBmKeep
        /// records that one has been stored.
        /// </summary>
        int keyBmSaved;
        bool keyBmKeep;

        //キーワードごとの対象 (モジュール type / ボックス Type) と保存するメンバー
        class KeyData
        {
            /// <summary>
            /// Key is written as field 0. Mod selects modules and Box selects boxes; either may be
            /// null.
            /// </summary>
            public string Key;
            public Func<Module, bool> Mod;
            public Func<CcsBox, bool> Box;
            public string[] ModMembers, BoxMembers;
        }

        static readonly string[] HaMembers = { "name", "gain_bxi", "ptm_emp_pow_bxt", "pad_src_trm_nob", "lmt_err_typ_rmt", "vsbp" };
        static readonly string[] IcMembers = { "name", "intcmGain", "ptm_emp_pow_bxt", "pad_src_trm_nob", "lmt_err_typ_rmt", "vsbp" };
        static readonly string[] CtlMembers = { "ptm_emp_pow_bxt", "pad_src_trm_nob", "lmt_err_typ_rmt", "vsbp" };
        /// <summary>
        /// Box keywords write these members of the type 22 host module, alongside the box lines.
        /// </summary>
        static readonly string[] HostMembers = { "bxodr", "lmt_err_typ_rmt" };

        /// <summary>
        /// The order of these entries sets the order of data lines in the file.
        /// </summary>
        static readonly KeyData[] DataKeys = {
            new KeyData { Key = "ART", Mod = m => true, ModMembers = new[] { "rtno", "intcmRtno" }, Box = b => true, BoxMembers = new[] { "RtNo", "IntCmRtNo" } },
            new KeyData { Key = "GRP", Mod = m => true, ModMembers = new[] { "grp_exslt_dir" }, Box = b => true, BoxMembers = new[] { "Grp" } },
            new KeyData { Key = "MIC", Mod = m => m.type == 1, ModMembers = HaMembers },
            new KeyData { Key = "AIN", Mod = m => new byte[] { 2, 3, 4, 5, 7 }.Contains(m.type), ModMembers = HaMembers },
            new KeyData { Key = "IC4", Mod = m => m.type == 13, ModMembers = IcMembers },
            new KeyData { Key = "IC2", Mod = m => m.type == 6 || m.type == 12, ModMembers = IcMembers },
            new KeyData { Key = "MAD", Mod = m => m.type == 23, ModMembers = new[] { "name" }.Concat(CtlMembers).ToArray() },
            new KeyData { Key = "GPD", Mod = m => m.type == 24, ModMembers = CtlMembers },
            new KeyData { Key = "GPN", Mod = m => m.type == 24, ModMembers = new[] { "name" } },
            new KeyData { Key = "CBX", Box = b => b.Type == 1 || b.Type == 2, BoxMembers = new[] { "Name", "Gain", "IntCmGain", "Pad" }, ModMembers = HostMembers },
            new KeyData { Key = "ABX", Box = b => b.Type == 4, BoxMembers = new[] { "Name", "Gain", "Pad" }, ModMembers = HostMembers },
        };

        public int SaveFileClick(bool saveAs, bool fromQuery)
        {
            string path = Filename;
            // Save As, or having no file yet, opens the dialog; cancelling returns 0.
            if (saveAs || path == "")
            {
                using (SaveFileDialog d = new SaveFileDialog { Filter = FileFilter, FileName = Path.GetFileName(Filename) })
                {
                    if (d.ShowDialog(this) != DialogResult.OK) return 0;
                    path = d.FileName;
                }
            }
            // Only IO and access errors are caught. They return -1 and leave Filename and the
            // changed flag as they were.
            try
            {
                WriteConfig(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                frm4.AddStatusComment(e.Message, 17, "OrangeRed", false);
                return -1;
            }
            Filename = path;
            set_changed = false;
            SetTitle();
            return 1;
        }

        //Pref > Auto Backup のときだけ autobackup.lwc に書く
        public void SaveFileAuto(bool a, bool b)
        {
            try
            {
                // Nothing is written when the option is off, and errors are only logged.
                if (menuPrefABup.Checked) WriteConfig(Path.Combine(Application.StartupPath, "autobackup.lwc"));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                frm4.AddStatusComment(e.Message, 17, "OrangeRed", false);
            }
        }

        public void ResetFileNameAndChanged()
        {
            Filename = "";
            set_changed = false;
            SetTitle();
        }

        void SetTitle()
        {
            Text = Filename == "" ? AppName : AppName + " - " + Path.GetFileName(Filename);
        }

        static string Clean(object v)
        {
            // Bools are written as 1/0. Tabs and line breaks become spaces so a value can never
            // split a field or a line; "A\tB" is written as "A B".
            return Convert.ToString(v is bool ? ((bool)v ? 1 : 0) : v).Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
        }

        static string Line(params object[] fields)
        {
            return string.Join("\t", fields.Select(Clean));
        }

        static object Member(object target, string member)
        {
            var f = target.GetType().GetField(member);
            // The member must exist as a public field or property; a field is preferred.
            return f != null ? f.GetValue(target) : target.GetType().GetProperty(member).GetValue(target);
        }

        //DataKeys の行: <KEY> <uid> <sb> <member> <値>...
        static IEnumerable<string> DataLines(string key, byte uid, int sb, object target, string[] members)
        {
            // A null members list yields no lines.
            foreach (string mb in members ?? new string[0])
            {
                object v = Member(target, mb);
                // Null member values, such as unallocated arrays, are omitted.
                if (v == null) continue;
                // Arrays are flattened into separate fields. Example: rtno {1,0,5} for unit 0,
                // slot 3 gives ART, 0, 3, rtno, 1, 0, 5 separated by tabs.
                object[] vals = v is Array ? ((Array)v).Cast<object>().ToArray() : new[] { v };
                yield return Line(new object[] { key, uid, sb, mb }.Concat(vals).ToArray());
            }
        }

        void WriteConfig(string path)
        {
            List<string> l = new List<string>();
            foreach (LwbUnit u in LWBs.Units)
            {
                // U lines carry id, type and name. M lines carry unit, slot, type, chnum and ver.
                // B lines carry unit, box id, slot, panel, type, ChNum, Rev and NoFdr.
                l.Add(Line("CFG", "U", u.Id, u.Type, u.Name));
                for (int s = 0; s < u.Nos; s++)
                    l.Add(Line("CFG", "M", u.Id, s, u.LwbMod[s].type, u.LwbMod[s].chnum, u.LwbMod[s].ver));
                foreach (CcsBox b in u.Boxes)
                    l.Add(Line("CFG", "B", u.Id, b.Id, b.Slt, Array.IndexOf(u.LwbMod[b.Slt].gain_bxi, b.Id), b.Type, b.ChNum, b.Rev, b.NoFdr));
            }
            l.Add(Line("CLK", sysParams.ClkMstrUnit, sysParams.ClkSrc, sysParams.Fs));
            // The outer loop is over keywords, so the lines are grouped by keyword.
            foreach (KeyData k in DataKeys)
                foreach (LwbUnit u in LWBs.Units)
                {
                    for (byte s = 0; s < u.Nos; s++)
                    {
                        Module m = u.LwbMod[s];
                        // Keywords without Mod (CBX, ABX) write a type 22 module only when it
                        // hosts a box matching the keyword.
                        bool host = m.type == 22 && k.Box != null && u.Boxes.Any(b => b.Slt == s && k.Box(b));
                        if (k.Mod != null ? k.Mod(m) : host) l.AddRange(DataLines(k.Key, u.Id, s, m, k.ModMembers));
                    }
                    if (k.Box != null)
                        foreach (CcsBox b in u.Boxes.Where(k.Box))
                            l.AddRange(DataLines(k.Key, u.Id, 20 + b.Id, b, k.BoxMembers));
                }
            // Only routings 1..256 that have a name are written.
            for (int i = 0; i < 256; i++)
                if (RtLst.Rtgs[i].Name != "") l.Add(Line("NRN", i + 1, RtLst.Rtgs[i].Name));
            File.WriteAllLines(path, l);
        }

        private void menuFileOpen_Click(object sender, EventArgs e)
        {
            // The prompt appears only when auto backup is off and there are unsaved edits. Yes
            // saves first, and the open is abandoned if that save does not succeed.
            if (!menuPrefABup.Checked && set_changed)
            {
                string msg = Filename == "" ? ConstData.WarMsgs[7] + ConstData.WarMsgs[20]
                    : ConstData.WarMsgs[6] + ConstData.WarMsgs[7] + ConstData.WarMsgs[19] + "\r'" + Filename + "'";
                DialogResult r = ShowWarningDialog(msg, 4, 1, true);
                if (r == DialogResult.Cancel) return;
                if (r == DialogResult.Yes && SaveFileClick(false, true) != 1) return;
            }
            // The auto backup is written before opening when the option is on.
            SaveFileAuto(true, false);
            using (OpenFileDialog d = new OpenFileDialog { Filter = FileFilter })
                if (d.ShowDialog(this) == DialogResult.OK) OpenFile(d.FileName);
        }

        //ファイルを読み, Form8 で選んだキーワードだけを反映
        public void OpenFile(string path)
        {
            string[][] lines;
            try
            {
                lines = File.ReadAllLines(path).Select(x => x.Split('\t')).ToArray();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                frm4.AddStatusComment(e.Message, 17, "OrangeRed", false);
                return;
            }
            int present = 0;
            foreach (string[] t in lines)
                if (Array.IndexOf(KeyWords, t[0]) >= 0) present |= 1 << Array.IndexOf(KeyWords, t[0]);
            if (present == 0)
            {
                frm4.AddStatusComment("Not an LWC file: " + InSqar(path), 17, "OrangeRed", false);
                return;
            }
            DialogResult res;
            int sel;
            using (Form8 f8 = new Form8())
            {
                f8.Text = AppName;
                f8.StartPosition = FormStartPosition.CenterParent;
                f8.EnblDsblKeyWord(present, keyBmSaved, keyBmKeep);
                res = f8.ShowDialog(this);
                bool keep = false;
                sel = f8.GetChkBoxStatus(ref keep);
                // The choice is remembered only when the dialog was not cancelled and keep was
                // checked.
                if (res != DialogResult.Cancel && keep) { keyBmSaved = sel; keyBmKeep = true; }
            }
            // Yes loads only routing names (bit 12). Any result other than OK or Yes, or an empty
            // selection, aborts.
            if (res == DialogResult.Yes) sel = 1 << 12;
            else if (res != DialogResult.OK || sel == 0) return;
            bool cfg = (sel & 1) != 0;
            Dictionary<string, byte> modTypes = new Dictionary<string, byte>();
            // Module types come from the CFG M lines even when CFG is not chosen, so LoadData can
            // skip lines for slots whose current type differs. The key is "uid slot".
            foreach (string[] t in lines.Where(x => x[0] == "CFG" && x.Length > 5 && x[1] == "M"))
                modTypes[t[2] + " " + t[3]] = byte.Parse(t[4]);
            if (cfg) LoadStructure(lines);
            foreach (string[] t in lines)
            {
                int k = Array.IndexOf(KeyWords, t[0]);
                // CFG (bit 0) and NRN (bit 12) are handled outside this loop.
                if (k < 0 || (sel & 1 << k) == 0 || k == 0 || k == 12) continue;
                try
                {
                    if (k == 1)
                    {
                        sysParams.ClkMstrUnit = byte.Parse(t[1]);
                        sysParams.ClkSrc = byte.Parse(t[2]);
                        sysParams.Fs = byte.Parse(t[3]);
                    }
                    else LoadData(t, modTypes);
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is IndexOutOfRangeException) { }
            }
            // A load that includes CFG adopts the path and clears the changed flag; a partial load
            // keeps Filename and marks the configuration changed.
            if (cfg)
            {
                Filename = path;
                set_changed = false;
            }
            else set_changed = true;
            // The selection resets to the first unit with no slot or box.
            SeldUnit = LWBs.uNum > 0 ? LWBs.Units[0].Id : (byte)255;
            SeldSlot = SeldBoxIdx = 255;
            RefreshConfigViews();
            if ((sel & 1 << 12) != 0)
                foreach (string[] t in lines.Where(x => x[0] == "NRN" && x.Length > 2))
                {
                    int no;
                    // Numbers outside 1..256 or that cannot be parsed are ignored.
                    if (int.TryParse(t[1], out no) && no >= 1 && no <= 256) RtLst.Rtgs[no - 1].Name = t[2];
                }
            SetTitle();
            frm4.AddStatusComment("File was opened: " + InSqar(path), 17, "Whitesmoke");
        }

        //CFG 行から LWBs を作り直す
        void LoadStructure(string[][] lines)
        {
            // The unit list is replaced entirely, and bad lines are skipped.
            LWBs = new LwbList();
            foreach (string[] t in lines.Where(x => x[0] == "CFG" && x.Length > 1))
            {
                try
                {
                    byte id = byte.Parse(t[2]);
                    LwbUnit u = LWBs.Units.Find(x => x.Id == id);
                    // A U line creates a unit once per id, only for ids below 16. LWB-64 units get
                    // 11 slots and others 6, and every slot is reset.
                    if (t[1] == "U" && u == null && id < 16)
                    {
                        LWBs.Insert(t[3], id);
                        u = LWBs.Units.Find(x => x.Id == id);
                        u.Name = u.NameT = t.Length > 4 ? t[4] : "";
                        u.SetNos((byte)(t[3] == "LWB-64" ? 11 : 6));
                        u.FdrThr = u.MonThr = 65535;
                        for (int s = 0; s < u.Nos; s++) InitModule(u, s, 0, 0);
                    }
                    else if (t[1] == "M" && u != null)
                    {
                        // M lines need an earlier U line for their unit; otherwise u is null and
                        // the line is ignored.
                        byte s = byte.Parse(t[3]);
                        InitModule(u, s, byte.Parse(t[4]), byte.Parse(t[5]));
                        u.LwbMod[s].ver = byte.Parse(t[6]);
                    }
                    else if (t[1] == "B" && u != null)
                    {
                        // The box is built from fields 6, 3, 4 and 7 (type, id, slot, ChNum).
                        CcsBox b = new CcsBox(byte.Parse(t[6]), byte.Parse(t[3]), byte.Parse(t[4]), byte.Parse(t[7]));
                        b.Rev = byte.Parse(t[8]);
                        b.NoFdr = t[9] == "1";
                        Module host = u.LwbMod[b.Slt];
                        // The host records the box id at the panel position from field 5, counts
                        // its boxes in pad_src_trm_nob and takes the box type in ptm_emp_pow_bxt.
                        // SetModuleT then brings the edit copies in line.
                        host.gain_bxi[int.Parse(t[5])] = b.Id;
                        host.pad_src_trm_nob++;
                        host.ptm_emp_pow_bxt = b.Type;
                        SetModuleT(host);
                        u.Add(b);
                    }
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is IndexOutOfRangeException || ex is NullReferenceException) { }
            }
        }

        //データ行: 対象があり (CFG があれば型も一致) なら値と T を設定
        void LoadData(string[] t, Dictionary<string, byte> modTypes)
        {
            // A bad unit or slot field throws, and OpenFile catches it.
            LwbUnit u = LWBs.Units.Find(x => x.Id == byte.Parse(t[1]));
            int sb = int.Parse(t[2]);
            if (u == null) return;
            object target;
            // A value of 20 or more addresses the box with Id sb − 20.
            if (sb >= 20)
                target = u.Boxes.Find(b => b.Id == sb - 20);
            else
            {
                byte ft;
                target = sb < u.Nos ? u.LwbMod[sb] : null;
                // Lines for a slot whose type in the file differs from the current type are
                // ignored.
                if (target != null && modTypes.TryGetValue(t[1] + " " + t[2], out ft) && ft != u.LwbMod[sb].type) return;
            }
            if (target == null) return;
            string mb = t[3];
            // The twin is member + "T", except lmt_err_typ_rmt, whose twin is lmt_err_typT.
            string twin = mb == "lmt_err_typ_rmt" ? "lmt_err_typT" : mb + "T";
            var f = target.GetType().GetField(mb);
            var p = target.GetType().GetProperty(mb);
            if (f == null && p == null) return;
            Type type = f != null ? f.FieldType : p.PropertyType;
            if (type.IsArray)
            {
                Array a = (Array)Member(target, mb);
                Array at = target.GetType().GetField(twin) != null || target.GetType().GetProperty(twin) != null ? (Array)Member(target, twin) : null;
                // Fills as many elements as both the line and the array hold. Example: 3 values
                // into an 8-element array set the first 3 and leave the rest.
                for (int i = 0; a != null && i < a.Length && i + 4 < t.Length; i++)
                {
                    object v = Convert.ChangeType(t[i + 4], type.GetElementType());
                    a.SetValue(v, i);
                    if (at != null && i < at.Length) at.SetValue(v, i);
                }
                return;
            }
            // For bools, "1" means true. The value is written to the member and to its twin when
            // present, and read-only properties are skipped.
            object val = type == typeof(bool) ? (object)(t[4] == "1") : Convert.ChangeType(t[4], type);
            foreach (string n in new[] { mb, twin })
            {
                var tf = target.GetType().GetField(n);
                var tp = target.GetType().GetProperty(n);
                if (tf != null) tf.SetValue(target, val);
                else if (tp != null && tp.CanWrite) tp.SetValue(target, val);
            }
        }

        private void menuFileSave_Click(object sender, EventArgs e)
        {
            SaveFileClick(false, false);
        }

        private void menuFileSaveAs_Click(object sender, EventArgs e)
        {
            SaveFileClick(true, false);
        }
    }
}
