/*
 * Builds one row of a channel list inside a parent panel, and SPLst keeps the rows in order. Each
 * row is a coloured base panel holding a slot label, a type label, an expand button and an
 * owner-drawn multi-select list box of channel names. The list box Tag carries an encoded code.
 * GetRoutedChBitMap decodes it into a unit id and a module or box number, reads route numbers from
 * Form1's data, and fills two bit maps that DrawItem uses to colour each channel. MouseDown always
 * passes the code to Acfrm17, and while Form7's edit status is on it also records where a drag may
 * start, so that MouseMove can drag the item out. Form1 and Form7 are found by name in
 * Application.OpenForms, so both must be open while rows react to input or repaint.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;

namespace LwcV2
{
	public partial class SlotPanel
	{

		#region ローカル変数
		private Panel pnlSltBase;
		private Label lblSltBoxID;
		private Label lblMdBxType;
		private Button btnChOpen;
		private ListBox lbxChInfo;
		byte idx;							//親panelのidx
		#endregion

		/// <summary>
		/// Static, so every row shares it. Each edit-mode mouse down sets it to Tag * 200 plus the
		/// item index under the mouse, e.g. Tag 305002 and item 4 give 61000404.
		/// </summary>
		public static int DroppedCode = 0;
		private int[] SeldChIdx;

		// ドラッグ・アンド・ドロップ関係
		public int indexOfItemUnderMouseToDrag;
		/// <summary>
		/// Square of SystemInformation.DragSize centred on the mouse-down point; Rectangle.Empty
		/// means the press missed every item and MouseMove starts no drag.
		/// </summary>
		public Rectangle dragBoxFromMouseDown;
		/// <summary>
		/// Top-left of the screen working area, subtracted from the mouse position when
		/// QueryContinueDrag tests whether the pointer has left the form.
		/// </summary>
		public Point screenOffset;
		public Cursor MyNoDropCursor;
		public Cursor MyNormalCursor;

		#region ローカルメソッド
		/// <summary>
		/// Needs the five controls already created by the constructor. It places them left to right
		/// at x 0, 30, 70 and 85 in a 52-pixel row at y = pnls_cnt * 52, e.g. row 3 at y 156, so
		/// collapsed rows stack edge to edge.
		/// </summary>
		private void SlotPanelCommon(ref Panel pnl, int pnls_cnt, int code, string[] ch_names, byte type)
		{
			Color pnlColor;
			int buf;

			buf = pnls_cnt * (40+12);
			// type only chooses the background colour; 6 and 12 share orange, and any value not
			// listed gets LightSlateGray.
			switch(type)
			{
				case 1:
					pnlColor = Color.LightBlue;
					break;

				case 2:
					pnlColor = Color.Plum;
					break;

				case 3:
					pnlColor = Color.LightCoral;
					break;

				case 4:
					pnlColor = Color.LightGreen;
					break;

				case 5:
					pnlColor = Color.DarkSeaGreen;
					break;

				case 6:
				case 12:
					pnlColor = Color.Orange;
					break;

				case 7:
					pnlColor = Color.Aquamarine;
					break;

				case 13:
					pnlColor = Color.Khaki;
					break;

				case 23:
					pnlColor = Color.YellowGreen;
					break;

				case 51:
					pnlColor = Color.Azure;
					break;

				case 52:
					pnlColor = Color.LemonChiffon;
					break;

				case 54:
					pnlColor = Color.MistyRose;
					break;

				default:
					pnlColor = Color.LightSlateGray;
					break;
			}

			//　パネルの追加
			pnl.Controls.Add(pnlSltBase);
			// pnlSltBase
			pnlSltBase.BackColor = pnlColor;
			pnlSltBase.BorderStyle = BorderStyle.FixedSingle;
			pnlSltBase.Controls.Add(lblSltBoxID);
			pnlSltBase.Controls.Add(lblMdBxType);
			pnlSltBase.Controls.Add(btnChOpen);
			pnlSltBase.Controls.Add(lbxChInfo);
			pnlSltBase.Location = new Point(30, buf);
			pnlSltBase.Name = "pnlSltBase";
			// Row fills the parent's client width minus the 30-pixel left margin it is placed at.
			pnlSltBase.Size = new Size(pnl.ClientSize.Width - 30, 52);
			pnlSltBase.TabIndex = 0;
			pnlSltBase.Click += new EventHandler(this.pnlSltBase_Click);
			// lblSltBoxID
			lblSltBoxID.BackColor = Color.Transparent;
			lblSltBoxID.Location = new Point(0, 0);
			lblSltBoxID.Name = "lblSltBoxID";
			lblSltBoxID.Size = new Size(30, 52);
			lblSltBoxID.TabIndex = 1;
			lblSltBoxID.TextAlign = ContentAlignment.MiddleCenter;
			lblSltBoxID.Click += new EventHandler(this.lblSltBoxID_Click);
			// lblMdBxType
			lblMdBxType.BackColor = Color.Transparent;
			lblMdBxType.Location = new Point(30, 0);
			lblMdBxType.Name = "lblMdBxType";
			lblMdBxType.Size = new Size(40, 52);
			lblMdBxType.TabIndex = 2;
			lblMdBxType.TextAlign = ContentAlignment.MiddleCenter;
			lblMdBxType.Text = "lblMdBxType";
			lblMdBxType.Click += new EventHandler(this.lblMdBxType_Click);
			// btnChOpen
			btnChOpen.BackColor = Color.Transparent;
			btnChOpen.FlatStyle = FlatStyle.Standard;
			btnChOpen.Location = new Point(70, 0);
			btnChOpen.Name = "btnChOpen";
			btnChOpen.Size = new Size(15, 52);
			btnChOpen.TabIndex = 3;
			btnChOpen.Text = "+";
			btnChOpen.UseVisualStyleBackColor = false;
			// Keeps the row index, as a byte, on the button.
			btnChOpen.Tag = (byte)pnls_cnt;
			btnChOpen.Click += new EventHandler(this.btnChOpen_Click);
			// Four 12-pixel items fit in the 52-pixel collapsed row, so the expand button is only
			// shown when there are more names.
			if( ch_names.Length <= 4 ) btnChOpen.Visible = false;
			// lbxChInfo
			lbxChInfo.BackColor = System.Drawing.Color.WhiteSmoke;
			lbxChInfo.FormattingEnabled = true;
			lbxChInfo.ItemHeight = 12;
			lbxChInfo.Location = new Point(85, 0);
			lbxChInfo.Name = "lbxChInfo";
			// Uses pnlSltBase.Width, which the Size set above has already fixed, so the list box
			// ends flush with the row.
			lbxChInfo.Size = new Size(pnlSltBase.Width-85, 52);
			lbxChInfo.SelectionMode = SelectionMode.MultiExtended;
			lbxChInfo.TabIndex = 4;
			// The encoded code that GetRoutedChBitMap, SltPnlExtendedChg and DroppedCode all read
			// back from this Tag.
			lbxChInfo.Tag = code;
			// Owner drawing hands each item to lbxChInfo_DrawItem, which picks its colour from the
			// route bit maps.
			lbxChInfo.DrawMode = DrawMode.OwnerDrawFixed;

			for (byte i = 0; i < ch_names.Length; i++ )
			{
				lbxChInfo.Items.Add(ch_names[i]);
			}

			lbxChInfo.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.lbxChInfo_QueryContinueDrag);
			lbxChInfo.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lbxChInfo_MouseMove);
			lbxChInfo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lbxChInfo_MouseDown);

			lbxChInfo.DrawItem += new DrawItemEventHandler(this.lbxChInfo_DrawItem);

		}


		private void WrChText(int pnlId, string txt)
		{
			return;
		}

		#endregion

		public SlotPanel()
		{

		}

		/// <summary>
		/// Controls are created first because SlotPanelCommon only configures existing ones; layout
		/// is suspended on both panels during setup and resumed without forcing a layout pass.
		/// </summary>
		public SlotPanel(ref Panel pnl, int pnls_cnt, int code, string sltbxStr, string typeStr, string[] ch_names, byte type)
		{
			pnlSltBase = new System.Windows.Forms.Panel();
			lblSltBoxID = new System.Windows.Forms.Label();
			lblMdBxType = new System.Windows.Forms.Label();
			btnChOpen = new System.Windows.Forms.Button();
			lbxChInfo = new System.Windows.Forms.ListBox();

			pnl.SuspendLayout();
			pnlSltBase.SuspendLayout();

			SlotPanelCommon(ref pnl, pnls_cnt, code, ch_names, type);

			lblSltBoxID.Text = sltbxStr;
			lblMdBxType.Text = typeStr;

			pnlSltBase.ResumeLayout(false);
			pnl.ResumeLayout(false);
		}

		//---------------------------------------------------
		// チャンネルリストボックスマウスダウンの設置 (Form7)
		//---------------------------------------------------
		private void lbxChInfo_MouseDown(object sender, MouseEventArgs e)
		{
			ListBox lbx = (ListBox)sender;

			// With the edit status off, a press is only reported to Acfrm17 and no drag start is
			// recorded.
			if (! CheckRtEditOnSts() )
			{
				Acfrm17.frm7LbxChInfo_MouseDown((int)lbx.Tag);
			}
			else
			{
				// Returns -1 when the point is below the last item.
				indexOfItemUnderMouseToDrag = lbxChInfo.IndexFromPoint(e.X, e.Y);
				DroppedCode = ((int)lbx.Tag * 200) + indexOfItemUnderMouseToDrag;

				if (indexOfItemUnderMouseToDrag != -1)
				{
					// Remember the point where the mouse down occurred. 
					// The DragSize indicates the size that the mouse can move 
					// before a drag event should be started.                
					Size dragSize = SystemInformation.DragSize;

					// Create a rectangle using the DragSize, with the mouse position being
					// at the center of the rectangle.
					dragBoxFromMouseDown = new Rectangle(
						new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)),
						dragSize);
				}
				else
					// Reset the rectangle if the mouse is not over an item in the ListBox.
					dragBoxFromMouseDown = Rectangle.Empty;

				Acfrm17.frm7LbxChInfo_MouseDown((int)lbx.Tag);
			}
		}



		//-------------------------------------
		// チャンネルリストボックスドラッグ中
		//-------------------------------------
		private void lbxChInfo_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
		{

			ListBox lb = sender as ListBox;
			if (lb != null)
			{
				Form form = lb.FindForm();

				// Cancel the drag if the mouse moves off the form.
				if (((Control.MousePosition.X - this.screenOffset.X) < form.DesktopBounds.Left) ||
					((Control.MousePosition.X - this.screenOffset.X) > form.DesktopBounds.Right) ||
					((Control.MousePosition.Y - this.screenOffset.Y) < form.DesktopBounds.Top) ||
					((Control.MousePosition.Y - this.screenOffset.Y) > form.DesktopBounds.Bottom))
				{
					e.Action = DragAction.Cancel;
					lbxChInfo.ClearSelected();
				}
			}

		}
		//------------------------------------
		// チャンネルリストボックスマウス移動
		//------------------------------------
		private void lbxChInfo_MouseMove(object sender, MouseEventArgs e)
		{
			int tmp;
			ListBox lbx = (ListBox)sender;
			
			// Only a held left button can start a drag.
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{                
				// Outside edit status a drag attempt shows warning 12 and drops the selection
				// instead.
				if ( !CheckRtEditOnSts() )
				{
					string msg = null;

					Acfrm17.frm7ShowWarDialog(Acfrm17.frm7GetWarMsg((byte)12, ref msg, false),
											  1,
											  2,
											  true);
					lbxChInfo.ClearSelected();
					return;
				}

				int getCnt = lbx.SelectedItems.Count;
				this.SeldChIdx = new int[getCnt];

				// If the mouse moves outside the rectangle, start the drag.
				if (dragBoxFromMouseDown != Rectangle.Empty && !dragBoxFromMouseDown.Contains(e.X, e.Y))
				{
					// A missing or unreadable cursor file is ignored and the drag still starts.
					try
					{
						MyNormalCursor = new Cursor(@"3dwarro.cur");
						MyNoDropCursor = new Cursor(@"3dwno.cur");
					}

					catch ( Exception )
					{
					}

					Rectangle screen = SystemInformation.WorkingArea;

					//screenOffsetにスクリーンの左上の座標を保存
					screenOffset = screen.Location;

					// Only a drop that reports Move takes the item out of this list; Copy, Link or
					// a cancelled drag leave it in place.
					if (lbxChInfo.DoDragDrop(lbxChInfo.Items[indexOfItemUnderMouseToDrag], DragDropEffects.Copy |
						DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Scroll) == DragDropEffects.Move)
					{

						//元のところから削除
						lbxChInfo.Items.RemoveAt(indexOfItemUnderMouseToDrag);
						tmp = indexOfItemUnderMouseToDrag;

						// Selection moves to the item before the removed one, e.g. removing index
						// 3 selects 2; removing index 0 selects the new first item if any remain.
						if (tmp > 0)
						{
							lbxChInfo.SelectedIndex = tmp - 1;
						}
						else if (lbxChInfo.Items.Count > 0)
						{
							lbxChInfo.SelectedIndex = 0;
						}
					}

					if ( this.MyNormalCursor != null)
					{
						Cursor dCursor = MyNormalCursor;
						if (dCursor != null)
							dCursor.Dispose();
					}

					if( this.MyNoDropCursor != null)
					{
						Cursor dCursor = MyNoDropCursor;
						if (dCursor != null)
							dCursor.Dispose();
					}
				}
			}

		}
		//--------------------------------------
		// チャンネルリストボックスの描画
		//--------------------------------------
		private void lbxChInfo_DrawItem(object sender, DrawItemEventArgs e)
		{
			ListBox lb = (ListBox)sender;
			int[] rtd_ch_bm = new int[4];
			int[] tmp_ch_bm = new int[4];

			// True means the route data could not be read; the method returns before
			// DrawBackground, so the item is not painted at all.
			if (GetRoutedChBitMap((int)lb.Tag, ref rtd_ch_bm, ref tmp_ch_bm))
			{
				return;
			}

			e.DrawBackground();

			// Index is -1 when the list has no items; only the background is drawn.
			if (e.Index < 0)
			{
				return;
			}

			int tmpIdx = e.Index;
			
			// Each item owns one bit of a four-int map, e.g. index 37 reads word 1, bit 1 << 5.
			int idx = tmpIdx / 32;							// 32で除算
			int bit = 1 << (tmpIdx % 32);

			Brush text_color;
			Font info_font;

			// A pending change (red italic) takes precedence over an existing route (blue); items
			// with neither are black.
			if ( (tmp_ch_bm[idx] & bit) != 0 )
			{
				text_color = Brushes.Red;
				info_font = new Font(lb.Font.Name, lb.Font.Size, FontStyle.Italic, lb.Font.Unit);
			}
			else
			{
				if ((rtd_ch_bm[idx] & bit) != 0)
				{
					text_color = Brushes.Blue;
				}
				else
				{
					text_color = Brushes.Black;
				}

				info_font = new Font(lb.Font.Name, lb.Font.Size, FontStyle.Regular, lb.Font.Unit);
			}

			RectangleF info_rect = e.Bounds;

			//実例を描く
			e.Graphics.DrawString(lbxChInfo.Items[e.Index].ToString(), info_font, text_color, info_rect, StringFormat.GenericDefault);
			// A new font is made for every item drawn, so it is disposed here.
			info_font.Dispose();
			e.DrawFocusRectangle();

		}

		#region イベントハンドラ
		private void btnChOpen_Click(object sender, EventArgs e)
		{
			// The button caption doubles as the state: "+" means collapsed.
			bool open = btnChOpen.Text == "+";
			// Expanding fits every item, e.g. 10 items of 12 pixels give 124, a change of +72 from
			// the collapsed 52; collapsing always returns to 52.
			int h = open ? lbxChInfo.ItemHeight * lbxChInfo.Items.Count + 4 : 52;
			int diff = h - pnlSltBase.Height;
			btnChOpen.Text = open ? "-" : "+";
			pnlSltBase.Height = h; lblSltBoxID.Height = h; lblMdBxType.Height = h; btnChOpen.Height = h; lbxChInfo.Height = h;
			// Passes the height change with the row's code so Form7 can adjust the rows after it.
			SltPnlExtendedChg((int)lbxChInfo.Tag, diff);
		}
		private void pnlSltBase_Click(object sender, EventArgs e)
		{
			FocusPnlChLst();
		}
		private void lblSltBoxID_Click(object sender, EventArgs e)
		{
			FocusPnlChLst();
		}
		private void lblMdBxType_Click(object sender, EventArgs e)
		{
			FocusPnlChLst();
		}
		#endregion

		//------------------
		// static 関数群
		//------------------
		public static Boolean CheckRtEditOnSts()
		{
			// Cast fails if Form7 is not among the open forms under that name.
			Form7 frm7 = (Form7)Application.OpenForms["Form7"];
			return frm7.GetRtEditOnSts();
		}

		/// <summary>
		/// Returns true when the route data cannot be read (unit or box index out of range, a null,
		/// or an array index out of range) and false after filling both maps. A set bit in
		/// tmp_ch_bm means the T-suffixed route number differs from the other; a set bit in
		/// rtd_ch_bm means they agree and are non-zero. Both arrays need at least four elements.
		/// </summary>
		public static Boolean GetRoutedChBitMap(int code, ref int[] rtd_ch_bm, ref int[] tmp_ch_bm)
		{

			Form1 form1 = (Form1)Application.OpenForms["Form1"];
			LwbUnit lwbu;
			CcsBox ccsbox;

			byte cd_uid, cd_mdl, cd_type, type, chnum;
			byte i;

			// Cleared first so no bit from a previous call survives.
			for (i = 0; i < 4; i++)
			{
				rtd_ch_bm[i] = 0;
				tmp_ch_bm[i] = 0;
			}

			// Undoes the code built by SPLst.Add, e.g. 305002 gives uid 3 and mdl 5; the last
			// three digits, the row index, are dropped.
			cd_uid = (byte)(code / 100000);
			cd_mdl = (byte)((code - cd_uid * 100000) / 1000);

			//uid, mdl指定で数値テーブルへのポインタを取得
			try
			{
				lwbu = form1.LWBs.Units[form1.IdxOfUid[cd_uid]];
			}
			catch (ArgumentOutOfRangeException)
			{
				return true;
			}

			try
			{
				// Values below 20 name a module in lwbu.LwbMod; 20 and above name a box of type
				// mdl - 20.
				if (cd_mdl < 20)
				{
					//lwbu.LwbMod[mdl]が参照できればtype, chnum, rewも参照できるはず
					chnum = lwbu.LwbMod[cd_mdl].chnum;
					type = lwbu.LwbMod[cd_mdl].type;

					// Nine route entries per channel, packed at i * 9 + j, e.g. channel 2 entry 3
					// sets bit 21.
					if( ConstData.IOTYPE_TBL[type] == 4 )
					{
						for( i = 0; i < chnum; i++ )
						{
							for( byte j = 0; j < 9; j++ )
							{
								byte ij = (byte)(i * 9 + j);
								if (lwbu.LwbMod[cd_mdl].intcmRtnoT[ij] != lwbu.LwbMod[cd_mdl].intcmRtno[ij])
								{
									tmp_ch_bm[ij >> 5] |= 1 << (ij % 32);
								}
								else if( lwbu.LwbMod[cd_mdl].intcmRtno[ij] != 0 )
								{
									rtd_ch_bm[ij >> 5] |= 1 << (ij % 32);
								}
							}
						}
					}
					else if (ConstData.IOTYPE_TBL[type] != 0)
					{
						for (i = 0; i < chnum; i++)
						{
							// For type 23 with sysParams.Fs non-zero the channels split into four
							// equal quarters and only quarters 0 and 2 are mapped.
							if (lwbu.LwbMod[cd_mdl].type == 23 && form1.sysParams.Fs != 0)
							{
								// E.g. chnum 16 gives ainc 4: channels 0-3 set bits 0-3 and
								// channels 8-11 set bits 4-7, while channels 4-7 and 12-15 set
								// nothing.
								int ainc = (int)(chnum >> 2);
								int dev = i / ainc;
								switch (dev)
								{
									case 0 :
										if (lwbu.LwbMod[cd_mdl].rtnoT[i] != lwbu.LwbMod[cd_mdl].rtno[i])
										{
											tmp_ch_bm[i >> 5] |= 1 << (i % 32);
										}
										else if (lwbu.LwbMod[cd_mdl].rtno[i] != 0)
										{
											rtd_ch_bm[i >> 5] |= 1 << (i % 32);
										}
										break;

									case 2:
										if (lwbu.LwbMod[cd_mdl].rtnoT[i] != lwbu.LwbMod[cd_mdl].rtno[i])
										{
											// Shifting by ainc packs the third quarter directly
											// after the first.
											int ibit = i - ainc;
											int ibyte = ibit / 32;
											tmp_ch_bm[ibyte] |= 1 << (ibit % 32);
										}
										else if (lwbu.LwbMod[cd_mdl].rtno[i] != 0)
										{
											int ibit = i - ainc;
											int ibyte = ibit / 32;
											rtd_ch_bm[ibyte] |= 1 << (ibit % 32);
										}
										break;
								}
							}
							else
							{
								if (lwbu.LwbMod[cd_mdl].rtnoT[i] != lwbu.LwbMod[cd_mdl].rtno[i])
								{
									tmp_ch_bm[i >> 5] |= 1 << (i % 32);
								}
								else if (lwbu.LwbMod[cd_mdl].rtno[i] != 0)
								{
									rtd_ch_bm[i >> 5] |= 1 << (i % 32);
								}
							}
						}
					}
				}
				else
				{
					cd_type = (byte)(cd_mdl - 20);


					try
					{
						// IdxOfBox finds this unit's box with the decoded type; an out-of-range
						// result means no such box.
						ccsbox = lwbu.Boxes[form1.IdxOfBox(lwbu, (byte)cd_type)];

					}
					catch (ArgumentOutOfRangeException)
					{
						return true;
					}

					// Types 4 and 8 both map eight channels one to one from RtNo.
					if (ccsbox.Type == 4)
					{
						for (i = 0; i < 8; i++)
						{
							if (ccsbox.RtNoT[i] != ccsbox.RtNo[i])
							{
								tmp_ch_bm[i >> 5] |= 1 << (i % 32);
							}
							else if (ccsbox.RtNo[i] != 0)
							{
								rtd_ch_bm[i >> 5] |= 1 << (i % 32);
							}
						}
					}
					else if (ccsbox.Type == 8)
					{
						for (i = 0; i < 8; i++)
						{
							if (ccsbox.RtNoT[i] != ccsbox.RtNo[i])
							{
								tmp_ch_bm[i >> 5] |= 1 << (i % 32);
							}
							else if (ccsbox.RtNo[i] != 0)
							{
								rtd_ch_bm[i >> 5] |= 1 << (i % 32);
							}
						}
					}
					else if (ccsbox.Type == 1)
					{
						// ChNum's high nibble counts groups of nine entries, plus two leading
						// entries from RtNo, e.g. ChNum 0x21 gives 2 * 9 + 2 = 20 positions.
						byte max = (byte)(((ccsbox.ChNum >> 4) * 9) + 2);
						i = 0;

						for (byte j = 0; j < max; j++)
						{
							if (j > 1)
							{
								int jy = j - 2;
								// Skips a group's first entry when the group number is not below
								// ChNum's low nibble, e.g. with 0x21 entry 9 is skipped but entry
								// 0 is kept. Because continue also skips i++, the bits stay
								// packed.
								if ((jy % 9 == 0) && ((ccsbox.ChNum & 0x0f) <= (jy / 9))) continue;
								if (ccsbox.IntCmRtNoT[jy] != ccsbox.IntCmRtNo[jy])
								{
									tmp_ch_bm[i>>5] |= 1 << (i%32);
								}
								else if (ccsbox.IntCmRtNo[jy] != 0 )
								{
									rtd_ch_bm[i>>5] |= 1 << (i%32);
								}
							}
							else
							{
								// The second RtNo entry is only mapped when Rev is non-zero; when
								// it is skipped, later bits move down by one.
								if (j != 0 && ccsbox.Rev == 0) continue;
								if (ccsbox.RtNoT[j] != ccsbox.RtNo[j])
								{
									tmp_ch_bm[0] |= 1 << i;
								}
								else if (ccsbox.RtNo[j] != 0 )
								{
									rtd_ch_bm[0] |= 1 << i;
								}
							}
							i++;
						}
					}
					else
					{
						// Remaining box types map a flat run of IntCmRtNo entries: the high nibble
						// times 8 plus the low nibble, e.g. 0x23 gives 16 + 3 = 19.
						int chmax = (ccsbox.ChNum >> 4) * 8;
						byte max = (byte)((ccsbox.ChNum & 0x0f) + chmax);

						for (byte j = 0; j < max; j++)
						{
							if (ccsbox.IntCmRtNoT[j] != ccsbox.IntCmRtNo[j])
							{
								tmp_ch_bm[j >> 5] |= 1 << (j % 32);
							}
							else if (ccsbox.IntCmRtNo[j] != 0)
							{
								rtd_ch_bm[j >> 5] |= 1 << (j % 32);
							}
						}
					}
				}
			}
			catch (System.NullReferenceException) { return true; }
			catch (System.IndexOutOfRangeException) { return true; }

			return false;
		}

			/// <summary>
			/// Hands the height change to Form7's UpdateSltPnlHeight.
			/// </summary>
			public static void SltPnlExtendedChg(int code, int htdiff )
		{
			Form7 frm7 = (Form7)Application.OpenForms["Form7"];
			frm7.UpdateSltPnlHeight(code, htdiff);
		}

		public static void FocusPnlChLst()
		{
			Form7 frm7 = (Form7)Application.OpenForms["Form7"];
			frm7.Form7_pnlChLstFocus();
		}

		/// <summary>
		/// Places the row at y, shifted left by the horizontal scroll value, and returns the y for
		/// the next row, e.g. y 104 and height 52 give 156; calling it row by row restacks expanded
		/// rows.
		/// </summary>
		public int YofNextSltPnl(int y, int hs_value)
		{
			Rectangle rc = pnlSltBase.Bounds;
			int h = rc.Height;
			pnlSltBase.Location = new Point(30-hs_value, y);
			return (h + y);
		}

		public int GetSeldChsCnt()
		{
			int ret_val = this.lbxChInfo.SelectedItems.Count;
			return ret_val;
		}

		/// <summary>
		/// idx must already hold at least GetSeldChsCnt() elements.
		/// </summary>
		public void GetSeldChsIdx(ref int[] idx)
		{
			int i;
			int getCnt = this.lbxChInfo.SelectedItems.Count;

			for( i = 0; i < getCnt; i++)
			{
				idx[i] = this.lbxChInfo.SelectedIndices[i];
			}
			return;
		}

		public Panel PnlSltBase
		{
			get { return pnlSltBase;}
		}
		public Label LblSltBoxID
		{
			get { return lblSltBoxID;}
		}
		public Label LblMdBxType
		{
			get { return lblMdBxType;}
		}
		public Button BtnChOpen
		{
			get { return btnChOpen;}
		}
		public ListBox LbxChInfo
		{
			get { return lbxChInfo;}
		}
	}																						//スロットパネルクラス終了


	//---------------------------
	// 配列として行動する部分
	//---------------------------
	public class SPLst
	{
		private List<SlotPanel> sltpnls;

		public SPLst()
		{
			sltpnls = new List<SlotPanel>();
		}

		/// <summary>
		/// Disposes each row's labels, button and list box, then its base panel, and finally
		/// empties the list.
		/// </summary>
		public void Clear()
		{
			for ( int i = 0; i < (this.sltpnls).Count; i++)
			{
				Label lbl1 = sltpnls[i].LblSltBoxID;
				if (lbl1 != null) lbl1.Dispose();
				Label lbl2 = sltpnls[i].LblMdBxType;
				if (lbl2 != null) lbl2.Dispose();
				Button btn = sltpnls[i].BtnChOpen;
				if (btn != null) btn.Dispose();
				ListBox lb = sltpnls[i].LbxChInfo;
				if (lb != null) lb.Dispose();
				Panel pnl = sltpnls[i].PnlSltBase;
				if (pnl != null) pnl.Dispose();
			}
			this.sltpnls.Clear();
		}

		public void Add(SlotPanel sltpnl)
		{
			this.sltpnls.Add(sltpnl);
		}

		/// <summary>
		/// Returns the new row count, so the first row added returns 1.
		/// </summary>
		public int Add(ref Panel parent_pnl, int code, string sltbxStr, string typeStr, string[] ch_names, byte type)
		{
			SlotPanel sltp;
			// Appends the row index to the caller's code, e.g. code 305 as the third row gives
			// 305002, which GetRoutedChBitMap later splits back apart.
			int code_ed = (this.sltpnls.Count + (code * 1000));
			sltp = new SlotPanel(ref parent_pnl,  this.sltpnls.Count, code_ed, sltbxStr, typeStr, ch_names, type);
			this.sltpnls.Add( sltp );
			int ret_val = this.sltpnls.Count;
			return ret_val;
		}

		/// <summary>
		/// Repaints every list box, so DrawItem reads fresh route maps and recolours the items.
		/// </summary>
		public void Refresh()
		{
			for( int i =0; i < this.pNum; i++ )
			{
				this.sltpnls[i].LbxChInfo.Refresh();
			}
		}

		/* アクセサ */
		public List<SlotPanel> Sltpnls
		{
			get { return this.sltpnls; }
		}

		/// <summary>
		/// Row count as a byte; Refresh uses it as its loop bound.
		/// </summary>
		public byte pNum
		{
			get
			{
				byte ret_val = (byte)this.sltpnls.Count;
				return ret_val;
			}
		}

	}
}
