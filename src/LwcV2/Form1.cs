/*
 * Main window: it embeds the tree (Form2), the configuration view (Form3) and the status view
 * (Form4) as borderless children of one panel. It also holds the shared data that the accessor
 * classes reach through Application.OpenForms: units, Id maps, selection bytes, routing lists and
 * system settings. The constructor marks all 16 Id slots empty with 255. Load creates the
 * children, builds the tree and sets mode 0. ResizeAllForms places the three children whenever the
 * panel or a child changes size. The rest are small helpers for menus, dialogs, the wait cursor
 * and firmware version checks.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;

namespace LwcV2
{
    //メインウィンドウ: Form2(ツリー) Form3(構成) Form4(ステータス) を内包する
    public partial class Form1 : Form
    {
        //システム情報 (Acfrmpref で参照渡しするので class)
        public class SystemInfo
        {
            /// <summary>
            /// Kept as a class so every holder shares one instance.
            /// </summary>
            public byte PcConnectedUnit, ClkMstrUnit, ClkSrc, Fs, lvlThrVariBM;
            public bool LoopConnection;
            public int[] LvlThr = new int[3];
        }

        public string AppName = "Lightwinder Commander";
        public string AppNameWarning = "Lightwinder Commander - Warning";

        //データ
        public LwbList LWBs = new LwbList();
        /// <summary>
        /// Maps a unit Id (0..15) to its position in LWBs.Units. 255 means no unit has that Id.
        /// </summary>
        public byte[] IdxOfUid = new byte[16];
        /// <summary>
        /// Tree node of each unit, indexed by position in Units.
        /// </summary>
        public TreeNode[] lwbTreeUnit = new TreeNode[16];
        public LwbUnit ads = new LwbUnit();
        /// <summary>
        /// The constructor fills all 16 entries with 255.
        /// </summary>
        public byte[] unitTplgyMap = new byte[16];
        public byte[] arrowsDirMap;
        /// <summary>
        /// The constructor fills this as an identity table: entry i holds i for 0..61.
        /// </summary>
        public int[] LvlTbl = new int[62];
        public int[] boxRemovedFlag = new int[16];
        public int[] usrSetMicParams = { 72, 72, 72 };
        public disp_param dispParam = disp_param.DISP_PARAM_ROUTING;
        public byte NumOfMADI_Ch;
        public static byte AutoAssignNo;
        /// <summary>
        /// 255 in a Seld field means nothing is selected at that level.
        /// </summary>
        public byte Mode, SeldUnit = 255, SeldSlot = 255, SeldBoxIdx = 255;
        public byte LvlUnit = 255, LvlSlot = 255, LvlCh = 255;
        public byte SysSts, firmUp, fV;
        /// <summary>
        /// volatile, so a read on any thread sees the latest write.
        /// </summary>
        public volatile bool MainBusy;
        public bool StopPolling, UpdDenied, updFrm = true, RcvCmplt = true, set_changed, rtLstOrder = true;
        public string Filename = "", newFirmPath = "";
        public Point FrmMicPt;
        public SerialPort serialPort1 = new SerialPort();
        public RoutingList RtLst = new RoutingList();
        public RoutingList RtLstBk = new RoutingList();
        public SystemInfo sysParams = new SystemInfo();
        public SystemInfo sysParams_tmp = new SystemInfo();
        internal GrpList RtGrpLst = new GrpList();

        //子ウィンドウ
        Form2 frm2;
        Form3 frm3;
        Form4 frm4;
        Form7 frm7;
        FormGrp frmGrp;
        FormMic frmMic;
        Point frm5Pt = new Point(100, 100);
        /// <summary>
        /// Set while ResizeAllForms assigns Bounds, so resize events raised by that assignment do
        /// not start the layout again.
        /// </summary>
        bool resizing;

        //メニュー
        MenuStrip menuStrip1;
        Panel pnlMain;
        ToolStripMenuItem menuFile, menuFileOpen, menuFileSave, menuFileSaveAs;
        ToolStripMenuItem menuOnline, menuOnlineConnect, menuOnlineDisconnect;
        ToolStripMenuItem menuTool, menuToolRouting, menuToolHA, menuToolGrp, menuToolSts, menuToolWinSz, menuToolFirm, menuToolFpga;
        public ToolStripMenuItem menuToolCopyLWB;
        ToolStripMenuItem menuPref, menuPrefPref;
        public ToolStripMenuItem menuPrefE2m, menuPrefABup, menuPrefCpCpg;

        public Form1()
        {
            InitializeComponent();
            for (int i = 0; i < 16; i++) { IdxOfUid[i] = 255; unitTplgyMap[i] = 255; }
            for (int i = 0; i < 62; i++) LvlTbl[i] = i;
            // Creates groups 1 to 12.
            for (byte g = 1; g <= 12; g++) RtGrpLst.Add(g);
            // Every one of the 256 routing entries in both lists starts as a new Routing.
            for (int i = 0; i < 256; i++) { RtLst.Rtgs[i] = new Routing(); RtLstBk.Rtgs[i] = new Routing(); }
            timer1.Tick += timer1_Tick;
            rxPump.Tick += rxPump_Tick;
            // The timers and the serial port are disposed together with the form.
            Disposed += (s, e) => { timer1.Dispose(); rxPump.Dispose(); serialPort1.Dispose(); };
        }

        /// <summary>
        /// A null parent leaves the item top-level and a null click adds no handler.
        /// </summary>
        private ToolStripMenuItem MenuItem(ToolStripMenuItem parent, string text, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            if (click != null) item.Click += click;
            if (parent != null) parent.DropDownItems.Add(item);
            return item;
        }

        /// <summary>
        /// Builds the menus in code. pnlMain is added before menuStrip1, so the Top-docked menu is
        /// laid out first and the Fill panel takes only the space below it.
        /// </summary>
        private void InitializeComponent()
        {
            menuStrip1 = new MenuStrip();
            pnlMain = new Panel();
            menuFile = MenuItem(null, "File", null);
            menuFileOpen = MenuItem(menuFile, "Open...", menuFileOpen_Click);
            menuFileSave = MenuItem(menuFile, "Save", menuFileSave_Click);
            menuFileSaveAs = MenuItem(menuFile, "Save As...", menuFileSaveAs_Click);
            menuOnline = MenuItem(null, "Online", null);
            menuOnlineConnect = MenuItem(menuOnline, "Online", menuOnlineConnect_Click);
            menuOnlineDisconnect = MenuItem(menuOnline, "Offline", menuOnlineDisconnect_Click);
            menuTool = MenuItem(null, "Tool", null);
            menuToolRouting = MenuItem(menuTool, "Routing List", menuToolRouting_Click);
            menuToolHA = MenuItem(menuTool, "HA Control", menuToolHA_Click);
            menuToolGrp = MenuItem(menuTool, "Group Monitor", menuToolGrp_Click);
            menuToolSts = MenuItem(menuTool, "Status Window", menuToolSts_Click);
            menuToolCopyLWB = MenuItem(menuTool, "Copy LWB Image", menuToolCopyLWB_Click);
            menuToolWinSz = MenuItem(menuTool, "Routing Window Default Size", menuToolWinSz_Click);
            menuToolFirm = MenuItem(menuTool, "Firmware Update...", menuToolFirm_Click);
            menuToolFpga = MenuItem(menuTool, "FPGA Update...", menuToolFpga_Click);
            menuPref = MenuItem(null, "Pref", null);
            menuPrefPref = MenuItem(menuPref, "Preferences...", menuPrefPref_Click);
            menuPrefE2m = MenuItem(menuPref, ConstData.MenuTexts[7], null);
            menuPrefABup = MenuItem(menuPref, ConstData.MenuTexts[1], null);
            menuPrefCpCpg = MenuItem(menuPref, ConstData.MenuTexts[2], null);
            menuPrefE2m.CheckOnClick = menuPrefABup.CheckOnClick = menuPrefCpCpg.CheckOnClick = true;
            menuToolCopyLWB.Enabled = false;
            menuToolWinSz.Enabled = false;
            menuStrip1.Items.AddRange(new ToolStripItem[] { menuFile, menuOnline, menuTool, menuPref });
            menuStrip1.Dock = DockStyle.Top;
            pnlMain.Dock = DockStyle.Fill;
            pnlMain.Resize += (s, e) => ResizeAllForms(0);
            Controls.Add(pnlMain);
            Controls.Add(menuStrip1);
            MainMenuStrip = menuStrip1;
            Name = "Form1";
            Text = AppName;
            ClientSize = new Size(1000, 720);
            StartPosition = FormStartPosition.CenterScreen;
            Load += Form1_Load;
        }

        //子フォームをパネルに埋め込む
        private void Embed(Form f)
        {
            // A Form must stop being top-level before it can be added to another control's
            // Controls.
            f.TopLevel = false;
            f.FormBorderStyle = FormBorderStyle.None;
            pnlMain.Controls.Add(f);
            f.Show();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            frm4 = new Form4();
            Embed(frm4);
            frm2 = new Form2();
            Embed(frm2);
            frm3 = new Form3();
            Embed(frm3);
            // Selecting a tree node updates Form3.
            frm2.treeView1.AfterSelect += (s, ev) => ShowSelectionInForm3();
            frmGrp = new FormGrp();
            frmGrp.Show(this);
            // Shown with Form1 as owner and then hidden at once, so the window exists and later
            // menu clicks only have to show it.
            frmGrp.Hide();
            frmMic = new FormMic();
            frmMic.Show(this);
            frmMic.Hide();
            // The children are laid out before the first tree build; the tree starts empty because
            // LWBs is still empty.
            ResizeAllForms(0);
            UpdateLwbTree();
            ChangeMode(0);
        }

        //モード変更時のメニュー
        private void ChangeMode(byte mode)
        {
            Mode = mode;
            // Connect and File Open are enabled only in mode 0, and Disconnect only in other
            // modes.
            menuOnlineConnect.Enabled = menuFileOpen.Enabled = mode == 0;
            menuOnlineDisconnect.Enabled = mode != 0;
            frmMic.ChangeEnabledStsFrmMic(!CheckAndGetBusy(false), mode);
            // The tree's context menu set is 4 in any nonzero mode, else 0.
            frm2.SetContextMenu(Mode != 0 ? (byte)4 : (byte)0);
        }

        public void ResizeAllForms(int unused)
        {
            // Layout waits until all three children exist, and the guard stops re-entry while
            // Bounds is being set.
            if (frm2 == null || frm3 == null || frm4 == null || resizing) return;
            resizing = true;
            int W = pnlMain.ClientSize.Width, H = pnlMain.ClientSize.Height;
            // Form4 keeps its height but leaves at least 50 px above it, and takes 0 when hidden.
            // With H 720 and height 88, h4 is 88.
            int h4 = frm4.Visible ? Math.Max(0, Math.Min(frm4.Height, H - 50)) : 0;
            // Tree width stays between 150 and W - 100, and the lower bound wins. With W 1000 and
            // width 300 it stays 300; with W 200 it becomes 150.
            int w2 = Math.Max(150, Math.Min(frm2.Width, W - 100));
            frm2.Bounds = new Rectangle(0, 0, w2, H - h4);
            frm3.Bounds = new Rectangle(w2, 0, W - w2, H - h4);
            frm4.Bounds = new Rectangle(0, H - h4, W, h4);
            resizing = false;
        }

        public void HeightOfFrm4ToZero()
        {
            // Once Form4 is hidden, h4 becomes 0 and the other two forms take the full height.
            frm4.Hide();
            ResizeAllForms(0);
        }

        public void Form5LocationChanged(Point pt)
        {
            frm5Pt = pt;
        }

        public void ChgMenuToolWinSzEnabled(bool e)
        {
            menuToolWinSz.Enabled = e;
        }

        public void RefreshChildForms()
        {
            frm2.Refresh(); frm3.Refresh(); frm4.Refresh();
            // Among the optional windows, only those that exist and are visible are refreshed.
            foreach (Form f in new Form[] { frm7, frmMic, frmGrp })
                if (f != null && f.Visible) f.Refresh();
        }

        public DialogResult ShowWarningDialog(string msg, byte btn, byte icon, bool busyChk)
        {
            // btn codes: 4 gives YesNoCancel, 3 gives YesNo, 2 gives OKCancel, any other value
            // gives OK. icon codes: 4 gives Error, 3 Question, 2 Information, anything else
            // Warning.
            MessageBoxButtons b = btn == 4 ? MessageBoxButtons.YesNoCancel : btn == 3 ? MessageBoxButtons.YesNo
                                : btn == 2 ? MessageBoxButtons.OKCancel : MessageBoxButtons.OK;
            MessageBoxIcon i = icon == 4 ? MessageBoxIcon.Error : icon == 3 ? MessageBoxIcon.Question
                             : icon == 2 ? MessageBoxIcon.Information : MessageBoxIcon.Warning;
            return MessageBox.Show(this, msg, AppNameWarning, b, i);
        }

        public void SetPrefMenuChkStatus(int chkBm)
        {
            // Bit 0 drives menuPrefABup, bit 1 menuPrefCpCpg and bit 2 menuPrefE2m.
            menuPrefABup.Checked = (chkBm & 1) != 0;
            menuPrefCpCpg.Checked = (chkBm & 2) != 0;
            menuPrefE2m.Checked = (chkBm & 4) != 0;
        }

        public string InSqar(string s)
        {
            return "[" + s + "]";
        }

        public string BoxIdStr(byte bxi)
        {
            // Ids 0..15 print as one hex digit, so 10 becomes "A".
            return bxi.ToString("X1");
        }

        public int IdxOfBox(LwbUnit u, byte boxId)
        {
            int i = u.Boxes.FindIndex(b => b.Id == boxId);
            // An unknown Id returns bNum.
            return i >= 0 ? i : u.bNum;
        }

        //uidx != 255: ユニット番号, それ以外 id で検索. 版数*100
        public int FirmwareVersion(byte uidx, byte uid)
        {
            // With uidx 255 the unit is found by Id; an out-of-range index or unknown Id yields 0.
            LwbUnit u = uidx != 255 ? (uidx < LWBs.uNum ? LWBs.Units[uidx] : null) : LWBs.Units.Find(x => x.Id == uid);
            // Version parts are weighted 100, 10 and 1, so 1.2.3 becomes 123.
            return u == null ? 0 : u.SverMaj * 100 + u.SverMid * 10 + u.SverMin;
        }

        public bool ChkAllUnitsVersionNew(int ver)
        {
            // Returns false as soon as any unit is older than ver. With no units it returns true.
            for (byte i = 0; i < LWBs.uNum; i++)
                if (FirmwareVersion(i, 255) < ver) return false;
            return true;
        }

        public bool SetOrBackWaitCursor(bool set, ref Cursor c)
        {
            bool result = false;
            if (set)
            {
                // Stores the previous cursor only when the wait cursor is not already on, and
                // returns true in that case. A nested call returns false, so only the outer caller
                // should restore.
                if (Cursor != Cursors.WaitCursor)
                {
                    c = Cursor;
                    Cursor = Cursors.WaitCursor;
                    result = true;
                }
            }
            else
            {
                Cursor = c;
            }
            return result;
        }

        public bool RetWithArrowCursor(bool busyTrue, ref Cursor c, bool ret)
        {
            // Restores the cursor only when busyTrue, then passes ret through unchanged.
            if (busyTrue) SetOrBackWaitCursor(false, ref c);
            return ret;
        }

        private void menuToolSts_Click(object sender, EventArgs e)
        {
            // Opening the status window always resets it to 88 px before the layout runs.
            frm4.Height = 88;
            frm4.Show();
            ResizeAllForms(0);
        }

        private void menuToolHA_Click(object sender, EventArgs e)
        {
            // Point.Empty means no location has been saved, so the window keeps its own.
            if (FrmMicPt != Point.Empty) frmMic.Location = FrmMicPt;
            frmMic.Show(this);
        }

        private void menuToolGrp_Click(object sender, EventArgs e)
        {
            frmGrp.Show(this);
        }

        private void menuToolWinSz_Click(object sender, EventArgs e)
        {
            if (frm7 == null) return;
            // Restores the routing window to its default client size and disables this menu entry
            // until the size changes again.
            frm7.ClientSize = new Size(965, 666);
            ChgMenuToolWinSzEnabled(false);
        }
    }
}
