/*
 * Shows a routing table in a DataGridView (dgvRtLst) beside a scrolling list of slot panels, held
 * in splist and grouped under unit labels. In edit mode, channels dragged from a slot panel onto a
 * grid row are passed to Acfrm17.frm7DragDropRouting, and the grid rows and slot-panel texts are
 * rewritten to match. The Remove menu disconnects channels, and edits to name and group cells are
 * pushed back through Acfrm17. Each routing number that a drop or remove touches is collected in
 * chgdRtNoLst, and UpdateStatusOfEachRow then recolours those rows and sets their status image.
 * SortByRtNo switches the grid between two row layouts, which changes how rows are found, moved
 * and shaded. The form also lays out its two panes on resize and prints the grid page by page in
 * millimetres.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace LwcV2
{
	public partial class Form7 : Form
	{
		/// <summary>
		/// Pairs a grid row with the source channel name found there during a drop, so
		/// ChangedChName can be replayed for that row once all dropped channels have been placed.
		/// </summary>
		private class NM_OF_RTNO
		{
			/// <summary>
			/// Grid row whose SrcNm cell held the name when the drop wrote the routing.
			/// </summary>
			public int row;

			/// <summary>
			/// Name read before the drop rewrote the row; stays null when there is nothing to
			/// replay.
			/// </summary>
			public string name;
		}

		/// <summary>
		/// Slot panels shown inside pnlChLst; pNum and Sltpnls are how the rest of the form walks
		/// them.
		/// </summary>
		private SPLst splist;

		/// <summary>
		/// True while the form is in edit mode; it gates dropping, the Remove menu, multi-select
		/// and editing of the name and group columns.
		/// </summary>
		private bool rtEdit;

		/// <summary>
		/// Last grid row under the cursor during DragOver in edit mode; DragDrop uses it as the
		/// drop target and reads no position of its own.
		/// </summary>
		private int rowIdx2Drp;

		/// <summary>
		/// Row of the last CellMouseDown, -1 for header clicks; MouseClick checks it before showing
		/// the context menu.
		/// </summary>
		private int SeldRowIdx;

		/// <summary>
		/// Column of the last CellMouseDown, -1 for the row header; only columns 4, 5, 6, 9 and 10
		/// can open the menu.
		/// </summary>
		private int SeldColIdx;

		/// <summary>
		/// Zero-based page that the next PrintPage call draws; PrintPage advances it and sets it
		/// back to 0 when the rows run out.
		/// </summary>
		private int page;

		/// <summary>
		/// Rows per printed page, set by SetPrintPageParams; each row is 5 mm tall.
		/// </summary>
		private int pageRowCnt;

		/// <summary>
		/// Printable page height in millimetres, derived from the paper size given in hundredths of
		/// an inch.
		/// </summary>
		private int pageH;

		/// <summary>
		/// Page width in millimetres, computed the same way as pageH.
		/// </summary>
		private int pageW;

		/// <summary>
		/// Keeps the message of the last caught exception; nothing in this form reads it back.
		/// </summary>
		private string catchedErrStr;

		/// <summary>
		/// Re-entry guard for the CellValueChanged handler, whose helpers write into grid cells
		/// themselves.
		/// </summary>
		private bool dgvRtLst_CellValueChanged_doing;

		/// <summary>
		/// True when the grid is ordered by routing number. False selects the other layout, in
		/// which input rows without a routing show "--" in RtNo and rows are shaded by channel.
		/// </summary>
		private bool SortByRtNo;

		/// <summary>
		/// Routing numbers touched by the current drop or remove; cleared when each starts, kept
		/// free of duplicates by AddRtNo2ChgdList, and read by UpdateStatusOfEachRow.
		/// </summary>
		private int[] chgdRtNoLst;

		private IContainer components;

		private ContextMenuStrip cntxtMnRtLst;

		private ToolStripMenuItem strpMnRtLstDel;

		private Button btnRtMode;

		private Panel pnlChLstTitle;

		private Label lblChLstUid;

		private PictureBox picChLstName;

		private PictureBox picChLstR;

		private Label lblChLstName;

		private Button btnRtOrder;

		private SplitContainer splFrm7;

		private Label lblRtOdr;

		private Button btnRtApply;

		private Button btnFrm7Cc;

		private PrintPreviewDialog printPreviewDialog1;

		private PrintDocument printDocument1;

		private ComboBox cbxFrm7;

		private PageSetupDialog pageSetupDialog1;

		private PrintDialog printDialog1;

		private Label lblRtMode;

		private CheckBox chkFrm7;

		private Label label1;

		private ComboBox cbxChLstUid;

		private DataGridViewImageColumn RtSts;

		private DataGridViewTextBoxColumn RtNo;

		private DataGridViewTextBoxColumn SrcUid;

		private DataGridViewTextBoxColumn SrcSltBx;

		private DataGridViewTextBoxColumn SrcCh;

		private DataGridViewTextBoxColumn SrcNm;

		private DataGridViewTextBoxColumn Grp;

		private DataGridViewTextBoxColumn DsnUid;

		private DataGridViewTextBoxColumn DsnSltBx;

		private DataGridViewTextBoxColumn DsnCh;

		private DataGridViewTextBoxColumn DsnNm;

		private DataGridViewTextBoxColumn SubCh;

		private Button btnRtCn2Nrn;

		/// <summary>
		/// Sixteen unit labels stacked at the left edge of pnlChLst, one per unit shown; each is 52
		/// px tall per slot panel of that unit.
		/// </summary>
		private Label[] lblRtUid;

		private DataGridView dgvRtLst;

		/// <summary>
		/// Status icons, indexed by the status number 0–5 that SetColorForStatus writes into the
		/// RtSts cell.
		/// </summary>
		public ImageList imgLstRts;

		private Panel pnlChLst;

		public bool RtEdit
		{
			get
			{
				return rtEdit;
			}
			set
			{
				rtEdit = value;
			}
		}

		public SPLst SPList
		{
			get
			{
				return splist;
			}
		}

		/// <summary>
		/// If any initialisation step throws, flag stays false and the finally block disposes the
		/// half-built form before the exception leaves the constructor. InitUnitIDPanels must
		/// follow InitializeComponent because it adds its labels to pnlChLst, and OtherInitialize
		/// needs the finished controls to set their texts.
		/// </summary>
		public Form7()
		{
			bool flag = false;
			try
			{
				InitializeComponent();
				InitUnitIDPanels();
				OtherInitialize();
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Disposes the container that owns the context menu and the image list.
		/// </summary>
		private void DisposeComponents()
		{
			if (components != null)
			{
				components.Dispose();
			}
		}

		/// <summary>
		/// Creates and places every control and wires the event handlers, but not CellValueChanged,
		/// which AddDelCellValueChgdHdlr attaches later. It builds the 12 grid columns whose
		/// positions other methods use as numbers: RtSts 0, RtNo 1, source side 2–6 (SrcUid,
		/// SrcSltBx, SrcCh, SrcNm, Grp) and destination side 7–11 (DsnUid, DsnSltBx, DsnCh, DsnNm,
		/// SubCh). All columns start read-only. The image list gets six blank 15x15 bitmaps under
		/// key names, so status indices run 0–5.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			DataGridViewColumn[] columns;
			ComponentResourceManager resources;
			DataGridViewCellStyle dataGridViewCellStyle;
			ToolStripItem[] items;
			DataGridViewCellStyle styleT, styleT2, styleT3, styleT4, styleT5, styleT6, styleT7, styleT8, styleT9;
			DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
			styleT9 = new DataGridViewCellStyle();
			styleT8 = new DataGridViewCellStyle();
			styleT7 = new DataGridViewCellStyle();
			styleT6 = new DataGridViewCellStyle();
			styleT5 = new DataGridViewCellStyle();
			styleT4 = new DataGridViewCellStyle();
			styleT3 = new DataGridViewCellStyle();
			styleT2 = new DataGridViewCellStyle();
			styleT = new DataGridViewCellStyle();
			dataGridViewCellStyle = new DataGridViewCellStyle();
			resources = new ComponentResourceManager(typeof(LwcV2.Form7));
			dgvRtLst = new DataGridView();
			RtSts = new DataGridViewImageColumn();
			RtNo = new DataGridViewTextBoxColumn();
			SrcUid = new DataGridViewTextBoxColumn();
			SrcSltBx = new DataGridViewTextBoxColumn();
			SrcCh = new DataGridViewTextBoxColumn();
			SrcNm = new DataGridViewTextBoxColumn();
			Grp = new DataGridViewTextBoxColumn();
			DsnUid = new DataGridViewTextBoxColumn();
			DsnSltBx = new DataGridViewTextBoxColumn();
			DsnCh = new DataGridViewTextBoxColumn();
			DsnNm = new DataGridViewTextBoxColumn();
			SubCh = new DataGridViewTextBoxColumn();
			cntxtMnRtLst = new ContextMenuStrip(components);
			strpMnRtLstDel = new ToolStripMenuItem();
			imgLstRts = new ImageList(components);
			pnlChLst = new Panel();
			btnRtMode = new Button();
			btnRtApply = new Button();
			pnlChLstTitle = new Panel();
			cbxChLstUid = new ComboBox();
			label1 = new Label();
			lblChLstName = new Label();
			picChLstR = new PictureBox();
			picChLstName = new PictureBox();
			lblChLstUid = new Label();
			btnRtOrder = new Button();
			splFrm7 = new SplitContainer();
			lblRtMode = new Label();
			chkFrm7 = new CheckBox();
			btnRtCn2Nrn = new Button();
			cbxFrm7 = new ComboBox();
			btnFrm7Cc = new Button();
			lblRtOdr = new Label();
			printPreviewDialog1 = new PrintPreviewDialog();
			printDocument1 = new PrintDocument();
			pageSetupDialog1 = new PageSetupDialog();
			printDialog1 = new PrintDialog();
			((ISupportInitialize)dgvRtLst).BeginInit();
			cntxtMnRtLst.SuspendLayout();
			pnlChLstTitle.SuspendLayout();
			((ISupportInitialize)picChLstR).BeginInit();
			((ISupportInitialize)picChLstName).BeginInit();
			splFrm7.Panel1.SuspendLayout();
			splFrm7.Panel2.SuspendLayout();
			splFrm7.SuspendLayout();
			SuspendLayout();
			dgvRtLst.AllowUserToAddRows = false;
			dgvRtLst.AllowUserToDeleteRows = false;
			dgvRtLst.AllowUserToResizeRows = false;
			Size size;
			dgvRtLst.BackgroundColor = Color.WhiteSmoke;
			dgvRtLst.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			columns = new DataGridViewColumn[12]
			{
				RtSts,
				RtNo,
				SrcUid,
				SrcSltBx,
				SrcCh,
				SrcNm,
				Grp,
				DsnUid,
				DsnSltBx,
				DsnCh,
				DsnNm,
				SubCh
			};
			dgvRtLst.Columns.AddRange(columns);
			Point location = new Point(8, 40);
			dgvRtLst.Location = location;
			dgvRtLst.MultiSelect = false;
			dgvRtLst.Name = "dgvRtLst";
			dgvRtLst.RowHeadersWidth = 20;
			dgvRtLst.RowTemplate.Height = 21;
			size = new Size(622, 619);
			dgvRtLst.Size = size;
			dgvRtLst.TabIndex = 4;
			dgvRtLst.CellMouseUp += dgvRtLst_CellMouseUp;
			dgvRtLst.MouseClick += dgvRtLst_MouseClick;
			dgvRtLst.CellMouseDown += dgvRtLst_CellMouseDown;
			dgvRtLst.DragOver += dgvRtLst_DragOver;
			dgvRtLst.DragEnter += dgvRtLst_DragEnter;
			dgvRtLst.MouseEnter += dgvRtLst_MouseEnter;
			dgvRtLst.DragDrop += dgvRtLst_DragDrop;
			RtSts.Frozen = true;
			RtSts.HeaderText = "Status";
			RtSts.Name = "RtSts";
			RtSts.ReadOnly = true;
			RtSts.Width = 37;
			dataGridViewCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle.Font = new Font("MS UI Gothic", 9f, FontStyle.Bold, GraphicsUnit.Point, 128);
			RtNo.DefaultCellStyle = dataGridViewCellStyle;
			RtNo.Frozen = true;
			RtNo.HeaderText = "Routing No.";
			RtNo.Name = "RtNo";
			RtNo.ReadOnly = true;
			RtNo.SortMode = DataGridViewColumnSortMode.NotSortable;
			RtNo.Width = 47;
			dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
			SrcUid.DefaultCellStyle = dataGridViewCellStyle2;
			SrcUid.HeaderText = "Unit ID";
			SrcUid.Name = "SrcUid";
			SrcUid.ReadOnly = true;
			SrcUid.SortMode = DataGridViewColumnSortMode.NotSortable;
			SrcUid.Width = 30;
			styleT9.Alignment = DataGridViewContentAlignment.MiddleCenter;
			SrcSltBx.DefaultCellStyle = styleT9;
			SrcSltBx.HeaderText = "Slot / Box";
			SrcSltBx.Name = "SrcSltBx";
			SrcSltBx.ReadOnly = true;
			SrcSltBx.SortMode = DataGridViewColumnSortMode.NotSortable;
			SrcSltBx.Width = 70;
			styleT8.Alignment = DataGridViewContentAlignment.MiddleCenter;
			SrcCh.DefaultCellStyle = styleT8;
			SrcCh.HeaderText = "Ch";
			SrcCh.Name = "SrcCh";
			SrcCh.ReadOnly = true;
			SrcCh.SortMode = DataGridViewColumnSortMode.NotSortable;
			SrcCh.Width = 38;
			styleT7.Alignment = DataGridViewContentAlignment.MiddleLeft;
			SrcNm.DefaultCellStyle = styleT7;
			SrcNm.HeaderText = "Input Ch Name";
			SrcNm.Name = "SrcNm";
			SrcNm.ReadOnly = true;
			SrcNm.SortMode = DataGridViewColumnSortMode.NotSortable;
			SrcNm.Width = 137;
			styleT6.Alignment = DataGridViewContentAlignment.MiddleCenter;
			Grp.DefaultCellStyle = styleT6;
			Grp.DividerWidth = 2;
			Grp.HeaderText = "Grp No.";
			Grp.Name = "Grp";
			Grp.ReadOnly = true;
			Grp.SortMode = DataGridViewColumnSortMode.NotSortable;
			Grp.Width = 30;
			styleT5.Alignment = DataGridViewContentAlignment.MiddleCenter;
			DsnUid.DefaultCellStyle = styleT5;
			DsnUid.HeaderText = "Unit ID";
			DsnUid.Name = "DsnUid";
			DsnUid.ReadOnly = true;
			DsnUid.SortMode = DataGridViewColumnSortMode.NotSortable;
			DsnUid.Width = 30;
			styleT4.Alignment = DataGridViewContentAlignment.MiddleCenter;
			DsnSltBx.DefaultCellStyle = styleT4;
			DsnSltBx.HeaderText = "Slot / Box";
			DsnSltBx.Name = "DsnSltBx";
			DsnSltBx.ReadOnly = true;
			DsnSltBx.SortMode = DataGridViewColumnSortMode.NotSortable;
			DsnSltBx.Width = 70;
			styleT3.Alignment = DataGridViewContentAlignment.MiddleCenter;
			DsnCh.DefaultCellStyle = styleT3;
			DsnCh.HeaderText = "Ch";
			DsnCh.Name = "DsnCh";
			DsnCh.ReadOnly = true;
			DsnCh.SortMode = DataGridViewColumnSortMode.NotSortable;
			DsnCh.Width = 25;
			styleT2.Alignment = DataGridViewContentAlignment.MiddleLeft;
			DsnNm.DefaultCellStyle = styleT2;
			DsnNm.HeaderText = "Output Ch Name";
			DsnNm.Name = "DsnNm";
			DsnNm.ReadOnly = true;
			DsnNm.SortMode = DataGridViewColumnSortMode.NotSortable;
			DsnNm.Width = 137;
			styleT.Alignment = DataGridViewContentAlignment.MiddleCenter;
			SubCh.DefaultCellStyle = styleT;
			SubCh.HeaderText = "Sub- Ch";
			SubCh.Name = "SubCh";
			SubCh.ReadOnly = true;
			SubCh.SortMode = DataGridViewColumnSortMode.NotSortable;
			SubCh.Width = 30;
			items = new ToolStripItem[1]
			{
				strpMnRtLstDel
			};
			cntxtMnRtLst.Items.AddRange(items);
			cntxtMnRtLst.Name = "cntxtMnRtLst";
			size = new Size(125, 26);
			cntxtMnRtLst.Size = size;
			strpMnRtLstDel.Name = "strpMnRtLstDel";
			size = new Size(124, 22);
			strpMnRtLstDel.Size = size;
			strpMnRtLstDel.Text = "Remove";
			strpMnRtLstDel.Click += strpMnRtLstDel_Click;
			for (int i = 0; i < 6; i++) imgLstRts.Images.Add(new Bitmap(15, 15));
			imgLstRts.TransparentColor = Color.Transparent;
			imgLstRts.Images.SetKeyName(0, "maru15x15.gif");
			imgLstRts.Images.SetKeyName(1, "sankaku15x15.gif");
			imgLstRts.Images.SetKeyName(2, "shikaku15x15.gif");
			imgLstRts.Images.SetKeyName(3, "nashi15x15.gif");
			imgLstRts.Images.SetKeyName(4, "hoshi15x15.gif");
			imgLstRts.Images.SetKeyName(5, "batsu15x15.gif");
			pnlChLst.AutoScroll = true;
			pnlChLst.BackColor = Color.WhiteSmoke;
			pnlChLst.BorderStyle = BorderStyle.FixedSingle;
			location = new Point(0, 73);
			pnlChLst.Location = location;
			pnlChLst.Name = "pnlChLst";
			size = new Size(311, 586);
			pnlChLst.Size = size;
			pnlChLst.TabIndex = 3;
			location = new Point(5, 9);
			btnRtMode.Location = location;
			btnRtMode.Name = "btnRtMode";
			size = new Size(125, 23);
			btnRtMode.Size = size;
			btnRtMode.TabIndex = 1;
			btnRtMode.UseVisualStyleBackColor = true;
			btnRtMode.Click += btnRtMode_Click;
			btnRtApply.Enabled = false;
			location = new Point(235, 9);
			btnRtApply.Location = location;
			btnRtApply.Name = "btnRtApply";
			size = new Size(58, 23);
			btnRtApply.Size = size;
			btnRtApply.TabIndex = 2;
			btnRtApply.UseVisualStyleBackColor = true;
			btnRtApply.Click += btnRtApply_Click;
			pnlChLstTitle.BackColor = Color.Transparent;
			pnlChLstTitle.Controls.Add(cbxChLstUid);
			pnlChLstTitle.Controls.Add(label1);
			pnlChLstTitle.Controls.Add(lblChLstName);
			pnlChLstTitle.Controls.Add(picChLstR);
			pnlChLstTitle.Controls.Add(picChLstName);
			pnlChLstTitle.Controls.Add(lblChLstUid);
			location = new Point(0, 40);
			pnlChLstTitle.Location = location;
			pnlChLstTitle.Name = "pnlChLstTitle";
			size = new Size(311, 33);
			pnlChLstTitle.Size = size;
			pnlChLstTitle.TabIndex = 12;
			cbxChLstUid.FlatStyle = FlatStyle.Popup;
			cbxChLstUid.FormattingEnabled = true;
			location = new Point(0, 0);
			cbxChLstUid.Location = location;
			cbxChLstUid.Name = "cbxChLstUid";
			size = new Size(36, 20);
			cbxChLstUid.Size = size;
			cbxChLstUid.TabIndex = 11;
			cbxChLstUid.Visible = false;
			cbxChLstUid.SelectedIndexChanged += cbxChLstUid_SelectedIndexChanged;
			label1.BackColor = Color.Transparent;
			label1.Image = (Image)resources.GetObject("label1.Image");
			location = new Point(30, 0);
			label1.Location = location;
			label1.Name = "label1";
			size = new Size(87, 33);
			label1.Size = size;
			label1.TabIndex = 10;
			label1.TextAlign = ContentAlignment.MiddleCenter;
			lblChLstName.BackColor = SystemColors.ButtonFace;
			location = new Point(123, 10);
			lblChLstName.Location = location;
			lblChLstName.Name = "lblChLstName";
			size = new Size(85, 12);
			lblChLstName.Size = size;
			lblChLstName.TabIndex = 8;
			lblChLstName.Text = "Ch No. / Name";
			picChLstR.BackgroundImage = (Image)resources.GetObject("picChLstR.BackgroundImage");
			location = new Point(308, 0);
			picChLstR.Location = location;
			picChLstR.Name = "picChLstR";
			size = new Size(3, 33);
			picChLstR.Size = size;
			picChLstR.TabIndex = 0;
			picChLstR.TabStop = false;
			picChLstName.BackgroundImage = (Image)resources.GetObject("picChLstName.BackgroundImage");
			picChLstName.BackgroundImageLayout = ImageLayout.Stretch;
			location = new Point(117, 0);
			picChLstName.Location = location;
			picChLstName.Name = "picChLstName";
			size = new Size(191, 33);
			picChLstName.Size = size;
			picChLstName.TabIndex = 7;
			picChLstName.TabStop = false;
			lblChLstUid.BackColor = Color.Transparent;
			location = new Point(0, 0);
			lblChLstUid.Location = location;
			lblChLstUid.Name = "lblChLstUid";
			size = new Size(33, 33);
			lblChLstUid.Size = size;
			lblChLstUid.TabIndex = 6;
			lblChLstUid.TextAlign = ContentAlignment.MiddleCenter;
			lblChLstUid.MouseLeave += lblChLstUid_MouseLeave;
			lblChLstUid.Click += lblChLstUid_Click;
			lblChLstUid.MouseEnter += lblChLstUid_MouseEnter;
			location = new Point(13, 9);
			btnRtOrder.Location = location;
			btnRtOrder.Name = "btnRtOrder";
			size = new Size(80, 23);
			btnRtOrder.Size = size;
			btnRtOrder.TabIndex = 1;
			btnRtOrder.UseVisualStyleBackColor = true;
			btnRtOrder.Click += btnRtOrder_Click;
			splFrm7.BackColor = Color.Transparent;
			location = new Point(10, 0);
			splFrm7.Location = location;
			splFrm7.Name = "splFrm7";
			splFrm7.Panel1.Controls.Add(lblRtMode);
			splFrm7.Panel1.Controls.Add(pnlChLstTitle);
			splFrm7.Panel1.Controls.Add(pnlChLst);
			splFrm7.Panel1.Controls.Add(btnRtApply);
			splFrm7.Panel1.Controls.Add(btnRtMode);
			splFrm7.Panel1.Click += splFrm7_Panel1_Click;
			splFrm7.Panel2.Controls.Add(chkFrm7);
			splFrm7.Panel2.Controls.Add(btnRtCn2Nrn);
			splFrm7.Panel2.Controls.Add(cbxFrm7);
			splFrm7.Panel2.Controls.Add(btnFrm7Cc);
			splFrm7.Panel2.Controls.Add(lblRtOdr);
			splFrm7.Panel2.Controls.Add(dgvRtLst);
			splFrm7.Panel2.Controls.Add(btnRtOrder);
			splFrm7.Panel2.Click += splFrm7_Panel2_Click;
			size = new Size(945, 656);
			splFrm7.Size = size;
			splFrm7.SplitterDistance = 311;
			splFrm7.TabIndex = 14;
			splFrm7.SplitterMoved += splFrm7_SplitterMoved;
			lblRtMode.BackColor = Color.Transparent;
			lblRtMode.Font = new Font("MS UI Gothic", 9f, FontStyle.Bold, GraphicsUnit.Point, 128);
			lblRtMode.ForeColor = Color.LimeGreen;
			lblRtMode.Image = (Image)resources.GetObject("lblRtMode.Image");
			location = new Point(140, 10);
			lblRtMode.Location = location;
			lblRtMode.Name = "lblRtMode";
			size = new Size(75, 20);
			lblRtMode.Size = size;
			lblRtMode.TabIndex = 15;
			lblRtMode.Text = "lblRtMode";
			lblRtMode.TextAlign = ContentAlignment.MiddleCenter;
			chkFrm7.AutoSize = true;
			chkFrm7.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			location = new Point(208, 3);
			chkFrm7.Location = location;
			chkFrm7.Name = "chkFrm7";
			size = new Size(15, 14);
			chkFrm7.Size = size;
			chkFrm7.TabIndex = 15;
			chkFrm7.UseVisualStyleBackColor = true;
			btnRtCn2Nrn.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
			location = new Point(208, 19);
			btnRtCn2Nrn.Location = location;
			btnRtCn2Nrn.Name = "btnRtCn2Nrn";
			size = new Size(200, 19);
			btnRtCn2Nrn.Size = size;
			btnRtCn2Nrn.TabIndex = 16;
			btnRtCn2Nrn.UseVisualStyleBackColor = true;
			btnRtCn2Nrn.Click += btnRtCn2Nrn_Click;
			cbxFrm7.FlatStyle = FlatStyle.Popup;
			cbxFrm7.FormattingEnabled = true;
			location = new Point(425, 11);
			cbxFrm7.Location = location;
			cbxFrm7.Name = "cbxFrm7";
			size = new Size(95, 20);
			cbxFrm7.Size = size;
			cbxFrm7.TabIndex = 2;
			cbxFrm7.SelectedIndexChanged += cbxFrm7_SelectedIndexChanged;
			btnFrm7Cc.DialogResult = DialogResult.Cancel;
			location = new Point(535, 9);
			btnFrm7Cc.Location = location;
			btnFrm7Cc.Name = "btnFrm7Cc";
			size = new Size(90, 23);
			btnFrm7Cc.Size = size;
			btnFrm7Cc.TabIndex = 3;
			btnFrm7Cc.UseVisualStyleBackColor = true;
			btnFrm7Cc.Click += btnFrm7Cc_Click;
			lblRtOdr.BackColor = Color.Transparent;
			lblRtOdr.Font = new Font("MS UI Gothic", 9f, FontStyle.Bold, GraphicsUnit.Point, 128);
			lblRtOdr.ForeColor = Color.Khaki;
			lblRtOdr.Image = (Image)resources.GetObject("lblRtOdr.Image");
			location = new Point(103, 10);
			lblRtOdr.Location = location;
			lblRtOdr.Name = "lblRtOdr";
			size = new Size(95, 20);
			lblRtOdr.Size = size;
			lblRtOdr.TabIndex = 14;
			lblRtOdr.Text = "lblRtOdr";
			lblRtOdr.TextAlign = ContentAlignment.MiddleCenter;
			size = new Size(0, 0);
			printPreviewDialog1.AutoScrollMargin = size;
			size = new Size(0, 0);
			printPreviewDialog1.AutoScrollMinSize = size;
			size = new Size(400, 300);
			printPreviewDialog1.ClientSize = size;
			printPreviewDialog1.Document = printDocument1;
			printPreviewDialog1.Enabled = true;
			printPreviewDialog1.Icon = (Icon)resources.GetObject("printPreviewDialog1.Icon");
			printPreviewDialog1.Name = "printPreviewDialog1";
			printPreviewDialog1.Visible = false;
			printDocument1.PrintPage += printDocument1_PrintPage;
			pageSetupDialog1.AllowMargins = false;
			pageSetupDialog1.AllowOrientation = false;
			pageSetupDialog1.Document = printDocument1;
			pageSetupDialog1.EnableMetric = true;
			printDialog1.AllowSomePages = true;
			printDialog1.Document = printDocument1;
			printDialog1.UseEXDialog = true;
			AutoScaleMode = AutoScaleMode.None;
			BackColor = Color.LightGray;
			size = new Size(965, 666);
			ClientSize = size;
			Controls.Add(splFrm7);
			Icon = (Icon)resources.GetObject("$this.Icon");
			KeyPreview = true;
			Name = "Form7";
			StartPosition = FormStartPosition.Manual;
			Deactivate += Form7_Deactivate;
			KeyPress += Form7_KeyPress;
			Resize += Form7_Resize;
			KeyDown += Form7_KeyDown;
			((ISupportInitialize)dgvRtLst).EndInit();
			cntxtMnRtLst.ResumeLayout(false);
			pnlChLstTitle.ResumeLayout(false);
			((ISupportInitialize)picChLstR).EndInit();
			((ISupportInitialize)picChLstName).EndInit();
			splFrm7.Panel1.ResumeLayout(false);
			splFrm7.Panel2.ResumeLayout(false);
			splFrm7.Panel2.PerformLayout();
			splFrm7.ResumeLayout(false);
			ResumeLayout(false);
		}

		/// <summary>
		/// Hooks Closing, creates the empty SPLst, and starts in monitor mode with the name and
		/// group columns read-only and the grid ordered by routing number. It then fills control
		/// texts from Acfrm17.frm7Str4Control by numeric id.
		/// </summary>
		private void OtherInitialize()
		{
			Closing += Form7_Cancel;
			splist = new SPLst();
			rtEdit = false;
			ChNmRdOnlyStatus(true);
			SortByRtNo = true;
			chgdRtNoLst = new int[0];
			btnRtMode.Text = Acfrm17.frm7Str4Control(0) + "(Ctrl+E)";
			btnFrm7Cc.Text = Acfrm17.frm7Str4Control(1) + "(Alt+F4)";
			btnRtApply.Text = Acfrm17.frm7Str4Control(50);
			btnRtOrder.Text = Acfrm17.frm7Str4Control(3) + "(Ctrl+S)";
			btnRtCn2Nrn.Text = Acfrm17.frm7Str4Control(70);
			SetTxt_lblRtOdr(Acfrm17.frm7Str4Control(4));
			lblRtMode.Text = Acfrm17.frm7Str4Control(6);
			dgvRtLst_CellValueChanged_doing = false;
			chkFrm7.Text = Acfrm17.frm7Str4Control(51);
			strpMnRtLstDel.Text = Acfrm17.frm7Str4Control(40);
			RtSts.HeaderText = Acfrm17.frm7Str4Control(8);
			SrcNm.HeaderText = Acfrm17.frm7Str4Control(9);
			DsnNm.HeaderText = Acfrm17.frm7Str4Control(10);
			// Entry 0 of the print combo is the idle entry that cbxFrm7_SelectedIndexChanged
			// returns to after each action; entries 1–3 open setup, preview and print.
			object[] items = new object[4]
			{
				Acfrm17.frm7Str4Control(11),
				Acfrm17.frm7Str4Control(12) + "...",
				Acfrm17.frm7Str4Control(13) + "...",
				Acfrm17.frm7Str4Control(14) + "..."
			};
			cbxFrm7.Items.AddRange(items);
			// The handler is already wired, so this fires it once; index 0 matches no action.
			cbxFrm7.SelectedIndex = 0;
			// PrintPage uses these margin numbers directly as millimetre offsets after switching
			// the page unit to millimetres.
			pageSetupDialog1.PageSettings.Margins = new Margins(10, 10, 15, 10);
		}

		/// <summary>
		/// Creates 16 hidden unit labels inside pnlChLst, 30 px wide and 52 px apart, alternating
		/// MidnightBlue for even and DarkGray for odd indices. SetUnitLbl later sizes and shows
		/// them.
		/// </summary>
		private void InitUnitIDPanels()
		{
			lblRtUid = new Label[16];
			int k = 0;
			do
			{
				lblRtUid[k] = new Label();
				k++;
			}
			while (k < 16);
			SuspendLayout();
			for (int i = 0; i < 16; i++)
			{
				pnlChLst.Controls.Add(lblRtUid[i]);
			}
			int j = 0;
			int y = 0;
			// The loop ends when y reaches 832, which is 16 × 52, so j covers exactly 0 to 15.
			do
			{
				lblRtUid[j].Font = new Font("MS UI Gothic", 12f, FontStyle.Bold, GraphicsUnit.Point, 128);
				lblRtUid[j].Visible = false;
				lblRtUid[j].ForeColor = Color.Khaki;
				lblRtUid[j].BackColor = (((j & 1) != 0) ? Color.DarkGray : Color.MidnightBlue);
				lblRtUid[j].Location = new Point(0, y);
				lblRtUid[j].Name = "lblRtUid" + j;
				lblRtUid[j].Size = new Size(30, 52);
				lblRtUid[j].TabStop = false;
				lblRtUid[j].TextAlign = ContentAlignment.MiddleCenter;
				lblRtUid[j].Click += lblRtUid_Click;
				j++;
				y += 52;
			}
			while (y < 832);
			// Header image in its non-hover state, the same one MouseLeave restores.
			lblChLstUid.BackgroundImage = Acfrm17.frm7GetChLstUidImg(false);
			ResumeLayout(false);
		}

		public void Form7_pnlChLstFocus()
		{
			pnlChLst.Focus();
		}

		/// <summary>
		/// A click on a unit label moves focus to the panel list.
		/// </summary>
		private void lblRtUid_Click(object sender, EventArgs e)
		{
			Form7_pnlChLstFocus();
		}

		/// <summary>
		/// Adds a panel through splist.Add with pnlChLst as parent, between layout suspend and
		/// resume so the additions lay out once. It returns splist's result unchanged.
		/// </summary>
		public int AddSlotPanel(int code, string sltbxStr, string typeStr, string[] ch_name, byte type)
		{
			pnlChLstTitle.SuspendLayout();
			((ISupportInitialize)picChLstR).BeginInit();
			((ISupportInitialize)picChLstName).BeginInit();
			SuspendLayout();
			int result = splist.Add(ref pnlChLst, code, sltbxStr, typeStr, ch_name, type);
			pnlChLstTitle.ResumeLayout(false);
			((ISupportInitialize)picChLstR).EndInit();
			((ISupportInitialize)picChLstName).EndInit();
			ResumeLayout(false);
			return result;
		}

		/// <summary>
		/// Empties splist, hides all 16 unit labels and clears the unit jump combo, so SetUnitLbl
		/// can refill both from index 0.
		/// </summary>
		public void ClearSlotPanels()
		{
			pnlChLstTitle.SuspendLayout();
			((ISupportInitialize)picChLstR).BeginInit();
			((ISupportInitialize)picChLstName).BeginInit();
			SuspendLayout();
			splist.Clear();
			pnlChLstTitle.ResumeLayout(false);
			((ISupportInitialize)picChLstR).EndInit();
			((ISupportInitialize)picChLstName).EndInit();
			ResumeLayout(false);
			int i = 0;
			do
			{
				lblRtUid[i].Visible = false;
				i++;
			}
			while (i < 16);
			cbxChLstUid.Items.Clear();
		}

		/// <summary>
		/// Places label idx directly below label idx−1 (label 0 at y 0), makes it pnlCnt × 52 px
		/// tall, and shows uid+1 as its text. Example: label 0 with pnlCnt 3 is 156 px tall, so
		/// label 1 starts at y 156. Labels must therefore be set in index order. Because each call
		/// also appends to cbxChLstUid, combo item i belongs to label i.
		/// </summary>
		public void SetUnitLbl(int idx, byte uid, byte pnlCnt)
		{
			// Scrolling to the top first makes the previous label's Bounds unscrolled positions,
			// which the new label's Y is built from.
			pnlChLst.VerticalScroll.Value = 0;
			int y;
			if (idx != 0)
			{
				Rectangle bounds = lblRtUid[idx - 1].Bounds;
				y = lblRtUid[idx - 1].Bounds.Height + bounds.Y;
			}
			else
			{
				y = 0;
			}
			int unitNo = uid + 1;
			lblRtUid[idx].Text = unitNo.ToString();
			lblRtUid[idx].Height = pnlCnt * 52;
			lblRtUid[idx].Location = new Point(0, y);
			lblRtUid[idx].Visible = true;
			cbxChLstUid.Items.Add(unitNo.ToString());
		}

		/// <summary>
		/// Clears the selection in every slot panel list except exceptionID and hides the unit jump
		/// combo. An index past pNum, such as the 300 passed by the pane click handlers, clears all
		/// of them.
		/// </summary>
		public void ClearAllSelected(int exceptionID)
		{
			int i = 0;
			if (0 < splist.pNum)
			{
				do
				{
					if (i != exceptionID)
					{
						splist.Sltpnls[i].LbxChInfo.ClearSelected();
					}
					i++;
				}
				while (i < splist.pNum);
			}
			if (cbxChLstUid.Visible)
			{
				cbxChLstUid.Visible = false;
			}
		}

		/// <summary>
		/// Reports whether any row shows an edit not yet applied. Such a row has a DarkSeaGreen or
		/// LightGreen background (status 4 in SetColorForStatus) or an italic Grp font (a pending
		/// group set through SetGrpCellStyle).
		/// </summary>
		private bool EditedInRtWindow()
		{
			int row = 0;
			if (0 < dgvRtLst.RowCount)
			{
				do
				{
					Color color = Color.DarkSeaGreen;
					if (dgvRtLst.Rows[row].DefaultCellStyle.BackColor == color)
					{
						break;
					}
					color = Color.LightGreen;
					if (dgvRtLst.Rows[row].DefaultCellStyle.BackColor == color || (dgvRtLst.Rows[row].Cells["Grp"].Style.Font != null && dgvRtLst.Rows[row].Cells["Grp"].Style.Font.Style == FontStyle.Italic))
					{
						break;
					}
					row++;
				}
				while (row < dgvRtLst.RowCount);
			}
			// Reaching RowCount means no such row was found; an empty grid also lands here and
			// returns false.
			if (row == dgvRtLst.RowCount)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns 0 when not in edit mode and does nothing, 1 when the user answered anything but
		/// Yes to the warning and stays in edit mode, and 2 once edit mode has been left. The
		/// warning appears only when EditedInRtWindow finds unapplied edits; otherwise edit mode is
		/// left silently.
		/// </summary>
		private byte ChgModeEdit2Monitor(byte msgId, bool need_rrg)
		{
			// msgId picks the warning text, and 13 also passes false as the dialog's last
			// argument.
			bool button3Needed4WarDlg = msgId != 13;
			if (rtEdit)
			{
				string chTmpStr = null;
				string warMsg4RtTbl = Acfrm17.frm7GetWarMsg(msgId, ref chTmpStr, true);
				if (EditedInRtWindow())
				{
					if (Acfrm17.frm7ShowWarDialog(warMsg4RtTbl, 3, 1, button3Needed4WarDlg) == DialogResult.Yes)
					{
						ChgEditMonitorSts(true, need_rrg);
						return 2;
					}
					return 1;
				}
				ChgEditMonitorSts(true, need_rrg);
				return 2;
			}
			return 0;
		}

		/// <summary>
		/// Leaves edit mode without any warning and hides the form. Unlike RoutingWindowClose, it
		/// never calls frm7CloseComment or frm7BringChLstStrBack.
		/// </summary>
		public void RtWndwCompulsiveClose()
		{
			if (rtEdit)
			{
				ChgEditMonitorSts(true, true);
				Acfrm17.frm7ReqForm3EnblSts(true);
			}
			Hide();
		}

		/// <summary>
		/// Hides the window unless the user chose to stay in edit mode (result 1). When edit mode
		/// was left (result 2), it first asks Acfrm17 to re-enable form 3 and restore the channel
		/// list strings.
		/// </summary>
		private void RoutingWindowClose(bool errClose)
		{
			// An error-triggered close passes need_rrg false down to ChgEditMonitorSts.
			bool button3IsNeeded4WarDlg = !errClose;
			byte b = ChgModeEdit2Monitor(0, button3IsNeeded4WarDlg);
			switch (b)
			{
			default:
				Hide();
				Acfrm17.frm7CloseComment();
				break;
			case 1:
				break;
			case 2:
				Acfrm17.frm7ReqForm3EnblSts(true);
				Acfrm17.frm7BringChLstStrBack();
				Hide();
				Acfrm17.frm7CloseComment();
				break;
			}
		}

		/// <summary>
		/// Closing is always cancelled, so the form is only hidden and can be shown again. While
		/// frm7ChkBusy2 reports busy, the close request is ignored.
		/// </summary>
		private void Form7_Cancel(object sender, CancelEventArgs e)
		{
			e.Cancel = true;
			if (!Acfrm17.frm7ChkBusy2(true))
			{
				RoutingWindowClose(false);
			}
		}

		/// <summary>
		/// Fits the split container into the client area with 20 px and 10 px less width and
		/// height, and caps the splitter at 350. It sizes the grid to the right pane minus 8 px
		/// wide and 37 px for the toolbar row. It returns false when splist does not exist yet,
		/// otherwise true after laying out the left pane.
		/// </summary>
		public bool ResizeChLstAndDgv()
		{
			Size clientSize = ClientSize;
			Size size = new Size(clientSize.Width - 20, clientSize.Height - 10);
			splFrm7.Size = size;
			if (350 <= splFrm7.SplitterDistance)
			{
				splFrm7.SplitterDistance = 350;
			}
			Size clientSize2 = splFrm7.Panel2.ClientSize;
			int num = clientSize2.Width - 8;
			int num2 = clientSize2.Height - 37;
			size = new Size(num, num2);
			dgvRtLst.Size = size;
			int num3 = 0;
			int num4 = 0;
			if (0 < dgvRtLst.Columns.Count)
			{
				do
				{
					num3 = dgvRtLst.Columns[num4].Width + num3;
					num4++;
				}
				while (num4 < dgvRtLst.Columns.Count);
			}
			// Width the columns may fill: grid width less the row header, a vertical scrollbar and
			// 2 px.
			int num5 = num - dgvRtLst.RowHeadersWidth - SystemInformation.VerticalScrollBarWidth - 2;
			if (num3 < num5)
			{
				DataGridViewColumn dataGridViewColumn = dgvRtLst.Columns["SrcNm"];
				// Surplus is split equally between the two name columns. Example: 700 px available
				// and 600 used gives each name column 50 px more. Afterwards the columns fill the
				// width, so repeated calls at that size add nothing, and a smaller size never
				// narrows them.
				int num6 = (num5 - num3) / 2;
				dataGridViewColumn.Width += num6;
				DataGridViewColumn dataGridViewColumn2 = dgvRtLst.Columns["DsnNm"];
				dataGridViewColumn2.Width += num6;
			}
			// splist is null until OtherInitialize runs, so an earlier resize stops here and
			// returns false, which keeps Form7_Resize from calling frm7Resized.
			if (splist == null)
			{
				return false;
			}
			Size clientSize3 = splFrm7.Panel1.ClientSize;
			Point location = pnlChLstTitle.Location;
			size = new Size(clientSize3.Width, clientSize3.Height - location.Y - pnlChLstTitle.Height);
			pnlChLst.Size = size;
			Size size2 = new Size(clientSize3.Width, pnlChLstTitle.Height);
			pnlChLstTitle.Size = size2;
			// Slot panel width is the pane width less 32 px and a scrollbar width, with a floor of
			// 145; the channel list box is 85 px narrower. Example: a 311 px pane and a 17 px
			// scrollbar give 262 px panels and 177 px lists.
			int num7 = -32 - SystemInformation.VerticalScrollBarWidth;
			int num7_;
			if (clientSize3.Width + num7 <= 145)
			{
				num7_ = 145;
			}
			else
			{
				int num8 = -32 - SystemInformation.VerticalScrollBarWidth;
				num7_ = clientSize3.Width + num8;
			}
			num4 = 0;
			if (0 < splist.pNum)
			{
				int num9 = num7_ - 85;
				do
				{
					splist.Sltpnls[num4].PnlSltBase.Width = num7_;
					splist.Sltpnls[num4].LbxChInfo.Width = num9;
					num4++;
				}
				while (num4 < splist.pNum);
			}
			// The header picture spans the pane less 120 px, the header label keeps 85 px unless
			// the pane is too narrow, and picChLstR is moved to the picture's right end.
			size2 = new Size(clientSize3.Width - 120, picChLstName.Height);
			picChLstName.Size = size2;
			if (clientSize3.Width - 117 < 91)
			{
				Size size3 = new Size(clientSize3.Width - 123, lblChLstName.Height);
				lblChLstName.Size = size3;
			}
			else
			{
				Size size3 = new Size(85, lblChLstName.Height);
				lblChLstName.Size = size3;
			}
			Rectangle bounds = picChLstR.Bounds;
			Point location2 = new Point(picChLstName.Width + 117, bounds.Y);
			picChLstR.Location = location2;
			// From 630 px upward, the combo and Close button stay 205 px and 95 px from the right
			// edge of the right pane; narrower panes put them back at the designer positions 425
			// and 535.
			if (630 <= clientSize2.Width)
			{
				Rectangle bounds2 = cbxFrm7.Bounds;
				Point location3 = new Point(clientSize2.Width - 205, bounds2.Y);
				cbxFrm7.Location = location3;
				Rectangle bounds3 = btnFrm7Cc.Bounds;
				Point location4 = new Point(clientSize2.Width - 95, bounds3.Y);
				btnFrm7Cc.Location = location4;
			}
			else
			{
				Rectangle bounds4 = cbxFrm7.Bounds;
				Point location5 = new Point(425, bounds4.Y);
				cbxFrm7.Location = location5;
				Rectangle bounds5 = btnFrm7Cc.Bounds;
				Point location6 = new Point(535, bounds5.Y);
				btnFrm7Cc.Location = location6;
			}
			return true;
		}

		/// <summary>
		/// Acfrm17 is told about the resize only when the whole layout, including the slot panels,
		/// was updated.
		/// </summary>
		private void Form7_Resize(object sender, EventArgs e)
		{
			if (ResizeChLstAndDgv())
			{
				Acfrm17.frm7Resized();
			}
		}

		private string GetTrgChStrings(byte unit, byte slt_bx, byte idx)
		{
			string uidSltChStr = Acfrm17.frm7GetUidSltChStr(unit, slt_bx, idx);
			return uidSltChStr;
		}

		/// <summary>
		/// Attaches or detaches the CellValueChanged handler. Callers detach it before writing
		/// cells themselves so those writes are not treated as user edits. Calls must stay paired,
		/// because a second add without a remove makes the handler run twice per change.
		/// </summary>
		public void AddDelCellValueChgdHdlr(bool add)
		{
			if (add)
			{
				dgvRtLst.CellValueChanged += dgvRtLst_CellValueChanged;
			}
			else
			{
				dgvRtLst.CellValueChanged -= dgvRtLst_CellValueChanged;
			}
		}

		/// <summary>
		/// Walks from row forward (plus) or backward to the first row whose RtNo cell is not "",
		/// meaning the head row of a routing block or an input row.
		/// </summary>
		private int GetInputRow(int row, bool plus)
		{
			string chTmpStr = null;
			int nextRow = row;
			int prevRow = row;
			while (true)
			{
				int idx = plus ? nextRow : prevRow;
				if (dgvRtLst.Rows.Count <= idx)
				{
					break;
				}
				if (dgvRtLst.Rows[idx].Cells["RtNo"].Value != "")
				{
					return idx;
				}
				nextRow++;
				prevRow--;
			}
			// Walking past the end of the grid shows warning 17 and returns -1, which the drop
			// loop treats as the end of its work.
			Acfrm17.frm7ShowWarDialog(Acfrm17.frm7GetWarMsg(17, ref chTmpStr, false), 1, 2, true);
			return -1;
		}

		/// <summary>
		/// Reads the source unit, slot and channel of row. It returns (unit index × 100 + slot) ×
		/// 200000 as a base code and puts the channel's list index into ch, so the caller's sum is
		/// the code frm7DragDropRouting expects. The same layout is decoded at the start of
		/// dgvRtLst_DragDrop.
		/// </summary>
		private int GetCodeOfInCh(int row, ref byte unit, ref byte slt_bx, ref int ch)
		{
			byte type = 0;
			byte ver_rev = 0;
			byte chnum = 0;
			int uidx = int.Parse((string)dgvRtLst.Rows[row].Cells["SrcUid"].Value) - 1;
			string sltBxStr = dgvRtLst.Rows[row].Cells["SrcSltBx"].Value as string;
			byte unitIdx = (byte)uidx;
			Acfrm17.frm7GetSltBxIDandType(unitIdx, sltBxStr, ref slt_bx, ref type, ref chnum, ref ver_rev);
			byte method = 0;
			// method records how many list entries a channel occupies. For slots under 20, types
			// 6, 12 and 13 take 9 entries. From slot 20 up, type 1 takes 9 entries after an
			// offset, type 2 takes 9, and any other non-zero type takes one.
			if (slt_bx < 20)
			{
				if (type == 6 || type == 12 || type == 13)
				{
					method = 1;
				}
			}
			else if (type == 1)
			{
				method = 2;
			}
			else if (type == 2)
			{
				method = 3;
			}
			else if (type != 0)
			{
				method = 4;
			}
			string chStr = (string)dgvRtLst.Rows[row].Cells["SrcCh"].Value;
			// A result of 255 means the text is not one of the special channel texts, so it is
			// parsed as a channel number.
			int cmmCh = Acfrm17.frm7ChkCmmBxMicCh(chStr);
			ch = cmmCh;
			if (cmmCh == 255)
			{
				int chNo = int.Parse(chStr);
				ch = chNo;
				if (method == 2)
				{
					// Example: method 2, channel 3, ver_rev 0 gives 1 + 27 − 9 = 19; ver_rev
					// non-zero gives 20.
					ch = ((ver_rev == 0) ? 1 : 2) + chNo * 9 - 9;
				}
				else if (method == 1 || method == 3)
				{
					ch = chNo * 9 - 9;
				}
				else
				{
					ch = chNo - 1;
				}
			}
			int result = (uidx * 100 + slt_bx) * 200000;
			unit = unitIdx;
			return result;
		}

		/// <summary>
		/// Returns the earliest row showing the same source unit, slot and channel as row, or
		/// RowCount if none. Since row matches itself, the result is never past row.
		/// </summary>
		private int GetRowOfInCh(int row)
		{
			int inRow = 0;
			string srcUid = (string)dgvRtLst.Rows[row].Cells["SrcUid"].Value;
			string srcSltBx = (string)dgvRtLst.Rows[row].Cells["SrcSltBx"].Value;
			string srcCh = (string)dgvRtLst.Rows[row].Cells["SrcCh"].Value;
			if (0 < dgvRtLst.RowCount)
			{
				do
				{
					string uid = (string)dgvRtLst.Rows[inRow].Cells["SrcUid"].Value;
					string sltBx = (string)dgvRtLst.Rows[inRow].Cells["SrcSltBx"].Value;
					string ch = (string)dgvRtLst.Rows[inRow].Cells["SrcCh"].Value;
					if (srcUid == uid && srcSltBx == sltBx && srcCh == ch)
					{
						break;
					}
					inRow++;
				}
				while (inRow < dgvRtLst.RowCount);
			}
			return inRow;
		}

		/// <summary>
		/// Appends rtno unless it is already present; the array grows by one element per new
		/// number.
		/// </summary>
		private void AddRtNo2ChgdList(int rtno)
		{
			int idx = 0;
			int cnt = chgdRtNoLst.Length;
			if (0 < cnt)
			{
				while (rtno != chgdRtNoLst[idx])
				{
					idx++;
					if (idx >= cnt)
					{
						break;
					}
				}
			}
			if (idx == cnt)
			{
				Array.Resize(ref chgdRtNoLst, cnt + 1);
				chgdRtNoLst[cnt] = rtno;
			}
		}

		/// <summary>
		/// Reads unit, slot and channel from the source cells (io_type true) or the destination
		/// cells of row, plus the sub channel on the destination side. It returns the list index
		/// from DetectChIndexfromDgv. uid comes back as the displayed unit minus 1.
		/// </summary>
		private int DetectIntUcharValuesFrmDgv(int row, bool io_type, ref int uid, ref byte slt_bx, ref byte type, ref byte chnum, ref int ch, ref int subch)
		{
			string uidCol;
			string sltBxCol;
			string chCol;
			if (io_type)
			{
				uidCol = "SrcUid";
				sltBxCol = "SrcSltBx";
				chCol = "SrcCh";
			}
			else
			{
				uidCol = "DsnUid";
				sltBxCol = "DsnSltBx";
				chCol = "DsnCh";
			}
			// An empty or missing channel cell returns -1 and leaves every ref argument as it was.
			string chStr = dgvRtLst.Rows[row].Cells[chCol].Value as string;
			if (chStr == null)
			{
				return -1;
			}
			if (chStr == "")
			{
				return -1;
			}
			uid = int.Parse(dgvRtLst.Rows[row].Cells[uidCol].Value as string) - 1;
			byte ver_rev = 0;
			string sltBxStr = dgvRtLst.Rows[row].Cells[sltBxCol].Value as string;
			Acfrm17.frm7GetSltBxIDandType((byte)uid, sltBxStr, ref slt_bx, ref type, ref chnum, ref ver_rev);
			if (io_type)
			{
				subch = 0;
			}
			else
			{
				// An empty SubCh cell counts as sub channel 0.
				string subChStr = dgvRtLst.Rows[row].Cells["SubCh"].Value as string;
				if (subChStr == "")
				{
					subch = 0;
				}
				else
				{
					subch = int.Parse(subChStr);
				}
			}
			// ch is set to the channel number for Acfrm17 calls, and the returned value is the
			// slot-panel list index.
			return DetectChIndexfromDgv(io_type, slt_bx, type, subch, chnum, ver_rev, chStr, ref ch);
		}

		/// <summary>
		/// Narrows each value to a byte. Values outside 0–255 wrap, so a caller's subch − 1 of −1
		/// is stored as 255.
		/// </summary>
		private void SetChInfo(ref Acfrm17.ChInfo[] chinfo, int idx, int uid, byte sltbx, int ch, int subch)
		{
			chinfo[idx].Unit = (byte)uid;
			chinfo[idx].SltBx = sltbx;
			chinfo[idx].Ch = (byte)ch;
			chinfo[idx].Subch = (byte)subch;
		}

		/// <summary>
		/// For each routing number in chgdRtNoLst, it finds the head row, counts the block's rows,
		/// and builds a ChInfo array: entry 0 is the source (unit 255 when empty) and the remaining
		/// entries are the destinations. If frm7ChkMemOfRtLst accepts the array, the rows are
		/// coloured by content; if not, they get status 4, which marks them as unapplied. In the
		/// layout not ordered by routing number, "--" input rows are then recoloured.
		/// </summary>
		private void UpdateStatusOfEachRow()
		{
			int uid = 0;
			int ch = 0;
			byte slt_bx = 0;
			int dsnCh = 0;
			int dsnUid = 0;
			int subch = 0;
			byte type = 0;
			byte chnum = 0;
			Acfrm17.ChInfo[] chinfo = null;
			string chTmpStr = null;
			int lstIdx = 0;
			// The list is re-read after each pass in case it changed; the loop ends when lstIdx
			// passes its length.
			int[] rtNoLst = chgdRtNoLst;
			if (0 < rtNoLst.Length)
			{
				do
				{
					int rtno = rtNoLst[lstIdx];
					int row = 0;
					if (0 < dgvRtLst.Rows.Count)
					{
						// Continuation ("") and unrouted ("--") rows are skipped before RtNo is
						// read as an int.
						while (dgvRtLst.Rows[row].Cells["RtNo"].Value == "" || dgvRtLst.Rows[row].Cells["RtNo"].Value == "--" || rtno != (int)dgvRtLst.Rows[row].Cells["RtNo"].Value)
						{
							row++;
							if (row >= dgvRtLst.Rows.Count)
							{
								break;
							}
						}
					}
					// A routing number missing from the grid shows warning 122 and leaves the
					// remaining numbers uncoloured.
					if (row == dgvRtLst.Rows.Count)
					{
						Acfrm17.frm7ShowWarDialog(Acfrm17.frm7GetWarMsg(122, ref chTmpStr, false), 1, 4, false);
						return;
					}
					// Block height: the head row plus each directly following row whose RtNo is
					// "".
					int rowCnt = 1;
					if (row + 1 < dgvRtLst.Rows.Count)
					{
						int nextRow = row + 1;
						while (dgvRtLst.Rows[nextRow].Cells["RtNo"].Value == "")
						{
							rowCnt++;
							nextRow++;
							if (nextRow >= dgvRtLst.Rows.Count)
							{
								break;
							}
						}
					}
					// A block whose head row has no destination unit counts as having no outputs.
					int outCnt = (dgvRtLst.Rows[row].Cells["DsnUid"].Value != "") ? rowCnt : 0;
					chinfo = new Acfrm17.ChInfo[outCnt + 1];
					for (int i = 0; i < outCnt + 1; i++)
					{
						chinfo[i] = new Acfrm17.ChInfo();
					}
					// uid becomes 255 when the source channel cell is empty.
					uid = (DetectIntUcharValuesFrmDgv(row, true, ref uid, ref slt_bx, ref type, ref chnum, ref ch, ref subch) != -1) ? uid : 255;
					SetChInfo(ref chinfo, 0, uid, slt_bx, ch, 0);
					for (int i = 0; i < outCnt; i++)
					{
						DetectIntUcharValuesFrmDgv(row + i, false, ref dsnUid, ref slt_bx, ref type, ref chnum, ref dsnCh, ref subch);
						// SubCh is displayed one above the value stored in ChInfo.
						SetChInfo(ref chinfo, i + 1, dsnUid, slt_bx, dsnCh, subch - 1);
					}
					// Status when Acfrm17 confirms the routing: 3 when there is neither source nor
					// output, 2 for outputs without a source, 1 for a source without outputs, and
					// 0 when both exist.
					if (Acfrm17.frm7ChkMemOfRtLst(rtno, chinfo))
					{
						for (int i = 0; i < rowCnt; i++)
						{
							int statRow = row + i;
							if (uid == 255)
							{
								if (outCnt == 0)
								{
									SetColorForStatus(statRow, 3, 0, 0);
								}
								else
								{
									SetColorForStatus(statRow, 2, 0, 0);
								}
							}
							else if (outCnt != 0)
							{
								// A channel id of 255 makes the shading alternate by routing
								// number; in the layout not ordered by routing number it
								// alternates by source channel.
								int chId = (!SortByRtNo) ? ch : 255;
								SetColorForStatus(statRow, 0, rtno + 1, (byte)chId);
							}
							else
							{
								SetColorForStatus(statRow, 1, 0, 0);
							}
						}
					}
					else
					{
						// Rows of a routing that Acfrm17 did not confirm turn green (status 4).
						for (int i = 0; i < rowCnt; i++)
						{
							int chId = (!SortByRtNo && uid != 255) ? ch : 255;
							SetColorForStatus(i + row, 4, rtno + 1, (byte)chId);
						}
					}
					lstIdx++;
					rtNoLst = chgdRtNoLst;
				}
				while (lstIdx < rtNoLst.Length);
			}
			// Only the layout not ordered by routing number has "--" rows to recheck.
			if (SortByRtNo)
			{
				return;
			}
			// The Tag was set to a byte status by SetColorForStatus, so every "--" row must
			// already have been coloured. Rows at status 5 are left as they are.
			for (int row = 0; row < dgvRtLst.Rows.Count; row++)
			{
				if (dgvRtLst.Rows[row].Cells["RtNo"].Value == "--" && (byte)dgvRtLst.Rows[row].Cells["RtSts"].Tag != 5)
				{
					DetectIntUcharValuesFrmDgv(row, true, ref uid, ref slt_bx, ref type, ref chnum, ref ch, ref subch);
					// An input channel that currently has a routing number in Acfrm17 but shows
					// "--" here gets status 4; otherwise it gets status 5.
					if (Acfrm17.frm7GetCurrRtNo((byte)uid, slt_bx, (byte)ch, 0, type) != 0)
					{
						SetColorForStatus(row, 4, 0, (byte)ch);
					}
					else
					{
						SetColorForStatus(row, 5, 0, 0);
					}
				}
			}
		}

		/// <summary>
		/// Routes each channel selected in the dragged slot panel, one at a time, to the routing
		/// around the drop row. Result 0 writes the channel into the source cells and result 1 into
		/// a destination row; negative results are refusals that show a message. The cell handler
		/// stays detached throughout, and at the end source names are replayed and row statuses
		/// refreshed.
		/// </summary>
		private void dgvRtLst_DragDrop(object sender, DragEventArgs e)
		{
			int inRow = 0;
			int rtno = 0;
			int outRow = 0;
			int direction = 0;
			int srcRow = 0;
			int insOfs = 0;
			byte outMode = 0;
			int conflictRtNo = 0;
			byte unit2 = 0;
			byte slt_bx2 = 0;
			int ch2 = 0;
			string chTmpStr = null;
			string msg;
			string[] info = new string[6];
			string[] info2 = new string[6];
			// Starts a fresh changed-routing list for this drop.
			Array.Resize(ref chgdRtNoLst, 0);
			// The dropped code holds unit × 20,000,000 + slot × 200,000 + panel index × 200 + a
			// remainder. Example: 21,000,605 gives unit 1, slot 5, rest 605, panel 3 and remainder
			// 5, so baseCode becomes 21,000,600, to which each selected channel index is added.
			int baseCode = SlotPanel.DroppedCode;
			int unitNo = baseCode / 20000000;
			byte unit = (byte)unitNo;
			int rest = baseCode - unitNo * 20000000;
			int sltBxNo = rest / 200000;
			byte slt_bx = (byte)sltBxNo;
			rest = sltBxNo * -200000 + rest;
			int pnlIdx = rest / 200;
			baseCode -= (byte)(rest - pnlIdx * 200);
			SlotPanel slotPanel = splist.Sltpnls[(byte)pnlIdx];
			int seldChsCnt = slotPanel.GetSeldChsCnt();
			int[] seldIdx = new int[seldChsCnt];
			slotPanel.GetSeldChsIdx(ref seldIdx);
			// Every entry starts with a null name, so only rows that received a source name are
			// replayed after the loop.
			NM_OF_RTNO[] nmOfRtNo = new NM_OF_RTNO[seldChsCnt];
			for (int k = 0; k < seldChsCnt; k++)
			{
				nmOfRtNo[k] = new NM_OF_RTNO();
			}
			// Detached so the cell writes below do not run ChangedChName or ChangedGrp in the
			// middle of the drop.
			AddDelCellValueChgdHdlr(false);
			bool noAsk = false;
			int result = 0;
			byte skipped = 0;
			int idx = 0;
			if (0 < seldChsCnt)
			{
				while (true)
				{
					// Every channel after the first must have the same in/out direction as the
					// first; the first one that differs ends the loop. Inputs (direction 1) go to
					// the next routing row below, found by GetInputRow, unless the previous result
					// was -11, which retries the same row.
					if (idx != 0)
					{
						// idx arrives as −1 only after a −12 refusal on the first channel asked
						// for a retry. It is turned back into 0 while staying in this
						// later-channel branch, so direction and target are not computed again.
						idx = (idx != -1) ? idx : 0;
						if (Acfrm17.frm7ChkInOut(unit, slt_bx, (byte)seldIdx[idx]) != direction)
						{
							break;
						}
						if (direction == 1)
						{
							if (result != -11)
							{
								inRow = GetInputRow(inRow + 1, true);
								if (inRow == -1)
								{
									break;
								}
							}
						}
						else if (outMode != 0)
						{
							if (result != -11)
							{
								inRow = GetInputRow(inRow + 1, true);
								if (inRow == -1)
								{
									break;
								}
								// With outMode 1 each output goes to its own routing. outRow is
								// placed so that dsnRow = outRow − skipped + idx works out to the
								// head row of that routing.
								outRow = skipped - idx + inRow;
							}
						}
						else if (idx == 1)
						{
							// With outMode 0 all outputs stack into one routing. The first
							// output's insert offset is folded into outRow once, here, and dsnRow
							// then moves down one row per channel.
							outRow = insOfs + outRow - 1;
						}
					}
					else
					{
						// For the first channel, direction comes from its in/out type, and inRow
						// is the routing row at or above the drop row.
						direction = Acfrm17.frm7ChkInOut(unit, slt_bx, (byte)seldIdx[0]);
						inRow = GetInputRow(rowIdx2Drp, false);
						// Dropping several outputs asks how to place them: Yes stacks them into
						// this routing (outMode 0), No gives one routing each (outMode 1), and any
						// other answer ends the loop.
						if (direction == 2)
						{
							if (1 < seldChsCnt)
							{
								DialogResult dialogResult = Acfrm17.frm7ShowWarDialog(Acfrm17.frm7GetWarMsg(8, ref chTmpStr, false), 4, 1, true);
								if (dialogResult == DialogResult.Yes)
								{
									outMode = 0;
								}
								else
								{
									if (dialogResult != DialogResult.No)
									{
										break;
									}
									outMode = 1;
								}
							}
							outRow = rowIdx2Drp;
						}
						else if (!SortByRtNo)
						{
							// In the layout not ordered by routing number, an input may not go
							// onto a "--" row or above the first routing row that has no source.
							// Either case shows warning 15 and aborts the drop.
							bool wrongRow = dgvRtLst.Rows[inRow].Cells["RtNo"].Value == "--";
							if (!wrongRow)
							{
								int firstUnrouted = 0;
								if (0 < dgvRtLst.RowCount)
								{
									while (dgvRtLst.Rows[firstUnrouted].Cells["RtNo"].Value == "" || dgvRtLst.Rows[firstUnrouted].Cells["SrcUid"].Value != "")
									{
										firstUnrouted++;
										if (firstUnrouted >= dgvRtLst.RowCount)
										{
											break;
										}
									}
								}
								wrongRow = inRow < firstUnrouted;
							}
							if (wrongRow)
							{
								msg = Acfrm17.frm7GetWarMsg(15, ref chTmpStr, false);
								Acfrm17.frm7ShowWarDialog(msg, 1, 2, true);
								AddDelCellValueChgdHdlr(true);
								return;
							}
						}
					}
					// A "--" row gets the next unused routing number; 256 means none is left. Grid
					// numbers are one higher than the value Acfrm17 returns, hence the +1.
					if (dgvRtLst.Rows[inRow].Cells["RtNo"].Value == "--")
					{
						rtno = Acfrm17.frm7GetNextUnusedRtNo();
						if (rtno == 256)
						{
							msg = Acfrm17.frm7GetWarMsg(16, ref chTmpStr, false);
							Acfrm17.frm7ShowWarDialog(msg, 1, 2, true);
							AddDelCellValueChgdHdlr(true);
							return;
						}
						rtno = rtno + 1;
					}
					else if (dgvRtLst.Rows[inRow].Cells["RtNo"].Value != "")
					{
						// Otherwise the row already has a routing number; it also becomes the row
						// whose source name is read later.
						rtno = (int)dgvRtLst.Rows[inRow].Cells["RtNo"].Value;
						srcRow = inRow;
					}
					// Results 0 and 1 are successes; −10, −11 and −12 have their own messages
					// below.
					result = Acfrm17.frm7DragDropRouting(seldIdx[idx] + baseCode, rtno, ref conflictRtNo, ref info);
					// On success the slot panel entry shows the new routing number in its
					// brackets.
					if (result == 0 || result == 1)
					{
						UpdateSlotPanel(unit, slt_bx, seldIdx[idx], "", rtno, 1);
					}
					if (result == 0)
					{
						string srcNm = dgvRtLst.Rows[srcRow].Cells["SrcNm"].Value as string;
						dgvRtLst.Rows[inRow].Cells["SrcUid"].Value = (unit + 1).ToString();
						dgvRtLst.Rows[inRow].Cells["SrcSltBx"].Value = info[0];
						dgvRtLst.Rows[inRow].Cells["SrcCh"].Value = info[1];
						int tgtRow;
						if (SortByRtNo)
						{
							// In routing-number order an existing source name is kept, and only an
							// empty one takes the device name info[2].
							if (srcNm == "")
							{
								dgvRtLst.Rows[inRow].Cells["SrcNm"].Value = info[2];
							}
							// When info[3] and info[5] match, the group is shown plainly.
							// Otherwise the pending group info[5], or "del" when empty, is shown
							// in italic, which EditedInRtWindow counts as an unapplied edit.
							if (info[3] == info[5])
							{
								dgvRtLst.Rows[inRow].Cells["Grp"].Value = info[3];
							}
							else
							{
								if (info[5] == "")
								{
									dgvRtLst.Rows[inRow].Cells["Grp"].Value = "del";
								}
								else
								{
									dgvRtLst.Rows[inRow].Cells["Grp"].Value = info[5];
								}
								SetGrpCellStyle(inRow, FontStyle.Italic);
							}
							tgtRow = inRow;
						}
						else
						{
							// In the other layout the input's own row takes the routing number,
							// and the routing's destination cells are moved beneath it.
							tgtRow = GetRowOfInCh(inRow);
							if (srcNm != "")
							{
								dgvRtLst.Rows[tgtRow].Cells["SrcNm"].Value = srcNm;
							}
							dgvRtLst.Rows[tgtRow].Cells["RtNo"].Value = rtno;
						}
						if (srcNm != "")
						{
							nmOfRtNo[idx].row = tgtRow;
							nmOfRtNo[idx].name = srcNm;
						}
						if (!SortByRtNo)
						{
							// Height of the routing block that starts at inRow.
							int outCnt = CountNumOfOutChs(inRow + 1);
							if (1 < outCnt)
							{
								dgvRtLst.Rows.Insert(tgtRow + 1, outCnt - 1);
								for (int k = 0; k < outCnt - 1; k++)
								{
									dgvRtLst.Rows[tgtRow + 1 + k].Cells["RtNo"].Value = "";
								}
							}
							if (0 < outCnt)
							{
								// Inserting outCnt−1 rows above the block pushed it down by that
								// many rows, so the block now starts at inRow + outCnt − 1. Its
								// destination cells are copied from there and the block is then
								// deleted.
								int fromRow = inRow + outCnt - 1;
								for (int k = 0; k < outCnt; k++)
								{
									for (int col = 7; col < dgvRtLst.Rows[0].Cells.Count; col++)
									{
										dgvRtLst.Rows[tgtRow + k].Cells[col].Value = dgvRtLst.Rows[fromRow].Cells[col].Value;
									}
									fromRow++;
								}
								for (int k = 0; k < outCnt; k++)
								{
									DelOneRow(inRow + outCnt - 1);
								}
							}
							// The next channel's forward search starts at inRow + 1, which is now
							// the row that followed the deleted block.
							inRow = outCnt + inRow - 2;
						}
						AddRtNo2ChgdList(rtno);
					}
					else if (result == 1)
					{
						// For an output dropped on a "--" row, the input on that row is first
						// routed as the source, using a second frm7DragDropRouting call. The
						// routing's old source-less row further down is then deleted.
						if (dgvRtLst.Rows[inRow].Cells["RtNo"].Value == "--")
						{
							srcRow = inRow;
							int chCode = GetCodeOfInCh(inRow, ref unit2, ref slt_bx2, ref ch2);
							result = Acfrm17.frm7DragDropRouting(ch2 + chCode, rtno, ref conflictRtNo, ref info2);
							if (result != 0 && result != 1)
							{
								Acfrm17.frm7ShowWarDialog(Acfrm17.frm7GetWarMsg(122, ref chTmpStr, false), 1, 4, false);
								AddDelCellValueChgdHdlr(true);
								return;
							}
							UpdateSlotPanel(unit2, slt_bx2, ch2, "", rtno, 1);
							dgvRtLst.Rows[inRow].Cells["RtNo"].Value = rtno;
							int oldRow = DetectRow4TheRtNo(rtno, inRow + 1, false);
							DelOneRow(oldRow);
						}
						// The destination goes into dsnRow when its destination unit is empty
						// (insOfs 0). Otherwise a new continuation row is inserted below dsnRow
						// and filled (insOfs 1).
						int dsnRow = outRow - skipped + idx;
						if (dgvRtLst.Rows[dsnRow].Cells["DsnUid"].Value == "")
						{
							insOfs = 0;
						}
						else
						{
							// The inserted row gets RtNo "" so the block scans treat it as part of
							// the same routing.
							dgvRtLst.Rows.Insert(dsnRow + 1, 1);
							dgvRtLst.Rows[dsnRow + 1].Cells["RtNo"].Value = "";
							insOfs = 1;
						}
						int row = insOfs + dsnRow;
						dgvRtLst.Rows[row].Cells["DsnUid"].Value = (unit + 1).ToString();
						dgvRtLst.Rows[row].Cells["DsnSltBx"].Value = info[0];
						dgvRtLst.Rows[row].Cells["DsnCh"].Value = info[1];
						dgvRtLst.Rows[row].Cells["SubCh"].Value = info[3];
						string srcNmNew = dgvRtLst.Rows[srcRow].Cells["SrcNm"].Value as string;
						// With chkFrm7 checked and a source name present, the destination takes
						// that name, and ChangedChName sends it on; otherwise it shows the device
						// name info[2].
						if (chkFrm7.Checked && srcNmNew != "")
						{
							dgvRtLst.Rows[row].Cells["DsnNm"].Value = srcNmNew;
							ChangedChName(row, 10);
						}
						else
						{
							dgvRtLst.Rows[row].Cells["DsnNm"].Value = info[2];
						}
						AddRtNo2ChgdList(rtno);
					}
					else
					{
						// −10 and −11 name the target channel together with the routing number or
						// the conflicting one, and −12 names the routing number. When more
						// channels remain, an extra line (message 9 or 10) is appended.
						if (result == -10)
						{
							msg = Acfrm17.frm7GetWarMsg(4, ref chTmpStr, false) + "\r" + GetTrgChStrings(unit, slt_bx, (byte)seldIdx[idx]) + "[ RtNo.: " + rtno + " ]";
							if (1 < seldChsCnt - idx)
							{
								msg = msg + "\r" + Acfrm17.frm7GetWarMsg(9, ref chTmpStr, false);
							}
						}
						else if (result == -11)
						{
							msg = Acfrm17.frm7GetWarMsg(5, ref chTmpStr, false) + "\r" + GetTrgChStrings(unit, slt_bx, (byte)seldIdx[idx]) + "[ RtNo.: " + conflictRtNo + " ]";
							if (1 < seldChsCnt - idx)
							{
								msg = msg + "\r" + Acfrm17.frm7GetWarMsg(9, ref chTmpStr, false);
							}
						}
						else if (result == -12)
						{
							msg = Acfrm17.frm7GetWarMsg(6, ref chTmpStr, false) + "\r" + "[ RtNo.: " + rtno + " ]";
							int remain = seldChsCnt - idx;
							if (1 < remain || (idx != 0 && remain == 1))
							{
								msg = msg + "\r" + Acfrm17.frm7GetWarMsg(10, ref chTmpStr, false);
							}
						}
						else
						{
							msg = Acfrm17.frm7GetWarMsg(7, ref chTmpStr, false);
						}
						// A Yes/No prompt appears only for −10 to −12 when several channels were
						// dropped, and not for the last channel unless the result is −12; No ends
						// the loop. All other cases show a single OK message.
						if (result >= -12 && result <= -10 && seldChsCnt != 1 && (idx == 0 || seldChsCnt - idx != 1 || result == -12))
						{
							if (!noAsk && Acfrm17.frm7ShowWarDialog(msg, 3, 2, true) == DialogResult.No)
							{
								break;
							}
							// A skipped output keeps its destination slot free, and skipped shifts
							// dsnRow back so the next output uses that row.
							if (direction == 2 && ((result == -10 && outMode == 0) || result == -11))
							{
								skipped++;
							}
							else if (result == -12)
							{
								// −12 retries the same channel, because idx is decremented here
								// and incremented again below, and noAsk suppresses further
								// prompts.
								idx--;
								idx = ((idx != -1) ? idx : (-2));
								noAsk = true;
							}
						}
						else
						{
							Acfrm17.frm7ShowWarDialog(msg, 1, 2, true);
						}
					}
					idx++;
					if (idx >= seldChsCnt)
					{
						break;
					}
				}
			}
			// Column 5 is SrcNm; the recorded names are pushed to Acfrm17 and the slot panels now
			// that rows have stopped moving.
			for (idx = 0; idx < seldChsCnt; idx++)
			{
				if (nmOfRtNo[idx].name != null)
				{
					ChangedChName(nmOfRtNo[idx].row, 5);
				}
			}
			// The handler is reattached only after the status pass, which writes cells too.
			UpdateStatusOfEachRow();
			AddDelCellValueChgdHdlr(true);
		}

		/// <summary>
		/// Removes one grid row; all rows below move up by one.
		/// </summary>
		private void DelOneRow(int row)
		{
			DataGridViewRow dataGridViewRow = dgvRtLst.Rows[row];
			dgvRtLst.Rows.Remove(dataGridViewRow);
		}

		/// <summary>
		/// Clears a disconnected channel from the grid. For a source (ioType) it blanks columns 2–6
		/// and records the routing number. In the layout not ordered by routing number, the row
		/// then becomes a "--" input row without destinations, because strpMnRtLstDel already
		/// copied the whole block to rowAdd. For a destination it removes that output from its
		/// block.
		/// </summary>
		private void RemoveChFrmDgvRtLst(int row, bool ioType, int rowAdd, int cntOut)
		{
			byte b;
			int index;
			if (ioType)
			{
				// In the layout not ordered by routing number, the source is blanked on the copied
				// block at rowAdd rather than on row.
				index = ((!SortByRtNo) ? rowAdd : row);
				b = 0;
				do
				{
					dgvRtLst.Rows[index].Cells[b + 2].Value = "";
					b++;
				}
				while (b < 5);
				// RtNo must still be the int routing number of row when it is read here.
				int num = (int)dgvRtLst.Rows[row].Cells["RtNo"].Value;
				AddRtNo2ChgdList(num);
				if (SortByRtNo)
				{
					return;
				}
				// row keeps its source channel but loses its routing number.
				dgvRtLst.Rows[row].Cells["RtNo"].Value = "--";
				if (cntOut != 0)
				{
					b = 0;
					do
					{
						dgvRtLst.Rows[row].Cells[b + 7].Value = "";
						b++;
					}
					while (b < 5);
				}
				// Continuation rows under row are deleted, leaving the single "--" row.
				if (1 < cntOut)
				{
					int num2 = cntOut - 1;
					for (b = 0; b < num2; b++)
					{
						DelOneRow(row + 1);
					}
				}
				return;
			}
			// The block's head row holds the routing number to record.
			index = GetInputRow(row, plus: false);
			int value = (int)dgvRtLst.Rows[index].Cells["RtNo"].Value;
			// Removing the head row's output pulls the next continuation row's destination up and
			// deletes that row; with no continuation the destination cells are blanked. Any other
			// output row is deleted outright.
			if (row == index)
			{
				if (row + 1 < dgvRtLst.Rows.Count && dgvRtLst.Rows[row + 1].Cells["RtNo"].Value == "")
				{
					byte b2 = 0;
					do
					{
						int index2 = b2 + 7;
						dgvRtLst.Rows[row].Cells[index2].Value = dgvRtLst.Rows[row + 1].Cells[index2].Value;
						b2++;
					}
					while (b2 < 5);
					DelOneRow(row + 1);
				}
				else
				{
					b = 0;
					do
					{
						dgvRtLst.Rows[row].Cells[b + 7].Value = "";
						b++;
					}
					while (b < 5);
				}
			}
			else
			{
				DelOneRow(row);
			}
			AddRtNo2ChgdList(value);
		}

		/// <summary>
		/// Turns channel text into two values: ch, the channel number passed to Acfrm17, and the
		/// returned slot-panel list index. On the source side, the texts of control strings 41 and
		/// 53 map to 0 and 1.
		/// </summary>
		private int DetectChIndexfromDgv(bool ioType, byte slt_bx, byte type, int subch, byte chnum, byte ver_rev, string strCh, ref int ch)
		{
			int result;
			if (ioType)
			{
				if (strCh == Acfrm17.frm7Str4Control(41))
				{
					result = 0;
					ch = 0;
				}
				else if (strCh == Acfrm17.frm7Str4Control(53))
				{
					result = 1;
					ch = 1;
				}
				else
				{
					int chNo = int.Parse(strCh);
					ch = chNo;
					// Slots under 20: ch is n−1, and types 6, 12 and 13 use 9 list entries per
					// channel. Example: type 6, n 3 gives index 18.
					if (slt_bx < 20)
					{
						ch = chNo - 1;
						if (type == 6 || type == 12 || type == 13)
						{
							result = (chNo - 1) * 9;
						}
						else
						{
							result = chNo - 1;
						}
					}
					else if (4 <= type)
					{
						// From slot 20 up, types 4 and above use one entry per channel at n−1.
						ch = chNo - 1;
						result = chNo - 1;
					}
					else
					{
						// Lower types use ch = n+1 and 9 entries per channel, and type 1 adds 1 or
						// 2 by ver_rev. Example: n 2, type 1, ver_rev 0 gives ch 3 and index 10.
						ch = chNo + 1;
						result = (chNo + 1 - 2) * 9;
						if (type == 1)
						{
							int offset = (ver_rev == 0) ? 1 : 2;
							result = offset + result;
						}
					}
				}
			}
			else
			{
				int chNo = int.Parse(strCh);
				ch = chNo;
				if (slt_bx < 20)
				{
					ch = chNo - 1;
					if (type == 6 || type == 12 || type == 13)
					{
						result = (chNo - 1) * 9 + subch;
					}
					else if (type == 23 && Acfrm17.frm7GetFs() != 0)
					{
						// Type 23 with frm7GetFs non-zero shifts the index down by 32.
						result = ch - 32;
					}
					else
					{
						result = ch;
					}
				}
				else if (4 <= type)
				{
					ch = chNo - 1;
					result = chNo - 1;
				}
				else
				{
					ch = chNo + 1;
					result = (chNo + 1 - 2) * 9 + subch;
					if (type == 1)
					{
						int offset = (ver_rev == 0) ? 1 : 2;
						result = offset + result;
					}
					// On the destination side, a low chnum nibble of 1 moves channels above 2 back
					// one entry. Example: n 2, type 1, ver_rev 0, subch 3 gives 9 + 3 + 1 − 1 =
					// 12.
					if ((byte)(chnum & 0xF) == 1 && 2 < chNo + 1)
					{
						result--;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Italic marks a pending group change, which EditedInRtWindow treats as unapplied.
		/// </summary>
		private void SetGrpCellStyle(int row, FontStyle style)
		{
			dgvRtLst.Rows[row].Cells["Grp"].Style.Font = new Font(dgvRtLst.Font, style);
		}

		/// <summary>
		/// Clears SrcNm on the row whose grid number minus 1 equals rtno, but only when that row
		/// has no source unit, so the name belongs to the routing alone.
		/// </summary>
		public void DelRtNosNameOnDgv(int rtno)
		{
			int row = 0;
			while (row < dgvRtLst.Rows.Count && (dgvRtLst.Rows[row].Cells["RtNo"].Value == "" || (int)dgvRtLst.Rows[row].Cells["RtNo"].Value - 1 != rtno))
			{
				row++;
			}
			if (row < dgvRtLst.Rows.Count && dgvRtLst.Rows[row].Cells["SrcUid"].Value == "")
			{
				if (dgvRtLst.Rows[row].Cells["SrcNm"].Value != "")
				{
					dgvRtLst.Rows[row].Cells["SrcNm"].Value = "";
				}
			}
		}

		/// <summary>
		/// From rowStart, finds the first source-less routing row whose number equals rtno (over
		/// false) or is greater than rtno (over true). It returns RowCount when no such row exists.
		/// </summary>
		private int DetectRow4TheRtNo(int rtno, int rowStart, bool over)
		{
			int row = rowStart;
			if (rowStart < dgvRtLst.RowCount)
			{
				do
				{
					if (dgvRtLst.Rows[row].Cells["SrcUid"].Value == "" && dgvRtLst.Rows[row].Cells["RtNo"].Value != "")
					{
						if (over)
						{
							if (rtno < (int)dgvRtLst.Rows[row].Cells["RtNo"].Value)
							{
								break;
							}
						}
						else if (rtno == (int)dgvRtLst.Rows[row].Cells["RtNo"].Value)
						{
							break;
						}
					}
					row++;
				}
				while (row < dgvRtLst.RowCount);
			}
			return row;
		}

		/// <summary>
		/// Returns 1 plus the number of consecutive continuation ("") rows starting at rowStart;
		/// callers pass a head row + 1, so the result is that block's height.
		/// </summary>
		private int CountNumOfOutChs(int rowStart)
		{
			int cnt = 1;
			if (rowStart < dgvRtLst.RowCount)
			{
				int row = rowStart;
				while (dgvRtLst.Rows[row].Cells["RtNo"].Value == "")
				{
					cnt++;
					row++;
					if (row >= dgvRtLst.RowCount)
					{
						break;
					}
				}
			}
			return cnt;
		}

		/// <summary>
		/// Remove menu. It processes the selected cells one at a time, each pass taking
		/// SelectedCells[0] and deselecting it, until the selection is empty. The first cell's
		/// column decides the side: 4–6 source, 9–10 destination, and any other column aborts.
		/// </summary>
		private void strpMnRtLstDel_Click(object sender, EventArgs e)
		{
			byte slt_bx = 0;
			int uid = 0;
			int ch = 0;
			int colIdx = 0;
			int cntOut = 0;
			byte grpNoT = 0;
			byte type = 0;
			int rowAdd = 0;
			int rtno = 0;
			int subch = 0;
			byte chnum = 0;
			if (dgvRtLst.SelectedCells.Count == 0)
			{
				return;
			}
			// Starts a fresh changed-routing list for this removal.
			Array.Resize(ref chgdRtNoLst, 0);
			int count = dgvRtLst.SelectedCells.Count;
			// Codes of channels already disconnected in this call, so a Ch cell and a name cell of
			// the same channel cause only one disconnect.
			int[] doneCodes = new int[count];
			for (int k = 0; k < count; k++)
			{
				doneCodes[k] = -1;
			}
			bool ioType = false;
			int cellIdx = 0;
			while (cellIdx != count)
			{
				// Deselecting cell 0 at the end of each pass is what moves the loop on to the next
				// cell.
				int row = dgvRtLst.SelectedCells[0].RowIndex;
				if (cellIdx == 0)
				{
					colIdx = dgvRtLst.SelectedCells[0].ColumnIndex;
					if (colIdx == 4 || colIdx == 5 || colIdx == 6)
					{
						ioType = true;
					}
					else if (colIdx != 9 && colIdx != 10)
					{
						return;
					}
				}
				int idx = DetectIntUcharValuesFrmDgv(row, ioType, ref uid, ref slt_bx, ref type, ref chnum, ref ch, ref subch);
				// "--" rows have no routing to remove and are only deselected.
				if (dgvRtLst.Rows[row].Cells["RtNo"].Value == "--")
				{
					dgvRtLst.SelectedCells[0].Selected = false;
				}
				else if (idx == -1)
				{
					// No channel on this side: if the routing has a name, it is removed through
					// frm7DelNameOfRtNo, which takes the grid number minus 1.
					if (dgvRtLst.Rows[row].Cells["SrcNm"].Value != "" && dgvRtLst.Rows[row].Cells["RtNo"].Value != "")
					{
						rtno = (int)dgvRtLst.Rows[row].Cells["RtNo"].Value;
						Acfrm17.frm7DelNameOfRtNo(rtno - 1);
						dgvRtLst.Rows[row].Cells["SrcNm"].Value = "";
					}
					dgvRtLst.SelectedCells[0].Selected = false;
				}
				else
				{
					if (!SortByRtNo && ioType)
					{
						rtno = (int)dgvRtLst.Rows[row].Cells["RtNo"].Value;
					}
					// Selecting the Grp column clears only the pending group (set to 0). The cell
					// then shows "del" in italic when a current group exists, or turns empty and
					// regular when only a pending group existed.
					if (colIdx == 6)
					{
						if (dgvRtLst.Rows[row].Cells["Grp"].Value != "" && dgvRtLst.Rows[row].Cells["Grp"].Value != "del")
						{
							byte currGrpNo = Acfrm17.frm7GetCurrGrpNo((byte)uid, slt_bx, (byte)ch, type, ref grpNoT);
							Acfrm17.frm7SetGrpNoT((byte)uid, slt_bx, (byte)ch, type, 0);
							if (currGrpNo != 0)
							{
								dgvRtLst.Rows[row].Cells["Grp"].Value = "del";
							}
							else if (grpNoT != 0)
							{
								dgvRtLst.Rows[row].Cells["Grp"].Value = null;
							}
							if (currGrpNo == grpNoT)
							{
								if (currGrpNo != 0)
								{
									SetGrpCellStyle(row, FontStyle.Italic);
								}
							}
							else if (currGrpNo == 0)
							{
								SetGrpCellStyle(row, FontStyle.Regular);
							}
						}
						dgvRtLst.SelectedCells[0].Selected = false;
					}
					else
					{
						if (ioType)
						{
							subch = 0;
						}
						// Packs unit, slot, channel and sub channel into one number. Example: unit
						// 1, slot 5, channel 3, sub 0 gives ((55 × 200) + 3) × 10 = 110030.
						int code = ((uid * 50 + slt_bx) * 200 + ch) * 10 + subch;
						int i = 0;
						if (0 < cellIdx)
						{
							while (doneCodes[i] != code)
							{
								i++;
								if (i >= cellIdx)
								{
									break;
								}
							}
						}
						if (i == cellIdx)
						{
							doneCodes[cellIdx] = code;
							// A source with a pending group asks, with warning 11 naming the
							// channel, whether to drop it. Yes clears the pending group. No keeps
							// it, except in routing-number order with a changed group whose
							// current value is not 255, where the pending group is set back to the
							// current one.
							if (ioType)
							{
								byte currGrpNo = Acfrm17.frm7GetCurrGrpNo((byte)uid, slt_bx, (byte)ch, type, ref grpNoT);
								if (grpNoT != 0)
								{
									bool grpChanged = currGrpNo != grpNoT;
									string chTmpStr = null;
									string text = Acfrm17.frm7GetWarMsg(11, ref chTmpStr, false) + " [ " + Acfrm17.frm7Str4Control(60) + ": ";
									text += dgvRtLst.Rows[row].Cells["SrcNm"].Value + " ]";
									bool setGrp = true;
									byte rslt = 0;
									if (Acfrm17.frm7ShowWarDialog(text, 3, 1, true) != DialogResult.Yes)
									{
										if (!grpChanged || !SortByRtNo || currGrpNo == byte.MaxValue)
										{
											setGrp = false;
										}
										else
										{
											rslt = currGrpNo;
										}
									}
									if (setGrp)
									{
										Acfrm17.frm7SetGrpNoT((byte)uid, slt_bx, (byte)ch, type, rslt);
										if (SortByRtNo)
										{
											if (grpChanged)
											{
												SetGrpCellStyle(row, FontStyle.Regular);
											}
										}
										else if (rslt == 0)
										{
											if (currGrpNo != 0)
											{
												dgvRtLst.Rows[row].Cells["Grp"].Value = "del";
												SetGrpCellStyle(row, FontStyle.Italic);
											}
											else if (grpNoT != 0)
											{
												dgvRtLst.Rows[row].Cells["Grp"].Value = null;
												SetGrpCellStyle(row, FontStyle.Regular);
											}
										}
									}
								}
							}
							// After Acfrm17 disconnects the channel, its slot panel entry shows
							// "--" again, because UpdateSlotPanel writes "--" for rtno 0.
							Acfrm17.frm7DisconnectChByDAD((byte)uid, slt_bx, (byte)ch, (byte)subch, type, ioType);
							UpdateSlotPanel(uid, slt_bx, idx, "", 0, 1);
							dgvRtLst.SelectedCells[0].Selected = false;
							AddDelCellValueChgdHdlr(false);
							// Handler detached so the row copying and clearing below is not seen
							// as user edits.
							if (ioType)
							{
								cntOut = CountNumOfOutChs(row + 1);
								if (!SortByRtNo)
								{
									// In the layout not ordered by routing number, the routing
									// block is first copied in front of the next higher
									// source-less routing, so the routing stays listed without a
									// source. RemoveChFrmDgvRtLst then turns the original rows
									// back into a "--" input row.
									rowAdd = DetectRow4TheRtNo(rtno, row + 1, over: true);
									cntOut = CountNumOfOutChs(row + 1);
									dgvRtLst.Rows.Insert(rowAdd, cntOut);
									for (int k = 0; k < cntOut; k++)
									{
										for (int col = 0; col < dgvRtLst.Rows[0].Cells.Count; col++)
										{
											dgvRtLst.Rows[rowAdd + k].Cells[col].Value = dgvRtLst.Rows[row + k].Cells[col].Value;
										}
									}
								}
							}
							// Now the grid matches the disconnection.
							RemoveChFrmDgvRtLst(row, ioType, rowAdd, cntOut);
							AddDelCellValueChgdHdlr(true);
						}
						else
						{
							dgvRtLst.SelectedCells[0].Selected = false;
						}
					}
				}
				cellIdx++;
				// Stops once every selected cell has been handled.
				if (dgvRtLst.SelectedCells.Count == 0)
				{
					break;
				}
			}
			UpdateStatusOfEachRow();
		}

		/// <summary>
		/// Walks up from row to the nearest non-empty SrcCh and returns its 0-based channel; the
		/// texts of control strings 41 and 53 give 0 and 1. Some row at or above row must carry a
		/// source channel.
		/// </summary>
		private byte DetectChIdOnDgv(int row)
		{
			string chStr = null;
			int chRow = row;
			if (0 <= row)
			{
				do
				{
					chStr = (string)dgvRtLst.Rows[chRow].Cells["SrcCh"].Value;
					if (chStr != null && chStr != "")
					{
						break;
					}
					chRow--;
				}
				while (0 <= chRow);
			}
			byte result;
			if (chStr == Acfrm17.frm7Str4Control(41))
			{
				result = 0;
			}
			else if (chStr == Acfrm17.frm7Str4Control(53))
			{
				result = 1;
			}
			else
			{
				result = (byte)(int.Parse(chStr) - 1);
			}
			return result;
		}

		/// <summary>
		/// Sets a row's background and status icon from sts, which must be 0–5 because it also
		/// indexes imgLstRts. The Tag keeps sts as a byte for UpdateStatusOfEachRow.
		/// </summary>
		private void SetColorForStatus(int row, byte sts, int rtno, byte ch)
		{
			Color color;
			if (sts == 0)
			{
				// Statuses 0 and 4 alternate by the parity of ch, or of rtno when ch is 255.
				// Example: status 0 with rtno 3 gives WhiteSmoke, and with ch 2 gives LightGray.
				bool odd = (ch == byte.MaxValue) ? (rtno % 2 != 0) : (ch % 2 != 0);
				color = odd ? Color.WhiteSmoke : Color.LightGray;
			}
			else if (sts == 1)
			{
				color = Color.LightYellow;
			}
			else if (sts == 2)
			{
				color = Color.LightPink;
			}
			else if (sts == 3)
			{
				color = Color.LightBlue;
			}
			else if (sts == 4)
			{
				bool odd = (ch == byte.MaxValue) ? (rtno % 2 != 0) : (ch % 2 != 0);
				color = odd ? Color.LightGreen : Color.DarkSeaGreen;
			}
			else
			{
				// Status 5 is Moccasin; any higher value would be black.
				color = ((sts != 5) ? Color.Black : Color.Moccasin);
			}
			dgvRtLst.Rows[row].DefaultCellStyle.BackColor = color;
			dgvRtLst.Rows[row].Cells["RtSts"].Value = imgLstRts.Images[sts];
			dgvRtLst.Rows[row].Cells["RtSts"].Tag = sts;
		}

		/// <summary>
		/// Colours a row while the grid is being filled: 2 or 3 for a row without a source
		/// (depending on whether outputs exist), 1 without outputs, 5 for a negative rtno, and 0
		/// otherwise.
		/// </summary>
		public void SetDgvRtlstRowColorInit(int row, int rtno, byte srcUid, int dsnNum)
		{
			byte ch = byte.MaxValue;
			// In the layout not ordered by routing number, shading follows the source channel at
			// or above the row.
			if (!SortByRtNo)
			{
				ch = DetectChIdOnDgv(row);
			}
			if (srcUid == byte.MaxValue)
			{
				if (dsnNum != 0)
				{
					SetColorForStatus(row, 2, rtno, ch);
				}
				else
				{
					SetColorForStatus(row, 3, rtno, ch);
				}
			}
			else if (dsnNum == 0)
			{
				SetColorForStatus(row, 1, rtno, ch);
			}
			else if (rtno < 0)
			{
				SetColorForStatus(row, 5, rtno, ch);
			}
			else
			{
				SetColorForStatus(row, 0, rtno, ch);
			}
		}

		public void ClearDgvRtLst()
		{
			dgvRtLst.Rows.Clear();
		}

		public void ExecuteAddDgvRtLstRow(object[] data)
		{
			dgvRtLst.Rows.Add(data);
		}

		/// <summary>
		/// FirstDisplayedScrollingRowIndex is −1 when no rows are shown, which is reported as 0.
		/// </summary>
		public int GetFirstRowIdx()
		{
			int firstDisplayedScrollingRowIndex = dgvRtLst.FirstDisplayedScrollingRowIndex;
			int result = (firstDisplayedScrollingRowIndex >= 0) ? firstDisplayedScrollingRowIndex : 0;
			return result;
		}

		/// <summary>
		/// Restores a scroll position. A row that no longer exists falls back to row 0, and any
		/// failure only leaves its message in catchedErrStr.
		/// </summary>
		public void SetFirstRowIdx(int vsbar)
		{
			try
			{
				dgvRtLst.FirstDisplayedScrollingRowIndex = vsbar;
			}
			catch (ArgumentOutOfRangeException ex)
			{
				catchedErrStr = ex.Message;
				try
				{
					dgvRtLst.FirstDisplayedScrollingRowIndex = 0;
				}
				catch (ArgumentOutOfRangeException ex2)
				{
					catchedErrStr = ex2.Message;
				}
			}
			catch (InvalidOperationException ex3)
			{
				catchedErrStr = ex3.Message;
			}
		}

		/// <summary>
		/// In edit mode, decides whether a click opens the Remove menu. Only two selection shapes
		/// are accepted: cells all in columns 4, 5, 9 and 10, or cells all in Grp (6); any other
		/// mix returns.
		/// </summary>
		private void dgvRtLst_MouseClick(object sender, MouseEventArgs e)
		{
			if (!rtEdit)
			{
				return;
			}
			// A plain right-click on a multi-cell selection starts over with only the clicked
			// cell.
			if (2 <= dgvRtLst.SelectedCells.Count && e.Button == MouseButtons.Right && Control.ModifierKeys != Keys.Control)
			{
				dgvRtLst.ClearSelection();
			}
			bool grpCol = false;
			int i = 0;
			while (i < dgvRtLst.SelectedCells.Count)
			{
				int columnIndex = dgvRtLst.SelectedCells[i].ColumnIndex;
				if (columnIndex != 4 && columnIndex != 5 && columnIndex != 6 && columnIndex != 9 && columnIndex != 10)
				{
					break;
				}
				if (i == 0 && columnIndex == 6)
				{
					grpCol = true;
				}
				else if (grpCol)
				{
					if (columnIndex != 6)
					{
						break;
					}
				}
				else if (columnIndex == 6)
				{
					break;
				}
				i++;
			}
			if (i != dgvRtLst.SelectedCells.Count)
			{
				return;
			}
			Rectangle bounds = Bounds;
			Size clientSize = ClientSize;
			// Screen position of the menu: form location + half the width difference between frame
			// and client (the border) + splitter distance + four system borders + grid offset +
			// click point; vertically it adds the caption height.
			int border = (bounds.Width - clientSize.Width) / 2;
			Point location = splFrm7.Location;
			Point location2 = dgvRtLst.Location;
			Point location3 = Location;
			Size borderSize = SystemInformation.BorderSize;
			int xInForm = borderSize.Width * 4 + splFrm7.SplitterDistance + e.X + location3.X + location2.X;
			int x = location.X + xInForm + border;
			Point location4 = dgvRtLst.Location;
			Point location5 = Location;
			int yInForm = location5.Y + e.Y + location4.Y;
			int y = SystemInformation.CaptionHeight + yInForm + border;
			// The menu opens only for Ctrl, Shift or right clicks whose last mouse-down cell is
			// non-empty and in a removable column.
			if (Control.ModifierKeys == Keys.Control || Control.ModifierKeys == Keys.Shift || e.Button == MouseButtons.Right)
			{
				int seldRowIdx = SeldRowIdx;
				int seldColIdx = SeldColIdx;
				if (0 <= seldRowIdx && 0 <= seldColIdx && dgvRtLst.Rows[seldRowIdx].Cells[seldColIdx].Value != "")
				{
					dgvRtLst.Rows[SeldRowIdx].Cells[SeldColIdx].Selected = true;
					switch (SeldColIdx)
					{
					case 4:
					case 5:
					case 6:
					case 9:
					case 10:
					{
						Point point = new Point(x, y);
						cntxtMnRtLst.Show(point);
						break;
					}
					}
				}
			}
		}

		public bool GetRtEditOnSts()
		{
			return rtEdit;
		}

		/// <summary>
		/// Switches the UI to monitor mode: names read-only, no dropping, no context menu, Apply
		/// disabled. It does nothing when already in monitor mode.
		/// </summary>
		private void DisableEditMode()
		{
			if (rtEdit)
			{
				rtEdit = false;
				ChNmRdOnlyStatus(true);
				dgvRtLst.AllowDrop = false;
				dgvRtLst.ContextMenuStrip = null;
				lblRtMode.Text = Acfrm17.frm7Str4Control(6);
				Color color = Color.LimeGreen;
				lblRtMode.ForeColor = color;
				btnRtApply.Enabled = false;
			}
		}

		/// <summary>
		/// edit true leaves edit mode and edit false enters it. It returns true only when
		/// frm7EditPushed refuses entry, leaving the form in monitor mode.
		/// </summary>
		private bool ChgEditMonitorSts(bool edit, bool need_rrg)
		{
			if (edit)
			{
				if (rtEdit)
				{
					// Leaving with need_rrg detaches the cell handler before Acfrm17 is told.
					if (need_rrg)
					{
						AddDelCellValueChgdHdlr(false);
					}
					Acfrm17.frm7EditPushed(need_rrg, false);
					DisableEditMode();
					Color lightGray = Color.LightGray;
					BackColor = lightGray;
				}
			}
			else if (!rtEdit)
			{
				// Entering reattaches the cell handler, allows dropping and enables Apply.
				if (Acfrm17.frm7EditPushed(need_rrg, true))
				{
					return true;
				}
				rtEdit = true;
				ChNmRdOnlyStatus(false);
				AddDelCellValueChgdHdlr(true);
				dgvRtLst.AllowDrop = true;
				lblRtMode.Text = Acfrm17.frm7Str4Control(7);
				Color crimson = Color.Crimson;
				lblRtMode.ForeColor = crimson;
				btnRtApply.Enabled = true;
				Color whiteSmoke = Color.WhiteSmoke;
				BackColor = whiteSmoke;
			}
			return false;
		}

		public void SetTxt_lblRtOdr(string txt)
		{
			lblRtOdr.Text = txt;
		}

		/// <summary>
		/// With set true, it saves the current cursor and shows the wait cursor only if it is not
		/// already showing, and returns true only then. Callers restore the cursor only on true, so
		/// nested calls do not restore too early.
		/// </summary>
		private bool SetOrBackWaitCursorFrm7(bool set, ref Cursor tmpCursor)
		{
			bool result = false;
			if (set)
			{
				if (Cursor != Cursors.WaitCursor)
				{
					tmpCursor = Cursor;
					Cursor = Cursors.WaitCursor;
					result = true;
				}
			}
			else
			{
				Cursor = tmpCursor;
			}
			return result;
		}

		/// <summary>
		/// Toggles editing of the two name columns and the group column together.
		/// </summary>
		private void ChNmRdOnlyStatus(bool readOnly)
		{
			SrcNm.ReadOnly = readOnly;
			DsnNm.ReadOnly = readOnly;
			Grp.ReadOnly = readOnly;
		}

		/// <summary>
		/// Toggles edit mode from the button or Ctrl+E, and does nothing while Acfrm17 reports
		/// busy.
		/// </summary>
		private void BtnRtMode_Clicked()
		{
			if (Acfrm17.frm7ChkBusy2(true))
			{
				return;
			}
			Cursor tmpCursor = null;
			bool flag = SetOrBackWaitCursorFrm7(true, ref tmpCursor);
			// Not editing (0): enter edit mode, and on success ask Acfrm17 to disable form 3. Edit
			// mode left after the warning (2): re-enable form 3 and restore the channel list
			// strings.
			byte b = ChgModeEdit2Monitor(3, true);
			if (b == 0)
			{
				if (!ChgEditMonitorSts(false, true))
				{
					Acfrm17.frm7ReqForm3EnblSts(false);
				}
			}
			else if (b == 2)
			{
				Acfrm17.frm7ReqForm3EnblSts(true);
				Acfrm17.frm7BringChLstStrBack();
			}
			if (flag)
			{
				SetOrBackWaitCursorFrm7(false, ref tmpCursor);
			}
		}

		private void btnRtMode_Click(object sender, EventArgs e)
		{
			BtnRtMode_Clicked();
		}

		/// <summary>
		/// Walks the grid carrying the current routing's source name, which is taken from each head
		/// row. Every destination row whose DsnNm cell does not already hold that name gets it
		/// through frm7ChNameChanged and UpdateChNameFrm7.
		/// </summary>
		private void CopySrcChName2DsnChName()
		{
			byte slt_bx = 0;
			byte type = 0;
			byte chnum = 0;
			byte ver_rev = 0;
			int ch_new = 0;
			string chTmpStr = null;
			int row = 0;
			if (0 >= dgvRtLst.Rows.Count)
			{
				return;
			}
			do
			{
				// Continuation rows keep the name from their head row.
				if (dgvRtLst.Rows[row].Cells["RtNo"].Value != "")
				{
					chTmpStr = (string)dgvRtLst.Rows[row].Cells["SrcNm"].Value;
				}
				if (!(chTmpStr == "") && dgvRtLst.Rows[row].Cells["DsnUid"].Value != "")
				{
					int uid = int.Parse(dgvRtLst.Rows[row].Cells["DsnUid"].Value as string) - 1;
					if (dgvRtLst.Rows[row].Cells["DsnNm"].Value != (object)chTmpStr)
					{
						string text2 = dgvRtLst.Rows[row].Cells["DsnSltBx"].Value as string;
						string text = dgvRtLst.Rows[row].Cells["DsnCh"].Value as string;
						string value = dgvRtLst.Rows[row].Cells["SubCh"].Value as string;
						// A destination row lacking slot, channel or SubCh text ends the whole
						// walk.
						if (text == null || text2 == null || value == null)
						{
							break;
						}
						int subch = (value == "") ? 0 : int.Parse(value);
						byte unit = (byte)uid;
						Acfrm17.frm7GetSltBxIDandType(unit, text2, ref slt_bx, ref type, ref chnum, ref ver_rev);
						int idx = DetectChIndexfromDgv(false, slt_bx, type, subch, chnum, ver_rev, text, ref ch_new);
						byte sub = (byte)subch;
						Acfrm17.frm7ChNameChanged(unit, slt_bx, (byte)ch_new, sub, chTmpStr);
						UpdateChNameFrm7(unit, slt_bx, (byte)ch_new, sub, chnum, type, idx, chTmpStr, ver_rev);
					}
				}
				row++;
			}
			while (row < dgvRtLst.Rows.Count);
		}

		/// <summary>
		/// Applies the edits through frm7ApplyPushed. It does nothing while busy or when
		/// frm7ChkGrpMemCount is not 1.
		/// </summary>
		private void BtnRtApply_Clicked()
		{
			if (Acfrm17.frm7ChkBusy2(true))
			{
				return;
			}
			if (Acfrm17.frm7ChkGrpMemCount() != 1)
			{
				return;
			}
			Acfrm17.frm7ApplyFinished();
			Cursor tmpCursor = null;
			bool flag = SetOrBackWaitCursorFrm7(true, ref tmpCursor);
			AddDelCellValueChgdHdlr(false);
			// 1 means success: names are optionally copied to destinations, edit mode is left
			// without re-reading (need_rrg false), and form 3 is re-enabled.
			int num = Acfrm17.frm7ApplyPushed();
			if (num == 1)
			{
				if (chkFrm7.Checked)
				{
					CopySrcChName2DsnChName();
				}
				ChgEditMonitorSts(true, false);
				Acfrm17.frm7ReqForm3EnblSts(true);
			}
			// Both 1 and −17 refresh the slot panels; −17 stays in edit mode.
			if (num == 1 || num == -17)
			{
				splist.Refresh();
			}
			if (flag)
			{
				SetOrBackWaitCursorFrm7(false, ref tmpCursor);
			}
			// Any other result closes the window as an error close.
			if (num != 1 && num != -17)
			{
				RoutingWindowClose(true);
			}
		}

		private void btnRtApply_Click(object sender, EventArgs e)
		{
			BtnRtApply_Clicked();
		}

		/// <summary>
		/// With stop, it tries to leave edit mode with warning msgId, and returns false without
		/// touching the button if the user stays. Otherwise it sets whether btnRtMode is enabled
		/// and returns true.
		/// </summary>
		public bool StopRtEditMode(bool stop, bool btnModeSts, byte msgId)
		{
			if (stop)
			{
				byte b = ChgModeEdit2Monitor(msgId, need_rrg: true);
				if (b == 1)
				{
					return false;
				}
			}
			btnRtMode.Enabled = btnModeSts;
			return true;
		}

		/// <summary>
		/// Finds the slot panel whose list Tag decodes to uid and sltbx, and returns silently if
		/// there is none. Example: Tag 305012 gives unit 3 and slot 5. chgbm bit 1 rewrites the
		/// routing number in an entry and bit 2 rewrites its name.
		/// </summary>
		public void UpdateSlotPanel(int uid, int sltbx, int idx, string name, int rtno, byte chgbm)
		{
			byte b = 0;
			byte b2 = 0;
			string text = null;
			SlotPanel slotPanel = new SlotPanel();
			byte b3 = 0;
			if (0 < splist.pNum)
			{
				do
				{
					slotPanel = splist.Sltpnls[b3];
					// Tag layout: unit × 100000 + slot × 1000 + a lower part that this check
					// ignores.
					int num = (int)slotPanel.LbxChInfo.Tag;
					int num2 = num / 100000;
					if (num2 == uid && (num - num2 * 100000) / 1000 == sltbx)
					{
						break;
					}
					b3++;
				}
				while (b3 < splist.pNum);
			}
			if (b3 == splist.pNum)
			{
				return;
			}
			// Bit 1: the text between the first '[' and the following ']' within the first 10
			// characters is replaced.
			if ((byte)(chgbm & 1) != 0)
			{
				text = (string)slotPanel.LbxChInfo.Items[idx];
				b3 = 0;
				do
				{
					string text2 = text.Substring(b3, 1);
					if (text2 == "[")
					{
						b = b3;
					}
					else if (text2 == "]")
					{
						b2 = b3;
						break;
					}
					b3++;
				}
				while (b3 < 10);
				string str;
				// A routing number of 0 is shown as "--".
				if (rtno != 0)
				{
					int num3 = rtno;
					str = num3.ToString();
				}
				else
				{
					str = "--";
				}
				// Example: '[' at 2 and ']' at 5 with rtno 14 keep characters 0–2, insert "14",
				// and keep the rest from position 5.
				slotPanel.LbxChInfo.Items[idx] = text.Substring(0, b + 1) + str + text.Substring((int)b2, text.Length - b2);
			}
			// Bit 2: an index past the list end is ignored.
			if ((byte)(chgbm & 2) != 0)
			{
				try
				{
					text = (string)slotPanel.LbxChInfo.Items[idx];
				}
				catch (ArgumentOutOfRangeException)
				{
					return;
				}
				b3 = 0;
				// Everything after the first space found at positions 5–12 is replaced by name;
				// with no such space the first 14 characters are kept.
				while (!(text.Substring(b3 + 5, 1) == " "))
				{
					b3++;
					if (b3 >= 8)
					{
						break;
					}
				}
				slotPanel.LbxChInfo.Items[idx] = text.Substring(0, b3 + 6) + name;
			}
		}

		/// <summary>
		/// Applies a height change of htdiff to the panel whose Tag equals code. Each later panel
		/// is restacked through YofNextSltPnl, the unit's label grows by htdiff, and the visible
		/// labels below it move by htdiff.
		/// </summary>
		public void UpdateSltPnlHeight(int code, int htdiff)
		{
			byte lblIdx = 0;
			SlotPanel slotPanel = new SlotPanel();
			byte pnlIdx = 0;
			if (0 < splist.pNum)
			{
				do
				{
					slotPanel = splist.Sltpnls[pnlIdx];
					if (code == (int)slotPanel.LbxChInfo.Tag)
					{
						break;
					}
					pnlIdx++;
				}
				while (pnlIdx < splist.pNum);
			}
			// The chain starts at the bottom edge of the changed panel.
			Rectangle bounds = slotPanel.PnlSltBase.Bounds;
			int y = bounds.Y;
			Rectangle bounds2 = slotPanel.PnlSltBase.Bounds;
			int height = bounds2.Height;
			int horizontalScroll = pnlChLst.HorizontalScroll.Value;
			int nextY = height + y;
			// Each call returns the Y where the following panel should start.
			for (byte b4 = (byte)(pnlIdx + 1); b4 < splist.pNum; b4++)
			{
				slotPanel = splist.Sltpnls[b4];
				nextY = slotPanel.YofNextSltPnl(nextY, horizontalScroll);
			}
			// The label is found by its text, which is the unit index from the code plus 1.
			int unitNo = code / 100000 + 1;
			do
			{
				if (lblRtUid[lblIdx].Text == unitNo.ToString())
				{
					break;
				}
				lblIdx++;
			}
			while (lblIdx < 16);
			lblRtUid[lblIdx].Height += htdiff;
			// Later labels keep the panel's horizontal scroll offset in their X.
			for (byte b5 = (byte)(lblIdx + 1); b5 < 16 && lblRtUid[b5].Visible; b5++)
			{
				Rectangle bounds3 = lblRtUid[b5].Bounds;
				Point location = new Point(-horizontalScroll, bounds3.Y + htdiff);
				lblRtUid[b5].Location = location;
			}
		}

		/// <summary>
		/// Records the clicked cell for MouseClick and selects it, so a right click selects the
		/// cell it lands on.
		/// </summary>
		private void dgvRtLst_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			int rowIndex = e.RowIndex;
			int columnIndex = e.ColumnIndex;
			SeldRowIdx = rowIndex;
			SeldColIdx = columnIndex;
			if (0 <= rowIndex && 0 <= columnIndex)
			{
				dgvRtLst.Rows[rowIndex].Cells[columnIndex].Selected = true;
			}
		}

		/// <summary>
		/// Keeps only selection shapes the Remove menu accepts, otherwise clears the selection. A
		/// first cell in Ch or name (4, 5, 9, 10) allows cells in the same column or its partner
		/// (4↔5, 9↔10), and a first cell in Grp allows only Grp.
		/// </summary>
		private void dgvRtLst_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
		{
			int seldCol = 0;
			int side = 0;
			int num = dgvRtLst.SelectedCells.Count;
			if (num != 0)
			{
				DataGridViewSelectedCellCollection selectedCells = dgvRtLst.SelectedCells;
				int num2 = 0;
				while (num2 < num)
				{
					if (num2 != 0)
					{
						int num3 = selectedCells[num2].ColumnIndex;
						if (side != 0)
						{
							// side is 1 for columns 4 and 5 and 2 for 9 and 10. The partner column
							// is one to the right of 4 and 9 and one to the left of 5 and 10.
							int ofs = (seldCol == 4 || seldCol == 9) ? 1 : -1;
							if (num3 != ofs + seldCol && num3 != seldCol)
							{
								break;
							}
						}
						else if (num3 != 6)
						{
							break;
						}
					}
					else
					{
						seldCol = selectedCells[0].ColumnIndex;
						if (seldCol == 4 || seldCol == 5 || seldCol == 9 || seldCol == 10)
						{
							// Grp gets side 0, meaning only column 6 may follow.
							side = seldCol / 4;
						}
						else if (seldCol == 6)
						{
							side = 0;
						}
						else
						{
							break;
						}
					}
					num2++;
				}
				// A loop that stopped early means a disallowed cell, so the whole selection is
				// dropped.
				if (num2 != num)
				{
					dgvRtLst.ClearSelection();
				}
			}
		}

		/// <summary>
		/// Shows a channel name changed elsewhere in the grid. The routing comes from frm7GetRtNo,
		/// and 0 means the channel has none, so nothing changes. A source name goes into SrcNm of
		/// the head row; a destination name goes into the matching row of the block.
		/// </summary>
		public void ChgChNameOnDgv(byte uid, byte slt_bx, byte ch, byte subch, string newName, bool loadingNow)
		{
			int ch_old = 0;
			byte slt_bx_old = 0;
			int uid_old = 0;
			bool isSourceFrm11Lst = false;
			int subch_old = 0;
			byte chnum = 0;
			byte type = 0;
			if (dgvRtLst.RowCount == 0)
			{
				return;
			}
			int rtno = Acfrm17.frm7GetRtNo(uid, slt_bx, ch, subch, ref isSourceFrm11Lst);
			if (rtno != 0)
			{
				int num = 0;
				// The routing's head row must be in the grid; this scan has no end check of its
				// own.
				while (dgvRtLst.Rows[num].Cells["RtNo"].Value == "" || dgvRtLst.Rows[num].Cells["RtNo"].Value == "--" || (int)dgvRtLst.Rows[num].Cells["RtNo"].Value != rtno)
				{
					num++;
				}
				// While loading, a head row whose source is a different channel is left unchanged.
				if (isSourceFrm11Lst)
				{
					if (DetectIntUcharValuesFrmDgv(num, true, ref uid_old, ref slt_bx_old, ref type, ref chnum, ref ch_old, ref subch_old) != -1)
					{
						if ((uid != uid_old || slt_bx != slt_bx_old || ch != ch_old) && loadingNow)
						{
							return;
						}
						dgvRtLst.Rows[num].Cells["SrcNm"].Value = newName;
					}
				}
				else
				{
					while (true)
					{
						// The scan stops at the next routing's head row or, while loading, at the
						// grid end.
						if ((dgvRtLst.RowCount == num && loadingNow) || (dgvRtLst.Rows[num].Cells["RtNo"].Value != "" && (int)dgvRtLst.Rows[num].Cells["RtNo"].Value != rtno))
						{
							return;
						}
						if (DetectIntUcharValuesFrmDgv(num, false, ref uid_old, ref slt_bx_old, ref type, ref chnum, ref ch_old, ref subch_old) != -1 && uid == uid_old && slt_bx == slt_bx_old && ch == ch_old)
						{
							break;
						}
						num++;
					}
					dgvRtLst.Rows[num].Cells["DsnNm"].Value = newName;
				}
			}
		}

		/// <summary>
		/// Renames every slot-panel entry that shares a channel, and shows the name on grid
		/// destinations of the other sub channels (ChgChNameOnDgv skips the one being edited).
		/// Example: type 6 with idx 23 gives base 18, so entries 18–26 are renamed.
		/// </summary>
		private void UpdateChNameFrm7(byte uid, byte slt_bx, byte ch, byte subch, byte chnum, byte type, int idx, string newName, byte rev)
		{
			if (slt_bx < 20)
			{
				if (type == 6 || type == 12)
				{
					// Slots under 20 of types 6 and 12 hold 9 entries per channel.
					int num3 = idx / 9 * 9;
					byte b2 = 0;
					do
					{
						UpdateSlotPanel(uid, slt_bx, b2 + num3, newName, -1, 2);
						if (b2 != subch)
						{
							ChgChNameOnDgv(uid, slt_bx, ch, b2, newName, loadingNow: false);
						}
						b2++;
					}
					while (b2 < 9);
				}
				else if (type == 13)
				{
					int num3 = idx / 9 * 9;
					// For type 13, only a non-head entry spreads the name, to the 8 entries after
					// the head, which are sub channels 1–8.
					if (idx - num3 != 0)
					{
						int num4 = num3 + 1;
						byte b6 = 0;
						do
						{
							UpdateSlotPanel(uid, slt_bx, b6 + num4, newName, -1, 2);
							int num2 = b6 + 1;
							if (num2 != subch)
							{
								ChgChNameOnDgv(uid, slt_bx, ch, (byte)num2, newName, loadingNow: false);
							}
							b6++;
						}
						while (b6 < 8);
					}
					else
					{
						UpdateSlotPanel(uid, slt_bx, idx, newName, -1, 2);
					}
				}
				else
				{
					UpdateSlotPanel(uid, slt_bx, idx, newName, -1, 2);
				}
			}
			else if (type < 4 && 2 <= ch)
			{
				// From slot 20 up, types below 4 and channel 2 or higher rename 9 entries starting
				// at (ch − 2) × 9, plus 1 or 2 for type 1 by rev.
				int num = (ch - 2) * 9;
				if (type == 1)
				{
					num += (rev != 0) ? 2 : 1;
				}
				byte b4;
				byte b5;
				// Channel 3 with a low chnum nibble of 1 renames 8 entries, and the sub channel
				// numbering starts at 1 instead of 0.
				if (ch == 3 && (byte)(chnum & 0xF) == 1)
				{
					b4 = 8;
					b5 = 1;
				}
				else
				{
					b4 = 9;
					b5 = 0;
				}
				byte b3 = 0;
				do
				{
					UpdateSlotPanel(uid, slt_bx, b3 + num, newName, -1, 2);
					// Example: b5 1 maps the loop counter 0–7 to sub channels 1–8.
					int num2 = (b3 + b5) % 9;
					if (num2 != subch)
					{
						ChgChNameOnDgv(uid, slt_bx, ch, (byte)num2, newName, loadingNow: false);
					}
					b3++;
				}
				while (b3 < b4);
			}
			else
			{
				UpdateSlotPanel(uid, slt_bx, idx, newName, -1, 2);
			}
		}

		/// <summary>
		/// Sends an edited name cell (column 5 or 10) to Acfrm17. Names on rows without a unit
		/// belong to the routing number; names on rows with a unit also rename the channel itself.
		/// </summary>
		private void ChangedChName(int row, int column)
		{
			bool isSrcCh = false;
			byte slt_bx = 0;
			int ch_new = 0;
			byte ver_rev = 0;
			byte chnum = 0;
			byte type = 0;
			string uidCol = null;
			string sltBxCol = null;
			string chCol = null;
			string uidStr = null;
			if (dgvRtLst.Columns[column].Name == "SrcNm")
			{
				isSrcCh = true;
				uidCol = "SrcUid";
				sltBxCol = "SrcSltBx";
				chCol = "SrcCh";
			}
			else if (dgvRtLst.Columns[column].Name == "DsnNm")
			{
				isSrcCh = false;
				uidCol = "DsnUid";
				sltBxCol = "DsnSltBx";
				chCol = "DsnCh";
			}
			// A cleared cell becomes "" so later comparisons see a string.
			string newName = (string)dgvRtLst.Rows[row].Cells[column].Value;
			if (newName == null)
			{
				newName = "";
				dgvRtLst.Rows[row].Cells[column].Value = newName;
			}
			int uid = 0;
			// 1000 marks that no routing number was found on the row.
			int rtno = 1000;
			if (dgvRtLst.Rows[row].Cells[uidCol].Value == null)
			{
				uid = 255;
			}
			else
			{
				uidStr = dgvRtLst.Rows[row].Cells[uidCol].Value as string;
				if (uidStr == "")
				{
					uid = 255;
				}
			}
			if (isSrcCh && dgvRtLst.Rows[row].Cells["RtNo"].Value != "")
			{
				rtno = (int)dgvRtLst.Rows[row].Cells["RtNo"].Value;
			}
			// A row without a unit keeps the name only as the routing's name on the source side;
			// otherwise the cell is emptied.
			if (uid == 255)
			{
				if (rtno != 1000)
				{
					Acfrm17.frm7RdWrNameOfRtNo(newName, rtno, true);
				}
				else
				{
					dgvRtLst.Rows[row].Cells[column].Value = "";
				}
				return;
			}
			uid = int.Parse(uidStr) - 1;
			string sltBxStr = dgvRtLst.Rows[row].Cells[sltBxCol].Value as string;
			string chStr = (string)dgvRtLst.Rows[row].Cells[chCol].Value;
			int subch;
			if (isSrcCh)
			{
				subch = 0;
				if (rtno != 1000)
				{
					Acfrm17.frm7RdWrNameOfRtNo(newName, rtno, true);
				}
			}
			else
			{
				string value = dgvRtLst.Rows[row].Cells["SubCh"].Value as string;
				subch = ((!(value == "")) ? int.Parse(value) : 0);
			}
			if (uid == 255)
			{
				dgvRtLst.Rows[row].Cells[column].Value = "";
				return;
			}
			// A unit index of 238 updates only the routing name, not the channel.
			if (uid != 238)
			{
				byte unit = (byte)uid;
				Acfrm17.frm7GetSltBxIDandType(unit, sltBxStr, ref slt_bx, ref type, ref chnum, ref ver_rev);
				int idx = DetectChIndexfromDgv(isSrcCh, slt_bx, type, subch, chnum, ver_rev, chStr, ref ch_new);
				byte sub = (byte)subch;
				Acfrm17.frm7ChNameChanged(unit, slt_bx, (byte)ch_new, sub, newName);
				UpdateChNameFrm7(unit, slt_bx, (byte)ch_new, sub, chnum, type, idx, newName, ver_rev);
			}
		}

		/// <summary>
		/// Parses an edited Grp cell into a pending group. Empty, "-" and "--" mean 0, and an
		/// optional leading "L" is dropped. Only 1–12 are accepted; anything else keeps the current
		/// pending value. Example: "3" with current group 0 is stored and shown as "L3" in italic.
		/// </summary>
		private void ChangedGrp(int row)
		{
			byte b = 0;
			byte grpNoT = 0;
			int ch = 0;
			byte type = 0;
			byte slt_bx = 0;
			int uid = 0;
			int subch = 0;
			byte chnum = 0;
			if (dgvRtLst.Rows[row].Cells["SrcUid"].Value == "")
			{
				dgvRtLst.Rows[row].Cells["Grp"].Value = null;
				return;
			}
			string incompleteTxt = (string)dgvRtLst.Rows[row].Cells["Grp"].Value;
			bool flag = false;
			// Rows without a source cannot hold a group, so their cell is emptied instead.
			if (incompleteTxt == null)
			{
				b = 0;
			}
			else if (!(incompleteTxt == "-") && !(incompleteTxt == "--"))
			{
				if (incompleteTxt.StartsWith("L"))
				{
					incompleteTxt = incompleteTxt.Substring(1);
				}
				try
				{
					b = byte.Parse(incompleteTxt);
					if (b < 1 || 12 < b)
					{
						flag = true;
					}
				}
				catch (Exception ex) when (ex is FormatException || ex is OverflowException)
				{
					flag = true;
				}
			}
			else
			{
				b = 0;
			}
			DetectIntUcharValuesFrmDgv(row, true, ref uid, ref slt_bx, ref type, ref chnum, ref ch, ref subch);
			byte currGrpNo = Acfrm17.frm7GetCurrGrpNo((byte)uid, slt_bx, (byte)ch, type, ref grpNoT);
			// The new pending group is sent only if it differs from the stored one.
			if (!flag && grpNoT != b)
			{
				Acfrm17.frm7SetGrpNoT((byte)uid, slt_bx, (byte)ch, type, b);
				grpNoT = b;
			}
			// The cell is rewritten in canonical form: "L" + pending, "del" when only a current
			// group exists, or empty.
			if (grpNoT != 0)
			{
				dgvRtLst.Rows[row].Cells["Grp"].Value = "L" + grpNoT;
			}
			else if (currGrpNo != 0)
			{
				dgvRtLst.Rows[row].Cells["Grp"].Value = "del";
			}
			else
			{
				dgvRtLst.Rows[row].Cells["Grp"].Value = null;
			}
			// Italic marks a pending value that differs from the current group.
			if (currGrpNo == grpNoT)
			{
				SetGrpCellStyle(row, FontStyle.Regular);
			}
			else
			{
				SetGrpCellStyle(row, FontStyle.Italic);
			}
		}

		/// <summary>
		/// Sends name and group edits on to ChangedChName and ChangedGrp.
		/// </summary>
		private void dgvRtLst_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (!dgvRtLst_CellValueChanged_doing)
			{
				// Set first because both helpers write back into cells, which would re-enter this
				// handler.
				dgvRtLst_CellValueChanged_doing = true;
				int rowIndex = e.RowIndex;
				int columnIndex = e.ColumnIndex;
				if (dgvRtLst.Columns[columnIndex].Name == "SrcNm" || dgvRtLst.Columns[columnIndex].Name == "DsnNm")
				{
					ChangedChName(rowIndex, columnIndex);
				}
				else if (dgvRtLst.Columns[columnIndex].Name == "Grp")
				{
					ChangedGrp(rowIndex);
				}
				dgvRtLst_CellValueChanged_doing = false;
			}
		}

		/// <summary>
		/// Multi-select is allowed only in edit mode; it is reset whenever the pointer enters the
		/// grid.
		/// </summary>
		private void dgvRtLst_MouseEnter(object sender, EventArgs e)
		{
			if (rtEdit)
			{
				if (!dgvRtLst.MultiSelect)
				{
					dgvRtLst.MultiSelect = true;
				}
			}
			else if (dgvRtLst.MultiSelect)
			{
				dgvRtLst.MultiSelect = false;
			}
		}

		/// <summary>
		/// Remembers the row under the pointer for DragDrop and accepts the drag only in edit mode
		/// over a row.
		/// </summary>
		private void dgvRtLst_DragOver(object sender, DragEventArgs e)
		{
			Point p = dgvRtLst.PointToClient(new Point(e.X, e.Y));
			int row = dgvRtLst.HitTest(p.X, p.Y).RowIndex;
			// HitTest gives −1 outside rows, so the effect is None there.
			if (rtEdit && row >= 0) { rowIdx2Drp = row; e.Effect = DragDropEffects.Copy; }
			else e.Effect = DragDropEffects.None;
		}

		/// <summary>
		/// Single selection for the duration of a drag; MouseEnter restores multi-select.
		/// </summary>
		private void dgvRtLst_DragEnter(object sender, DragEventArgs e)
		{
			dgvRtLst.MultiSelect = false;
		}

		/// <summary>
		/// Switches the grid order from the button or Ctrl+S. Unapplied edits block the switch with
		/// warning 1, and nothing happens while Acfrm17 is busy.
		/// </summary>
		private void BtnRtOderClick()
		{
			if (Acfrm17.frm7ChkBusy2(true))
			{
				return;
			}
			if (rtEdit && EditedInRtWindow())
			{
				string chTmpStr = null;
				string warMsg4RtTbl = Acfrm17.frm7GetWarMsg(1, ref chTmpStr, false);
				Acfrm17.frm7ShowWarDialog(warMsg4RtTbl, 1, 2, true);
				return;
			}
			if (rtEdit)
			{
				AddDelCellValueChgdHdlr(false);
			}
			// The flag flips before frm7ChgOdrOfDgvRt rebuilds the grid, which reads it through
			// the form's callbacks.
			SortByRtNo = !SortByRtNo;
			bool flag = Acfrm17.frm7ChgOdrOfDgvRt();
			// A rebuild result that differs from the new flag shows warning 122, and in that case
			// the handler is not reattached.
			if (flag != SortByRtNo)
			{
				string chTmpStr2 = null;
				Acfrm17.frm7ShowWarDialog(Acfrm17.frm7GetWarMsg(122, ref chTmpStr2, false), 1, 4, false);
			}
			else if (rtEdit)
			{
				AddDelCellValueChgdHdlr(true);
			}
		}

		/// <summary>
		/// Yes copies names with needRRGpUpdate false, No with true, and any other answer does
		/// nothing.
		/// </summary>
		private void btnRtCn2Nrn_Click(object sender, EventArgs e)
		{
			string chTmpStr = null;
			DialogResult dialogResult = Acfrm17.frm7ShowWarDialog(Acfrm17.frm7GetWarMsg(18, ref chTmpStr, false), 4, 1, true);
			bool needRRGpUpdate;
			if (dialogResult == DialogResult.Yes)
			{
				needRRGpUpdate = false;
			}
			else
			{
				if (dialogResult != DialogResult.No)
				{
					return;
				}
				needRRGpUpdate = true;
			}
			Acfrm17.frm7CopyChName2NRN(needRRGpUpdate);
		}

		private void btnRtOrder_Click(object sender, EventArgs e)
		{
			BtnRtOderClick();
		}

		private void splFrm7_SplitterMoved(object sender, SplitterEventArgs e)
		{
			ResizeChLstAndDgv();
		}

		private void btnFrm7Cc_Click(object sender, EventArgs e)
		{
			if (!Acfrm17.frm7ChkBusy2(true))
			{
				RoutingWindowClose(false);
			}
		}

		/// <summary>
		/// Home moves focus to Apply; KeyPreview lets the form see the key first.
		/// </summary>
		private void Form7_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Home)
			{
				btnRtApply.Select();
			}
		}

		/// <summary>
		/// Control characters from the keyboard: 19 is Ctrl+S and 5 is Ctrl+E, matching the
		/// shortcuts shown on the buttons.
		/// </summary>
		private void Form7_KeyPress(object sender, KeyPressEventArgs e)
		{
			char keyChar = e.KeyChar;
			if (19 == keyChar)
			{
				BtnRtOderClick();
			}
			else if (5 == keyChar)
			{
				BtnRtMode_Clicked();
			}
		}

		/// <summary>
		/// A click on empty space in a pane clears both the grid and all slot panel selections.
		/// </summary>
		private void splFrm7_Panel2_Click(object sender, EventArgs e)
		{
			dgvRtLst.ClearSelection();
			ClearAllSelected(300);
		}

		private void splFrm7_Panel1_Click(object sender, EventArgs e)
		{
			dgvRtLst.ClearSelection();
			ClearAllSelected(300);
		}

		/// <summary>
		/// Sets page size, rows per page and the first page for printing. A3 prints portrait and A4
		/// landscape; any other paper shows message 2 and returns false. Sizes convert from
		/// hundredths of an inch to millimetres by × 256 / 1000.
		/// </summary>
		private bool SetPrintPageParams()
		{
			string chTmpStr = null;
			PaperSize paperSize = pageSetupDialog1.PageSettings.PaperSize;
			if (paperSize.Kind == PaperKind.A3)
			{
				pageSetupDialog1.Document.DefaultPageSettings.Landscape = false;
				// Example: A4 is 827 × 1169 hundredths of an inch, so landscape gives pageH 211
				// and pageW 299.
				pageH = paperSize.Height * 256 / 1000;
				pageW = paperSize.Width * 256 / 1000;
			}
			else if (paperSize.Kind == PaperKind.A4)
			{
				pageSetupDialog1.Document.DefaultPageSettings.Landscape = true;
				pageH = paperSize.Width * 256 / 1000;
				pageW = paperSize.Height * 256 / 1000;
			}
			else
			{
				MessageBox.Show(Acfrm17.frm7GetWarMsg(2, ref chTmpStr, true), chTmpStr, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
				return false;
			}
			Margins margins = pageSetupDialog1.PageSettings.Margins;
			// 22 mm go to the title and header rows. Example: 211 − 22 − 15 − 10 = 164, giving 32
			// rows of 5 mm.
			int num = -22 - margins.Top - margins.Bottom;
			pageRowCnt = (pageH + num) / 5;
			// FromPage is 1-based, while page counts from 0.
			int fromPage = pageSetupDialog1.PrinterSettings.FromPage;
			if (fromPage != 0)
			{
				page = fromPage - 1;
			}
			else
			{
				page = 0;
			}
			return true;
		}

		/// <summary>
		/// Runs the chosen print action and puts the combo back to its idle entry, which re-fires
		/// this handler with no action.
		/// </summary>
		private void cbxFrm7_SelectedIndexChanged(object sender, EventArgs e)
		{
			int selectedIndex = cbxFrm7.SelectedIndex;
			switch (selectedIndex)
			{
			case 1:
				pageSetupDialog1.ShowDialog();
				break;
			case 2:
				if (SetPrintPageParams())
				{
					Size size = new Size(700, 500);
					printPreviewDialog1.ClientSize = size;
					printPreviewDialog1.ShowDialog();
				}
				break;
			case 3:
				if (printDialog1.ShowDialog() == DialogResult.OK && SetPrintPageParams())
				{
					printDocument1.Print();
				}
				break;
			}
			cbxFrm7.SelectedIndex = 0;
		}

		/// <summary>
		/// Draws one page. It places a title with the current file name, the time and a header row,
		/// then up to pageRowCnt rows 5 mm apart, a frame, row and column lines, and "page n /
		/// total". page moves forward until the rows or the requested ToPage run out.
		/// </summary>
		private void printDocument1_PrintPage(object sender, PrintPageEventArgs e)
		{
			bool flagOldVerRdCh = false;
			Graphics graphics = e.Graphics;
			// All coordinates below are millimetres, with margin numbers used directly as offsets.
			graphics.PageUnit = GraphicsUnit.Millimeter;
			Margins margins = pageSetupDialog1.PageSettings.Margins;
			int toPage = pageSetupDialog1.PrinterSettings.ToPage;
			Font font = new Font("MS UI Gothic", 10f);
			Font font2 = new Font("MS UI Gothic", 10f, FontStyle.Bold);
			Brush black = Brushes.Black;
			Pen pen = new Pen(Color.Black, 0.3f);
			Pen pen2 = new Pen(Color.Black, 0.2f);
			pen2.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
			string[] items = new string[12]
			{
				RtSts.HeaderText,
				"Routing" + "\r\n" + "No.",
				"Unit" + "\r\n" + "ID",
				"Slot / Box",
				" Ch",
				SrcNm.HeaderText,
				"Grp" + "\r\n" + "No.",
				"Unit" + "\r\n" + "ID",
				"Slot / Box",
				"Ch",
				DsnNm.HeaderText,
				"Sub" + "\r\n" + "Ch"
			};
			// Column widths in millimetres; their sum is 268 mm.
			int[] array = new int[12]
			{
				10,
				16,
				11,
				27,
				12,
				64,
				10,
				11,
				27,
				8,
				64,
				8
			};
			int num = 0;
			for (int k = 0; k < array.Length; k++)
			{
				num = array[k] + num;
			}
			// flagOldVerRdCh adds a suffix from control string 2 to the title.
			string text = Acfrm17.frm7CurrFilename(ref flagOldVerRdCh);
			string text2 = "LWB System Routing List";
			if (text != "")
			{
				string str;
				if (flagOldVerRdCh)
				{
					str = " (" + Acfrm17.frm7Str4Control(2) + ")";
				}
				else
				{
					str = "";
				}
				text2 = text2 + ": " + text + str;
			}
			graphics.DrawString(text2, font2, black, margins.Left, margins.Top);
			text2 = DateTime.Now.ToString();
			// The timestamp ends 35 mm before the right edge of the table.
			graphics.DrawString(text2, font, black, num + margins.Left - 35, margins.Top);
			int num3 = 0;
			for (int num4 = 0; num4 < items.Length; num4++)
			{
				int num7;
				// Two-line headers start 2 mm higher than single-line ones.
				switch (num4)
				{
				case 1:
				case 2:
				case 6:
				case 7:
				case 11:
					num7 = margins.Top + 7;
					break;
				default:
					num7 = margins.Top + 9;
					break;
				}
				graphics.DrawString(items[num4], font, black, num3 + margins.Left + 1, num7);
				num3 = array[num4] + num3;
			}
			// Assumes more pages until the rows run out.
			e.HasMorePages = true;
			int num8;
			for (num8 = 0; num8 < pageRowCnt; num8++)
			{
				// Index of the row in the whole grid; reaching RowCount ends the job.
				if (page * pageRowCnt + num8 == dgvRtLst.RowCount)
				{
					e.HasMorePages = false;
					break;
				}
				num3 = 0;
				for (int i = 0; i < dgvRtLst.ColumnCount; i++)
				{
					if (i == 0)
					{
						// The status cell holds the Image that SetColorForStatus stored.
						graphics.DrawImage((Image)dgvRtLst.Rows[page * pageRowCnt + num8].Cells[0].Value, num3 + margins.Left + 3, num8 * 5 + margins.Top + 16);
					}
					else if (i == 1)
					{
						// RtNo holds an int for head rows and a string ("" or "--") otherwise, so
						// a failed cast falls back to the string.
						try
						{
							int num6 = (int)dgvRtLst.Rows[page * pageRowCnt + num8].Cells[1].Value;
							text2 = num6.ToString();
						}
						catch (InvalidCastException ex)
						{
							catchedErrStr = ex.Message;
							text2 = (string)dgvRtLst.Rows[page * pageRowCnt + num8].Cells[1].Value;
						}
						graphics.DrawString(text2, font2, black, num3 + margins.Left + 2, num8 * 5 + margins.Top + 17);
					}
					else
					{
						text2 = (string)dgvRtLst.Rows[page * pageRowCnt + num8].Cells[i].Value;
						graphics.DrawString(text2, font, black, num3 + margins.Left + 2, num8 * 5 + margins.Top + 17);
					}
					num3 = array[i] + num3;
				}
			}
			// A row count that is an exact multiple of pageRowCnt ends on this page.
			if (num8 == pageRowCnt && (page + 1) * pageRowCnt == dgvRtLst.RowCount)
			{
				e.HasMorePages = false;
			}
			// Frame height covers the drawn rows plus 10 mm of header.
			int num9 = (num8 + 2) * 5;
			graphics.DrawRectangle(pen, margins.Left, margins.Top + 6, num, num9);
			int y = margins.Top + 16;
			graphics.DrawLine(pen, margins.Left, y - 1, margins.Left + num, y - 1);
			graphics.DrawLine(pen, margins.Left, y, margins.Left + num, y);
			// The line under a row is dotted when the next row's RtNo is not an int, meaning a
			// continuation or "--" row, and solid before a new routing.
			for (int i = 0; i < num8 - 1; i++)
			{
				y = i * 5 + margins.Top + 21;
				try
				{
					int rtNoNext = (int)dgvRtLst.Rows[i + page * pageRowCnt + 1].Cells[1].Value;
				}
				catch (InvalidCastException ex2)
				{
					catchedErrStr = ex2.Message;
					graphics.DrawLine(pen2, margins.Left, y, margins.Left + num, y);
					continue;
				}
				graphics.DrawLine(pen, margins.Left, y, margins.Left + num, y);
			}
			int num10 = margins.Top + 6;
			num3 = 0;
			// Vertical lines follow the cumulative widths, with the left margin added once at the
			// first one. Doubled lines follow the RtNo and Grp columns.
			for (int num2 = 0; num2 < array.Length - 1; num2++)
			{
				num3 = array[num2] + num3;
				if (num2 == 0)
				{
					num3 = margins.Left + num3;
				}
				graphics.DrawLine(pen, num3, num10, num3, num10 + num9);
				if (num2 == 1 || num2 == 6)
				{
					graphics.DrawLine(pen, num3 - 1, num10, num3 - 1, num10 + num9);
				}
			}
			// Total pages round up. Example: 70 rows at 32 per page give 3.
			if (dgvRtLst.RowCount % pageRowCnt != 0)
			{
				int num11 = dgvRtLst.RowCount / pageRowCnt + 1;
				text2 = num11.ToString();
			}
			else
			{
				int num11 = dgvRtLst.RowCount / pageRowCnt;
				text2 = num11.ToString();
			}
			int pageNo = page + 1;
			text2 = "page " + pageNo + " / " + text2;
			int y2 = pageRowCnt * 5 + margins.Top + 19;
			graphics.DrawString(text2, font, black, num / 2 + margins.Left - 12, y2);
			// A page equal to ToPage stops the job early.
			if (e.HasMorePages)
			{
				int num12 = ++page;
				if (toPage == num12)
				{
					e.HasMorePages = false;
				}
			}
			else
			{
				// page goes back to 0 when the rows ran out, so the next job starts at the front.
				page = 0;
			}
			font.Dispose(); font2.Dispose(); pen.Dispose(); pen2.Dispose();
		}

		/// <summary>
		/// Toggles the unit jump combo; it opens only while the panel list has a vertical
		/// scrollbar.
		/// </summary>
		private void lblChLstUid_Click(object sender, EventArgs e)
		{
			if (cbxChLstUid.Visible)
			{
				cbxChLstUid.Visible = false;
			}
			else if (pnlChLst.VerticalScroll.Visible)
			{
				cbxChLstUid.Visible = true;
				cbxChLstUid.Focus();
				cbxChLstUid.DroppedDown = true;
			}
		}

		/// <summary>
		/// Jumps to the chosen unit's label. Scrolling to the last label first places the view
		/// below the target, so the second call scrolls up to it.
		/// </summary>
		private void cbxChLstUid_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (pnlChLst.VerticalScroll.Visible)
			{
				// Combo items were added in label order by SetUnitLbl, so the item index selects
				// the label.
				int num = cbxChLstUid.Items.Count - 1;
				pnlChLst.ScrollControlIntoView(lblRtUid[num]);
				pnlChLst.ScrollControlIntoView(lblRtUid[cbxChLstUid.SelectedIndex]);
			}
			cbxChLstUid.Visible = false;
		}

		/// <summary>
		/// The header image switches to its hover state while the pointer is over it.
		/// </summary>
		private void lblChLstUid_MouseEnter(object sender, EventArgs e)
		{
			lblChLstUid.BackgroundImage = Acfrm17.frm7GetChLstUidImg(true);
		}

		private void lblChLstUid_MouseLeave(object sender, EventArgs e)
		{
			lblChLstUid.BackgroundImage = Acfrm17.frm7GetChLstUidImg(false);
		}

		/// <summary>
		/// Runs only when there are panels and none of their lists has a selection. It then focuses
		/// the list of the first panel lying below the top edge, selects its first entry, and
		/// clears that selection again.
		/// </summary>
		private void Form7_Deactivate(object sender, EventArgs e)
		{
			int seldIdx = 0;
			if (0 < splist.Sltpnls.Count)
			{
				while (splist.Sltpnls[seldIdx].LbxChInfo.SelectedIndex == -1)
				{
					seldIdx++;
					if (seldIdx >= splist.Sltpnls.Count)
					{
						break;
					}
				}
			}
			// seldIdx short of the count means some list still has a selection.
			if (seldIdx != splist.Sltpnls.Count || seldIdx == 0)
			{
				return;
			}
			int shownIdx = 0;
			if (0 < splist.Sltpnls.Count)
			{
				// Panels with Y 0 or less are scrolled to or above the top and are passed over.
				do
				{
					Rectangle bounds = splist.Sltpnls[shownIdx].PnlSltBase.Bounds;
					if (0 < bounds.Y)
					{
						splist.Sltpnls[shownIdx].LbxChInfo.Focus();
						splist.Sltpnls[shownIdx].LbxChInfo.SelectedIndex = 0;
						break;
					}
					shownIdx++;
				}
				while (shownIdx < splist.Sltpnls.Count);
			}
			// Reaching the count means no panel lay below the top.
			if (shownIdx != splist.Sltpnls.Count)
			{
				splist.Sltpnls[shownIdx].LbxChInfo.ClearSelected();
			}
		}

		/// <summary>
		/// On explicit disposal, the component container is released first and the base form is
		/// disposed even if that throws; the finalizer path only disposes the base.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					DisposeComponents();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
