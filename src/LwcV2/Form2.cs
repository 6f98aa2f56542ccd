/*
 * Hosts the editor's device tree in a fixed tool window and turns clicks on the tree into calls on
 * Acfrm12. A mouse-down picks the node under the pointer by its row position. Each selection asks
 * Acfrm12 for a bit mask, and that mask decides which of three context menus (unit, module or box)
 * the tree shows and which of their items are visible. Menu items carry numeric Tags that
 * ContxtMenu_Click forwards as command ids. The two Change ID submenus are rebuilt from bit masks
 * of used ids each time their menu is attached. The form cancels every close request and snaps
 * back to (0,0) whenever it moves.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

//**************************************
//  Form2.cs  for LWC Editor V2
//**************************************
namespace LwcV2
{
    public class Form2 : System.Windows.Forms.Form
    {
        //**変数*****
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Position of the last selected node in the "top-node-leaf" form built by
        /// StrOfSelectedNode; it is empty until the first selection.
        /// </summary>
        string seldNodeStr;
        /// <summary>
        /// Last code handed to SetContextMenu: 0 is unit, 1 is module, 2 is box, and any other
        /// value means no menu is attached.
        /// </summary>
        byte cntxtId;

        public Form2()
        {
            // Stays true only if a step below throws; the finally block then disposes the
            // half-built form before the exception leaves the constructor.
            bool initializing = true;
            try
            {
                //+++++GUIの設計は、GUIビルダで、
                InitializeComponent();

                // Must run after InitializeComponent, because it writes the Text of menu items
                // created there.
                InitText4MyControl();	//中日英のメニューコントロールを設定する
                // Form2_Cancel sets Cancel on every Closing event, so no close request on this
                // form goes through.
                this.Closing += new System.ComponentModel.CancelEventHandler(Form2_Cancel);	//キャンセルを有効にする
                this.seldNodeStr = "";
                this.cntxtId = 0;
                initializing = false;
            }
            finally
            {
                if (initializing)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// The designer container owns the three context menus, so disposing it releases them
        /// before the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード
        /// <summary>
        /// treeView1_AfterSelect and TreeViewMouseDown address these menus' items by position in
        /// Items, so the order given to AddRange in InitializeComponent is part of the logic.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip cntxtMnUnit;
        private System.Windows.Forms.ToolStripMenuItem Unt_Add16M;
        private System.Windows.Forms.ToolStripMenuItem Unt_Del;
        private System.Windows.Forms.ToolStripMenuItem Unt_Cpy;
        private System.Windows.Forms.ContextMenuStrip cntxtMnMod;
        private System.Windows.Forms.ToolStripMenuItem Mod_Mic;
        private System.Windows.Forms.ToolStripMenuItem Mod_LineInF;
        private System.Windows.Forms.ToolStripMenuItem Mod_LineOutF;
        private System.Windows.Forms.ToolStripMenuItem Mod_Aes3idInF;
        private System.Windows.Forms.ToolStripMenuItem Mod_Aes3idOutF;
        private System.Windows.Forms.ToolStripMenuItem Mod_Aes3IoF;
        private System.Windows.Forms.ToolStripMenuItem Mod_2wIcS;
        private System.Windows.Forms.ToolStripMenuItem Mod_2wIcD;
        private System.Windows.Forms.ToolStripMenuItem Mod_4wIc;
        private System.Windows.Forms.ToolStripMenuItem Mod_LineInR;
        private System.Windows.Forms.ToolStripMenuItem ModLineOutR;
        private System.Windows.Forms.ToolStripMenuItem Mod_Aes3InR;
        private System.Windows.Forms.ToolStripMenuItem Mod_Aes3IoR;
        private System.Windows.Forms.ToolStripMenuItem Mod_Comm;
        private System.Windows.Forms.ToolStripMenuItem Mod_Del;
        private System.Windows.Forms.ContextMenuStrip cntxtMnBox;
        private System.Windows.Forms.ToolStripMenuItem Box_AddCmm;
        private System.Windows.Forms.ToolStripMenuItem Box_Del;
        private System.Windows.Forms.ToolStripMenuItem Mod_Aes3OutR;
        private System.Windows.Forms.ToolStripMenuItem Mod_AddCmmBx;
        private System.Windows.Forms.ToolStripMenuItem Unt_Add64;
        private System.Windows.Forms.ToolStripMenuItem Mod_AddRmtBx;
        private System.Windows.Forms.ToolStripMenuItem Mod_AddAudBx;
        private System.Windows.Forms.ToolStripMenuItem Box_AddRmt;
        private System.Windows.Forms.ToolStripMenuItem Box_AddAud;

        //NOTE: The following procedure is required by the Windows Forms Designer
        //It can be modified using the Windows Forms Designer.
        //Do not modify it using the code editor.
        private ToolStripMenuItem Mod_MADI;
        private ToolStripMenuItem Unit_AddADS;
        private ToolStripMenuItem Box_AddA8i;
        private ToolStripMenuItem Box_AddA8o;
        private ToolStripMenuItem Mod_AddAud8oBx;
        private ToolStripMenuItem Mod_AddAud8iBx;
        private ToolStripMenuItem Mod_GPI4Ch;
        private ToolStripMenuItem Mod_GPI10Ch;
        private ToolStripMenuItem Unt_ChgID;
        private ToolStripMenuItem Box_ChgID;
        /// <summary>
        /// This field is public, so code outside the form can reach the tree directly.
        /// </summary>
        public System.Windows.Forms.TreeView treeView1;

        /// <summary>
        /// Every Add, Copy, Remove and module-type item sends its string Tag to ContxtMenu_Click:
        /// unit items use 0–4, module items 10–33 and box items 40–45. The two Change ID items have
        /// no Tag and no Click handler; their drop-down entries are created at runtime. In
        /// cntxtMnMod, positions 0–4 are the five box-adding items and positions 15–19 are the five
        /// rear entries, which are the ranges that treeView1_AfterSelect toggles. Mod_AddCmmBx
        /// starts hidden.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.cntxtMnUnit = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.Unt_Add16M = new System.Windows.Forms.ToolStripMenuItem();
            this.Unt_Add64 = new System.Windows.Forms.ToolStripMenuItem();
            this.Unit_AddADS = new System.Windows.Forms.ToolStripMenuItem();
            this.Unt_Cpy = new System.Windows.Forms.ToolStripMenuItem();
            this.Unt_Del = new System.Windows.Forms.ToolStripMenuItem();
            this.Unt_ChgID = new System.Windows.Forms.ToolStripMenuItem();
            this.cntxtMnMod = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.Mod_AddCmmBx = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_AddRmtBx = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_AddAudBx = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_AddAud8iBx = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_AddAud8oBx = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_Mic = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_LineInF = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_LineOutF = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_Aes3idInF = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_Aes3idOutF = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_Aes3IoF = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_2wIcS = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_2wIcD = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_4wIc = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_Comm = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_LineInR = new System.Windows.Forms.ToolStripMenuItem();
            this.ModLineOutR = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_Aes3InR = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_Aes3OutR = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_Aes3IoR = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_MADI = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_GPI4Ch = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_GPI10Ch = new System.Windows.Forms.ToolStripMenuItem();
            this.Mod_Del = new System.Windows.Forms.ToolStripMenuItem();
            this.cntxtMnBox = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.Box_AddCmm = new System.Windows.Forms.ToolStripMenuItem();
            this.Box_AddRmt = new System.Windows.Forms.ToolStripMenuItem();
            this.Box_AddAud = new System.Windows.Forms.ToolStripMenuItem();
            this.Box_AddA8i = new System.Windows.Forms.ToolStripMenuItem();
            this.Box_AddA8o = new System.Windows.Forms.ToolStripMenuItem();
            this.Box_Del = new System.Windows.Forms.ToolStripMenuItem();
            this.Box_ChgID = new System.Windows.Forms.ToolStripMenuItem();
            this.cntxtMnUnit.SuspendLayout();
            this.cntxtMnMod.SuspendLayout();
            this.cntxtMnBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(150, 621);
            this.treeView1.TabIndex = 4;
            this.treeView1.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseDoubleClick);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseDown);
            // 
            // cntxtMnUnit
            // 
            this.cntxtMnUnit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Unt_Add16M,
            this.Unt_Add64,
            this.Unit_AddADS,
            this.Unt_Cpy,
            this.Unt_Del,
            this.Unt_ChgID});
            this.cntxtMnUnit.Name = "contextMenuStrip1";
            this.cntxtMnUnit.Size = new System.Drawing.Size(158, 136);
            this.cntxtMnUnit.Tag = "";
            // 
            // Unt_Add16M
            // 
            this.Unt_Add16M.Name = "Unt_Add16M";
            this.Unt_Add16M.Size = new System.Drawing.Size(157, 22);
            this.Unt_Add16M.Tag = "0";
            this.Unt_Add16M.Text = "Add LWB-16M";
            this.Unt_Add16M.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Unt_Add64
            // 
            this.Unt_Add64.Name = "Unt_Add64";
            this.Unt_Add64.Size = new System.Drawing.Size(157, 22);
            this.Unt_Add64.Tag = "1";
            this.Unt_Add64.Text = "Add LWB-64";
            this.Unt_Add64.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Unit_AddADS
            // 
            this.Unit_AddADS.Name = "Unit_AddADS";
            this.Unit_AddADS.Size = new System.Drawing.Size(157, 22);
            this.Unit_AddADS.Tag = "2";
            this.Unit_AddADS.Text = "Add ADS-72";
            this.Unit_AddADS.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Unt_Cpy
            // 
            this.Unt_Cpy.Name = "Unt_Cpy";
            this.Unt_Cpy.Size = new System.Drawing.Size(157, 22);
            this.Unt_Cpy.Tag = "3";
            this.Unt_Cpy.Text = "Copy LWB";
            this.Unt_Cpy.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Unt_Del
            // 
            this.Unt_Del.Name = "Unt_Del";
            this.Unt_Del.Size = new System.Drawing.Size(157, 22);
            this.Unt_Del.Tag = "4";
            this.Unt_Del.Text = "Remove";
            this.Unt_Del.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Unt_ChgID
            // 
            this.Unt_ChgID.Name = "Unt_ChgID";
            this.Unt_ChgID.Size = new System.Drawing.Size(157, 22);
            this.Unt_ChgID.Text = "Change ID";
            // 
            // cntxtMnMod
            // 
            this.cntxtMnMod.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Mod_AddCmmBx,
            this.Mod_AddRmtBx,
            this.Mod_AddAudBx,
            this.Mod_AddAud8iBx,
            this.Mod_AddAud8oBx,
            this.Mod_Mic,
            this.Mod_LineInF,
            this.Mod_LineOutF,
            this.Mod_Aes3idInF,
            this.Mod_Aes3idOutF,
            this.Mod_Aes3IoF,
            this.Mod_2wIcS,
            this.Mod_2wIcD,
            this.Mod_4wIc,
            this.Mod_Comm,
            this.Mod_LineInR,
            this.ModLineOutR,
            this.Mod_Aes3InR,
            this.Mod_Aes3OutR,
            this.Mod_Aes3IoR,
            this.Mod_MADI,
            this.Mod_GPI4Ch,
            this.Mod_GPI10Ch,
            this.Mod_Del});
            this.cntxtMnMod.Name = "cntxtMnMod";
            this.cntxtMnMod.Size = new System.Drawing.Size(214, 532);
            this.cntxtMnMod.Tag = "";
            // 
            // Mod_AddCmmBx
            // 
            this.Mod_AddCmmBx.Name = "Mod_AddCmmBx";
            this.Mod_AddCmmBx.Size = new System.Drawing.Size(213, 22);
            this.Mod_AddCmmBx.Tag = "10";
            this.Mod_AddCmmBx.Text = "Add Commentary Box";
            this.Mod_AddCmmBx.Visible = false;
            this.Mod_AddCmmBx.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_AddRmtBx
            // 
            this.Mod_AddRmtBx.Name = "Mod_AddRmtBx";
            this.Mod_AddRmtBx.Size = new System.Drawing.Size(213, 22);
            this.Mod_AddRmtBx.Tag = "11";
            this.Mod_AddRmtBx.Text = "Add Remote Box";
            this.Mod_AddRmtBx.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_AddAudBx
            // 
            this.Mod_AddAudBx.Name = "Mod_AddAudBx";
            this.Mod_AddAudBx.Size = new System.Drawing.Size(213, 22);
            this.Mod_AddAudBx.Tag = "12";
            this.Mod_AddAudBx.Text = "Add Audio 4i/4o Box";
            this.Mod_AddAudBx.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_AddAud8iBx
            // 
            this.Mod_AddAud8iBx.Name = "Mod_AddAud8iBx";
            this.Mod_AddAud8iBx.Size = new System.Drawing.Size(213, 22);
            this.Mod_AddAud8iBx.Tag = "13";
            this.Mod_AddAud8iBx.Text = "Add Audio 8i Box";
            this.Mod_AddAud8iBx.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_AddAud8oBx
            // 
            this.Mod_AddAud8oBx.Name = "Mod_AddAud8oBx";
            this.Mod_AddAud8oBx.Size = new System.Drawing.Size(213, 22);
            this.Mod_AddAud8oBx.Tag = "14";
            this.Mod_AddAud8oBx.Text = "Add Audio 8o Box";
            this.Mod_AddAud8oBx.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_Mic
            // 
            this.Mod_Mic.Name = "Mod_Mic";
            this.Mod_Mic.Size = new System.Drawing.Size(213, 22);
            this.Mod_Mic.Tag = "15";
            this.Mod_Mic.Text = "MIC IN";
            this.Mod_Mic.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_LineInF
            // 
            this.Mod_LineInF.Name = "Mod_LineInF";
            this.Mod_LineInF.Size = new System.Drawing.Size(213, 22);
            this.Mod_LineInF.Tag = "16";
            this.Mod_LineInF.Text = "LINE IN (4ch)";
            this.Mod_LineInF.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_LineOutF
            // 
            this.Mod_LineOutF.Name = "Mod_LineOutF";
            this.Mod_LineOutF.Size = new System.Drawing.Size(213, 22);
            this.Mod_LineOutF.Tag = "17";
            this.Mod_LineOutF.Text = "LINE OUT (4ch)";
            this.Mod_LineOutF.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_Aes3idInF
            // 
            this.Mod_Aes3idInF.Name = "Mod_Aes3idInF";
            this.Mod_Aes3idInF.Size = new System.Drawing.Size(213, 22);
            this.Mod_Aes3idInF.Tag = "18";
            this.Mod_Aes3idInF.Text = "AES3id IN (4ch)";
            this.Mod_Aes3idInF.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_Aes3idOutF
            // 
            this.Mod_Aes3idOutF.Name = "Mod_Aes3idOutF";
            this.Mod_Aes3idOutF.Size = new System.Drawing.Size(213, 22);
            this.Mod_Aes3idOutF.Tag = "19";
            this.Mod_Aes3idOutF.Text = "AES3id OUT (4ch)";
            this.Mod_Aes3idOutF.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_Aes3IoF
            // 
            this.Mod_Aes3IoF.Name = "Mod_Aes3IoF";
            this.Mod_Aes3IoF.Size = new System.Drawing.Size(213, 22);
            this.Mod_Aes3IoF.Tag = "20";
            this.Mod_Aes3IoF.Text = "AES3 I/O (2+2ch)";
            this.Mod_Aes3IoF.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_2wIcS
            // 
            this.Mod_2wIcS.Name = "Mod_2wIcS";
            this.Mod_2wIcS.Size = new System.Drawing.Size(213, 22);
            this.Mod_2wIcS.Tag = "21";
            this.Mod_2wIcS.Text = "2W INTCM (single)";
            this.Mod_2wIcS.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_2wIcD
            // 
            this.Mod_2wIcD.Name = "Mod_2wIcD";
            this.Mod_2wIcD.Size = new System.Drawing.Size(213, 22);
            this.Mod_2wIcD.Tag = "22";
            this.Mod_2wIcD.Text = "2W INTCM (sngle/dual)";
            this.Mod_2wIcD.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_4wIc
            // 
            this.Mod_4wIc.Name = "Mod_4wIc";
            this.Mod_4wIc.Size = new System.Drawing.Size(213, 22);
            this.Mod_4wIc.Tag = "23";
            this.Mod_4wIc.Text = "4W INTCM";
            this.Mod_4wIc.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_Comm
            // 
            this.Mod_Comm.Name = "Mod_Comm";
            this.Mod_Comm.Size = new System.Drawing.Size(213, 22);
            this.Mod_Comm.Tag = "24";
            this.Mod_Comm.Text = "COMM.";
            this.Mod_Comm.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_LineInR
            // 
            this.Mod_LineInR.Name = "Mod_LineInR";
            this.Mod_LineInR.Size = new System.Drawing.Size(213, 22);
            this.Mod_LineInR.Tag = "25";
            this.Mod_LineInR.Text = "LINE IN (8ch:rear)";
            this.Mod_LineInR.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // ModLineOutR
            // 
            this.ModLineOutR.Name = "ModLineOutR";
            this.ModLineOutR.Size = new System.Drawing.Size(213, 22);
            this.ModLineOutR.Tag = "26";
            this.ModLineOutR.Text = "LINE OUT (8ch:rear)";
            this.ModLineOutR.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_Aes3InR
            // 
            this.Mod_Aes3InR.Name = "Mod_Aes3InR";
            this.Mod_Aes3InR.Size = new System.Drawing.Size(213, 22);
            this.Mod_Aes3InR.Tag = "27";
            this.Mod_Aes3InR.Text = "AES3 IN (8ch:rear)";
            this.Mod_Aes3InR.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_Aes3OutR
            // 
            this.Mod_Aes3OutR.Name = "Mod_Aes3OutR";
            this.Mod_Aes3OutR.Size = new System.Drawing.Size(213, 22);
            this.Mod_Aes3OutR.Tag = "28";
            this.Mod_Aes3OutR.Text = "AES3 OUT (8ch:rear)";
            this.Mod_Aes3OutR.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_Aes3IoR
            // 
            this.Mod_Aes3IoR.Name = "Mod_Aes3IoR";
            this.Mod_Aes3IoR.Size = new System.Drawing.Size(213, 22);
            this.Mod_Aes3IoR.Tag = "29";
            this.Mod_Aes3IoR.Text = "AES3 I/O (4+4ch:rear)";
            this.Mod_Aes3IoR.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_MADI
            // 
            this.Mod_MADI.Name = "Mod_MADI";
            this.Mod_MADI.Size = new System.Drawing.Size(213, 22);
            this.Mod_MADI.Tag = "30";
            this.Mod_MADI.Text = "MADI";
            this.Mod_MADI.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_GPI4Ch
            // 
            this.Mod_GPI4Ch.Name = "Mod_GPI4Ch";
            this.Mod_GPI4Ch.Size = new System.Drawing.Size(213, 22);
            this.Mod_GPI4Ch.Tag = "31";
            this.Mod_GPI4Ch.Text = "GPI (4ch)";
            this.Mod_GPI4Ch.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_GPI10Ch
            // 
            this.Mod_GPI10Ch.Name = "Mod_GPI10Ch";
            this.Mod_GPI10Ch.Size = new System.Drawing.Size(213, 22);
            this.Mod_GPI10Ch.Tag = "32";
            this.Mod_GPI10Ch.Text = "GPI (10ch)";
            this.Mod_GPI10Ch.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Mod_Del
            // 
            this.Mod_Del.Name = "Mod_Del";
            this.Mod_Del.Size = new System.Drawing.Size(213, 22);
            this.Mod_Del.Tag = "33";
            this.Mod_Del.Text = "Remove Module";
            this.Mod_Del.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // cntxtMnBox
            // 
            this.cntxtMnBox.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Box_AddCmm,
            this.Box_AddRmt,
            this.Box_AddAud,
            this.Box_AddA8i,
            this.Box_AddA8o,
            this.Box_Del,
            this.Box_ChgID});
            this.cntxtMnBox.Name = "cntxtMnBox";
            this.cntxtMnBox.Size = new System.Drawing.Size(206, 180);
            this.cntxtMnBox.Tag = "";
            // 
            // Box_AddCmm
            // 
            this.Box_AddCmm.Name = "Box_AddCmm";
            this.Box_AddCmm.Size = new System.Drawing.Size(205, 22);
            this.Box_AddCmm.Tag = "40";
            this.Box_AddCmm.Text = "Add Commentary Box";
            this.Box_AddCmm.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Box_AddRmt
            // 
            this.Box_AddRmt.Name = "Box_AddRmt";
            this.Box_AddRmt.Size = new System.Drawing.Size(205, 22);
            this.Box_AddRmt.Tag = "41";
            this.Box_AddRmt.Text = "Add Remote Box";
            this.Box_AddRmt.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Box_AddAud
            // 
            this.Box_AddAud.Name = "Box_AddAud";
            this.Box_AddAud.Size = new System.Drawing.Size(205, 22);
            this.Box_AddAud.Tag = "42";
            this.Box_AddAud.Text = "Add Audio 4i/4o Box";
            this.Box_AddAud.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Box_AddA8i
            // 
            this.Box_AddA8i.Name = "Box_AddA8i";
            this.Box_AddA8i.Size = new System.Drawing.Size(205, 22);
            this.Box_AddA8i.Tag = "43";
            this.Box_AddA8i.Text = "Add Audio 8i Box";
            this.Box_AddA8i.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Box_AddA8o
            // 
            this.Box_AddA8o.Name = "Box_AddA8o";
            this.Box_AddA8o.Size = new System.Drawing.Size(205, 22);
            this.Box_AddA8o.Tag = "44";
            this.Box_AddA8o.Text = "Add Audio 8o Box";
            this.Box_AddA8o.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Box_Del
            // 
            this.Box_Del.Name = "Box_Del";
            this.Box_Del.Size = new System.Drawing.Size(205, 22);
            this.Box_Del.Tag = "45";
            this.Box_Del.Text = "Remove Box";
            this.Box_Del.Click += new System.EventHandler(this.ContxtMenu_Click);
            // 
            // Box_ChgID
            // 
            this.Box_ChgID.Name = "Box_ChgID";
            this.Box_ChgID.Size = new System.Drawing.Size(205, 22);
            this.Box_ChgID.Text = "Change ID";
            // 
            // Form2
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(150, 621);
            this.Controls.Add(this.treeView1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form2";
            this.Text = "Devices";
            this.Move += new System.EventHandler(this.Form2_Move);
            this.Resize += new System.EventHandler(this.Form2_Resize);
            this.cntxtMnUnit.ResumeLayout(false);
            this.cntxtMnMod.ResumeLayout(false);
            this.cntxtMnBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Overwrites the designer captions with strings fetched by index from
        /// Acfrm12.frm2GetText4MyControl. The module-type entries from MIC IN onward keep their
        /// designer text.
        /// </summary>
        private void InitText4MyControl()
        {
            //********************************************
            //メニューコントロールに文字列を表示させる
            //   （コントロールのスペリングミスを見つけやすくする処理）
            //********************************************
            this.Unt_Add16M.Text = Acfrm12.frm2GetText4MyControl(0);
            this.Unt_Add64.Text  = Acfrm12.frm2GetText4MyControl(1);
            this.Unit_AddADS.Text= Acfrm12.frm2GetText4MyControl(2);
            this.Unt_Cpy.Text = Acfrm12.frm2GetText4MyControl(3);
            // This call uses index 50, while the other unit items use 0–3 and 16, so the index
            // order does not follow the menu order.
            this.Unt_Del.Text = Acfrm12.frm2GetText4MyControl(50); //"Remove"
            // Shares index 16 with Box_ChgID, so both Change ID items always show the same
            // caption.
            this.Unt_ChgID.Text = Acfrm12.frm2GetText4MyControl(16);

            this.Mod_AddCmmBx.Text = Acfrm12.frm2GetText4MyControl(4);
            this.Mod_AddRmtBx.Text = Acfrm12.frm2GetText4MyControl(5);
            this.Mod_AddAudBx.Text = Acfrm12.frm2GetText4MyControl(6);
            this.Mod_AddAud8iBx.Text = Acfrm12.frm2GetText4MyControl(7);
            this.Mod_AddAud8oBx.Text = Acfrm12.frm2GetText4MyControl(8);
            // Mod_Del takes index 9, which comes after the five box items at 4–8.
            this.Mod_Del.Text = Acfrm12.frm2GetText4MyControl(9);

            this.Box_AddCmm.Text = Acfrm12.frm2GetText4MyControl(10);
            this.Box_AddRmt.Text = Acfrm12.frm2GetText4MyControl(11);
            this.Box_AddAud.Text = Acfrm12.frm2GetText4MyControl(12);
            this.Box_AddA8i.Text = Acfrm12.frm2GetText4MyControl(13);
            this.Box_AddA8o.Text = Acfrm12.frm2GetText4MyControl(14);
            this.Box_Del.Text = Acfrm12.frm2GetText4MyControl(15);
            this.Box_ChgID.Text = Acfrm12.frm2GetText4MyControl(16);
        }

        /// <summary>
        /// Every close request is cancelled, so the form object and its tree stay in existence.
        /// </summary>
        private void Form2_Cancel(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            //*********************************
            //フォーム２のキャンセルを封じる処理
            //*********************************
            e.Cancel = true;	//フォーム置く処理だ
        }

        /// <summary>
        /// Any size change is reported to Acfrm12.frm2IsResized, which takes no arguments.
        /// </summary>
        private void Form2_Resize(object sender, EventArgs e)
        {
            //*************************************
            //フォーム２をオートリサイズさせる処理
            //*************************************
            Acfrm12.frm2IsResized();
        }

        private void Form2_Move(object sender, EventArgs e)
        {
            //フォームは常に左上(0,0)に置く
            Point loc = new Point(0, 0);
            // Moving the form by any means puts it back at location (0,0).
            Location = loc;
        }

        /// <summary>
        /// Returns the selected node's index at each level, joined with "-", and uses 255 for each
        /// level that is absent. For example, no selection gives "255-255-255", top node 3 gives
        /// "3-255-255", and the third child of module 1 under top node 0 gives "0-1-2".
        /// </summary>
        private string StrOfSelectedNode(TreeView tv, string capture)
        {
            byte top = 255, node = 255, leaf = 255;
            byte get1, get2, get3;

            //＝＝＝セレクトされたノードの位置を「トップ-ノード-リーフ」の文字列で返す＝＝＝
            if (tv.SelectedNode != null)
            {
                // This is the node's index among its siblings; it becomes the top value for a
                // top-level node, and otherwise the deepest part present.
                get3 = (byte)tv.SelectedNode.Index;
                if (tv.SelectedNode.Parent == null)
                {
                    top = get3;
                }
                else
                {
                    get2 = (byte)tv.SelectedNode.Parent.Index;
                    // At two levels, the parent supplies top and the node supplies the middle
                    // part, so leaf stays 255.
                    if (tv.SelectedNode.Parent.Parent == null)
                    {
                        top = get2;
                        node = get3;
                    }
                    else
                    {
                        // At three levels, the grandparent, parent and node fill top, node and
                        // leaf in that order.
                        get1 = (byte)tv.SelectedNode.Parent.Parent.Index;
                        top = get1;
                        node = get2;
                        leaf = get3;
                    }
                }
            }
            return top.ToString() + "-" + node.ToString() + "-" + leaf.ToString();
        }

        /// <summary>
        /// Runs after each selection change, including the changes TreeViewMouseDown makes by
        /// setting SelectedNode.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeView tv;
            TreeNode nd;        //noNullにするために
            int get;
            byte loop;
            bool isRmtmod;

            //****セレクトされたノードのペアレント、ペアレントペレントを検索して１－２－３のいずれかをゲットすべίね****
            tv = (TreeView)sender;
            seldNodeStr = StrOfSelectedNode(tv, "Select");

            //＝＝＝ノードをクリックというかセレクトしたのだから、そいつのコンテキストメニューを戻さなければね＝＝＝
            //****それとモジュールごとのメニューの表示・非表示処理を行う****
            nd = treeView1.SelectedNode;
            if (nd == null)
            {
                // ノードが何も無きゃ、やる事ない
            }
            else
            {
                // Acfrm12 returns a bit mask for the node. Bit 0 marks a module and bit 1 a box.
                // Bit 2 skips the visibility pass, bit 3 clears isRmtmod, bits 4–8 permit the five
                // add-box items, and bit 15 hides the rear entries.
                get = Acfrm12.frm2NodeClicked(nd);
                // A result of 65535 leaves the attached menu and all item visibility as they were.
                if (get == 65535)
                {
                    //null,00h,10h,20h,30h じゃこれっきゃ無いもんね
                }
                else
                {
                    // When bit 2 is set, the visibility code is skipped and get & 7 is 4 or more,
                    // so SetContextMenu falls to its default case and removes the menu.
                    if ((get&0x0004)==0)
                    {
                        // isRmtmod is true only when bit 3 is clear; when it is false, each of the
                        // first five items is hidden.
                        isRmtmod = ((get >> 3) & 1) == 0;     //=0は、ユニット含む全モジュールが０拡張のため
                        // Clearing bits 2 and 3 leaves only bits 0 and 1 in the low three bits,
                        // which become the code passed to SetContextMenu.
                        get &= ~0x000C;     //Reaモードビット(0x0008)を削除
                        if ((get & 1) != 0)
                        {
                            //Module selected
                            for (loop = 0; loop < 5; loop++)
                            {
                                // 16 << loop tests bits 4 to 8 (0x10 to 0x100) for items 0 to 4.
                                if (((16 << loop) & get) == 0 || isRmtmod == false)
                                {
                                    //if RmtMod is 0 then Cmmモジュールは表示しない
                                    cntxtMnMod.Items[loop].Visible = false;
                                }
                                else
                                {
                                    if (loop >= (byte)3)
                                    {
                                        // From item 3 on, unless all of bits 4–8 are set (0x1F0),
                                        // the loop stops at the first permitted item and the swap
                                        // below runs.
                                        if ((get & 0x001F0) != 0x001F0)
                                        {//4W BitSetが0ならAESIOは表示しない
                                            break;
                                        }
                                    }
                                    cntxtMnMod.Items[loop].Visible = true;
                                }
                            }
                            // After a break at 3, item 3 is hidden and item 4 shown; after a break
                            // at 4, the reverse happens. For example, get 0xF1 shows items 0–2,
                            // breaks at 3, hides Add Audio 8i and shows Add Audio 8o whatever bit
                            // 8 holds. By contrast, get 0x1F1 shows all five.
                            if (loop < 5)
                            {
                                cntxtMnMod.Items[loop].Visible = false;
                                cntxtMnMod.Items[((loop == ((byte)3)) ? (byte)4 : (byte)3)].Visible = true;
                            }

                            // When bit 15 is clear, items 15–19 (the rear LINE and AES3 entries)
                            // are shown; when it is set, they are hidden. The other module entries
                            // are not toggled here.
                            if ((get & 0x8000) == 0)
                            {
                                for (loop = 0; loop < 5; loop++)
                                {
                                    cntxtMnMod.Items[(byte)(loop + 15)].Visible = true;
                                }
                            }
                            else
                            {
                                for (loop = 0; loop < 5; loop++)
                                {
                                    cntxtMnMod.Items[(byte)(loop + 15)].Visible = false;
                                }
                            }
                        }
                        else if ((get&2)!=0)
                        {
                            //Box selected
                            for (loop = 0; loop < 5; loop++)
                            {
                                // The box branch applies the same bit tests and swap to the first
                                // five items of cntxtMnBox.
                                if (((16 << loop) & get) == 0 || isRmtmod == false)
                                {
                                    //if RmtMod is 0 then Cmmモジュールは表示しない
                                    cntxtMnBox.Items[loop].Visible = false;
                                }
                                else
                                {
                                    if (loop >= 3)
                                    {
                                        if ((get & 0x001F0) != 0x001F0)
                                        {//4W BitSetが0ならAESIOは表示しない
                                            break;
                                        }
                                    }
                                    cntxtMnBox.Items[loop].Visible = true;
                                }
                            }
                            if (loop < 5)
                            {
                                cntxtMnBox.Items[loop].Visible = false;
                                cntxtMnBox.Items[(loop == 3) ? 4 : 3].Visible = true;
                            }
                        }
                    }
                    // Runs for every result except 65535, so the attached menu follows the latest
                    // selection. A code of 3 (both bits set) also falls to the default case.
                    SetContextMenu((byte)(get & 7));       //モジュールコンテキストメニューを決める：0-ユニット 1-モジュール 2-BOX
                }
            }
        }

        /// <summary>
        /// Forwards a double-click on a node to Acfrm12.frm2NodeDoubleClicked, which takes no
        /// arguments.
        /// </summary>
        private void treeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeView tv = (TreeView)sender;
            StrOfSelectedNode(tv, "Double");

            Acfrm12.frm2NodeDoubleClicked();
        }

        /// <summary>
        /// Fills the unit Change ID submenu with each id whose bit is clear in the used-id mask
        /// from Acfrm12.
        /// </summary>
        private void SetUntChgIDList()
        {
            byte u1, untCnt;
            int use = 0;

            Acfrm12.frm2GetUsedUIdList(ref use);

            // A zero mask leaves the previous drop-down entries in place.
            if (use == 0)
            {
                //未設定！
            }
            else
            {
                // Inverting the mask turns used-id bits into free-id bits; only bits 0–15 are
                // examined.
                int chk = ~use;
                Unt_ChgID.DropDownItems.Clear();

                untCnt = 0;
                for (u1 = 0; u1 < (byte)16; u1++)
                {
                    if ((1 << u1 & chk) != 0)
                    {
                        // Labels are 1-based decimal, so free bit 0 shows "1". For example, use =
                        // 0x0005 yields entries 2, 4, 5 and so on up to 16.
                        int add = u1 + 1;
                        Unt_ChgID.DropDownItems.Add(add.ToString());
                        // untCnt is the index of the entry just added, so its Click can be wired;
                        // the earlier Clear dropped the old entries.
                        Unt_ChgID.DropDownItems[untCnt++].Click += Unt_ChgID_Click;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the box Change ID submenu the same way, but labels each free bit with its 0-based
        /// hex digit.
        /// </summary>
        private void SetBoxChgIDList()
        {
            byte u1, boxCnt;
            int use = 0;

            Acfrm12.frm2GetUsedBxIdList(ref use);

            if (use == 0)
            {
                //未設定！
            }
            else
            {
                int chk = ~use;
                Box_ChgID.DropDownItems.Clear();

                boxCnt = 0;
                for (u1 = 0; u1 < (byte)16; u1++)
                {
                    if ((1 << u1 & chk) != 0)
                    {
                        byte add = u1;
                        // The text is one hex digit from 0 to F, and Tag keeps the raw byte that
                        // Box_ChgID_Click reads back. For example, use = 0x0001 gives entries 1 to
                        // F.
                        Box_ChgID.DropDownItems.Add(add.ToString("X1"));
                        Box_ChgID.DropDownItems[boxCnt].Tag = u1;
                        Box_ChgID.DropDownItems[boxCnt++].Click += Box_ChgID_Click;
                    }
                }
            }
        }

        public void SetContextMenu(byte menu)
        {
            //menu=0-Unit 1-Module 2-BOX
            switch (menu)
            {
                case 0:
                    treeView1.ContextMenuStrip = cntxtMnUnit;
                    // The unit and box menus rebuild their Change ID lists each time they are
                    // attached; the module menu has no such list.
                    SetUntChgIDList();
                    break;
                case 1:
                    treeView1.ContextMenuStrip = cntxtMnMod;
                    break;
                case 2:
                    treeView1.ContextMenuStrip = cntxtMnBox;
                    SetBoxChgIDList();
                    break;
                default:
                    treeView1.ContextMenuStrip = null;
                    break;
            }

            // The code is stored even when it fell to the default case.
            cntxtId = menu;
        }

        //+++++++++++
        private void ContxtMenu_Click(object sender, EventArgs e)
        {
            byte mnuId;

            // The Tag string set in InitializeComponent becomes the command id; for example,
            // Remove Box with Tag "45" calls frm2AddDelNode(45). An item with a Tag that is not
            // numeric would make int.Parse throw.
            mnuId = (byte)int.Parse((string)((ToolStripMenuItem)sender).Tag);       //mnuIdは一意のID
            Acfrm12.frm2AddDelNode(mnuId);
        }

        private void Unt_ChgID_Click(object sender, EventArgs e)
        {
            string text;

            // The caption is the 1-based decimal id built in SetUntChgIDList, and it is passed on
            // as text.
            text = ((ToolStripMenuItem)sender).Text;
            Acfrm12.frm2ChgUnitID(text);
        }

        private void Box_ChgID_Click(object sender, EventArgs e)
        {
            byte box;

            // The Tag holds a boxed byte set in SetBoxChgIDList, so the cast to byte unboxes it
            // directly.
            box = (byte)((ToolStripMenuItem)sender).Tag;
            Acfrm12.frm2ChgBoxID(box);
        }

        /// <summary>
        /// Selects the node whose row contains the vertical position y. It then sets the visibility
        /// of the unit menu items and attaches the menu for the kind of row that was hit.
        /// </summary>
        public void TreeViewMouseDown(int y)
        {
            byte u1, u2, tmp, unts, seldMode3rd;
            byte seldMode1st = 0, seldMode2nd = 0;
            int use = 0;

            int modCnt, node, clickPoint;
            Rectangle rect;

            //クリック位置にシンボルがあるかどうかを検索

            //****その１**** １行に１ノード（ユニットが無い場合は、誰もいない場所を左クリック（右クリックの場合は、nodeはレフトクリックで指定したものを推奨））
            node = treeView1.Nodes.Count;
            // The first pass finds the bottom edge of the last visible row. That row is the last
            // top node, or its last module if the top node is expanded, or that module's last
            // child if the module is expanded too.
            if (node != 0)
            {
                //最後のツリーは拡張されいてるかな？
                if (treeView1.Nodes[node - 1].IsExpanded != false && treeView1.Nodes[node - 1].Nodes.Count != 0)
                {
                    //最後のツリーの最後のモジュールは拡張されているかな？
                    modCnt = treeView1.Nodes[node - 1].Nodes.Count;
                    if (treeView1.Nodes[node - 1].Nodes[modCnt - 1].IsExpanded != false && treeView1.Nodes[node - 1].Nodes[modCnt - 1].Nodes.Count != 0)
                    {
                        unts = (byte)treeView1.Nodes[node - 1].Nodes[modCnt - 1].Nodes.Count;
                        rect = treeView1.Nodes[node - 1].Nodes[modCnt - 1].Nodes[unts - 1].Bounds;   //最後本チャンに追加
                        clickPoint = treeView1.ItemHeight + rect.Y;
                    }
                    else
                    {
                        rect = treeView1.Nodes[node - 1].Nodes[modCnt - 1].Bounds;     //最後のモジュールに追加
                        clickPoint = treeView1.ItemHeight + rect.Y;
                    }
                }
                else
                {
                    rect = treeView1.Nodes[node - 1].Bounds;                //最後のツリーに追加
                    clickPoint = treeView1.ItemHeight + rect.Y;
                }

                // A click below that edge returns early only when some top node is expanded. If
                // every top node is collapsed, the method goes on with nothing newly selected and
                // seldMode3rd at 0.
                if (clickPoint < y)
                {
                    for (u1 = 0; u1 < node && treeView1.Nodes[u1].IsExpanded == false; u1++) ;
                    if (u1 != node)
                    {
                        return;         //なんもなくねｗ
                    }
                }
            }

            //****その２**** 普通の展開されてるノード上
            seldMode3rd = 0;

            // Walks the visible rows top to bottom and selects the first row whose bottom (Y +
            // ItemHeight) is at or below y. seldMode3rd ends as 0 for a top node, 1 or 5 for a
            // module, and 2 for a third-level node.
            for (u1 = 0; u1 < treeView1.Nodes.Count; u1++)
            {
                rect = treeView1.Nodes[u1].Bounds;
                if (y <= rect.Y + treeView1.ItemHeight)
                {
                    // Setting SelectedNode raises AfterSelect when the node changes, which
                    // attaches a menu before this method attaches its own at the end.
                    treeView1.SelectedNode = treeView1.Nodes[u1];
                    break;
                }
                if (treeView1.Nodes[u1].IsExpanded)
                {
                    for (u2 = 0; u2 < treeView1.Nodes[u1].Nodes.Count; u2++)
                    {
                        rect = treeView1.Nodes[u1].Nodes[u2].Bounds;
                        if (y <= rect.Y + treeView1.ItemHeight)
                        {
                            treeView1.SelectedNode = treeView1.Nodes[u1].Nodes[u2];
                            break;
                        }
                        if (treeView1.Nodes[u1].Nodes[u2].IsExpanded)
                        {
                            for (tmp = 0; tmp < treeView1.Nodes[u1].Nodes[u2].Nodes.Count; tmp++)
                            {
                                rect = treeView1.Nodes[u1].Nodes[u2].Nodes[tmp].Bounds;
                                if (y <= rect.Y + treeView1.ItemHeight)
                                {
                                    treeView1.SelectedNode = treeView1.Nodes[u1].Nodes[u2].Nodes[tmp];
                                    break;
                                }
                            }
                            // If the inner loop stopped early, a third-level row was hit, so the
                            // code is 2 and the module loop is left.
                            if (tmp != treeView1.Nodes[u1].Nodes[u2].Nodes.Count)
                            {
                                seldMode3rd = (byte)2;
                                break;
                            }
                        }
                    }
                    if (u2 != treeView1.Nodes[u1].Nodes.Count)
                    {
                        if (seldMode3rd != 0)
                        {
                            break;
                        }
                        else
                        {
                            // frm2GetNos gives a number for this top node. If it is 11, modules at
                            // index 9 or above get code 5; if it is 6, the module at index 5 does.
                            // Code 5 makes SetContextMenu remove the menu.
                            unts = Acfrm12.frm2GetNos(u1);
                            if (unts == (byte)11)
                            {
                                seldMode3rd = (byte)((u2 >= (byte)9) ? 5 : 1);
                                break;
                            }
                            else if (unts == (byte)6)
                            {
                                seldMode3rd = (byte)((u2 == (byte)5) ? 5 : 1);
                                break;
                            }
                            else
                            {
                                seldMode3rd = (byte)1;
                                break;
                            }
                        }
                    }
                }
            }

            //****ここからメニューバーの表示情報をもとに、コンテキストメニューを格納する****

            if (Acfrm12.frm2GetModeAndUnum(ref seldMode1st, ref seldMode2nd) != 0)
            {
                //＝＝＝このカレントノードでは、コンテキストメニューを表示しません＝＝＝
                return;
            }

            // The byte returned here is compared with 255 below to decide whether Copy, Remove and
            // Change ID are hidden.
            unts = Acfrm12.frm2GetUsedUIdList(ref use);

            if (seldMode1st != (byte)00 && seldMode3rd == 0)
            {
                //****１段目 もしくは ２段目をクリック****
                if (seldMode1st != (byte)16 && seldMode2nd == (byte)0)
                {
                    //****１段目****
                    for (u1 = 0; u1 < (byte)6; u1++)
                    {
                        // In the first case, ADS-72 (item 2) is always hidden, and Copy, Remove
                        // and Change ID are hidden when unts is 255.
                        if (u1 == 2 || ((u1 == 3 || u1 == 4 || u1 == 5) && unts == 255))
                        {
                            cntxtMnUnit.Items[u1].Visible = false;
                        }
                        else
                        {
                            cntxtMnUnit.Items[u1].Visible = true;
                        }
                    }
                }
                else
                {
                    //****２段目****
                    for (u1 = 0; u1 < (byte)6; u1++)
                    {
                        // Otherwise only Remove stays visible, plus Change ID when seldMode2nd is
                        // nonzero.
                        if (u1 == 4 || (u1 == 5 && seldMode2nd != 0))
                        {
                            cntxtMnUnit.Items[u1].Visible = true;
                        }
                        else
                        {
                            cntxtMnUnit.Items[u1].Visible = false;
                        }
                    }
                }
            }
            else
            {
                //****１段目 でも ２段目 でもない****
                for (u1 = 0; u1 < (byte)6; u1++)
                {
                    // When seldMode1st is 0 or a deeper row was hit, only the three Add items are
                    // visible; the unit menu itself is attached only when seldMode3rd is 0.
                    if (u1 >= 3)
                    {
                        cntxtMnUnit.Items[u1].Visible = false;
                    }
                    else
                    {
                        cntxtMnUnit.Items[u1].Visible = true;
                    }
                }
            }
            // Attaches the menu for the hit: 0 is unit, 1 is module, 2 is box and 5 is none. This
            // overrides any menu chosen in AfterSelect.
            SetContextMenu(seldMode3rd);
        }

        private void treeView1_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the vertical position is passed, and mouse-downs from every button come here,
            // so left and right clicks both select the row under the pointer.
            TreeViewMouseDown(e.Y);
        }
    }
}
