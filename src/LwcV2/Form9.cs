/*
 * Runs a firmware or FPGA update dialog as a state machine held in fudSts. The machine is advanced
 * by a one-second timer and by text arriving in the hidden txtFirmRcv box. On each tick,
 * timFirm_Tick reads the main status from Acfrm19, sends a debug command or the chosen file in
 * 32-byte chunks, and sets bufStr to the echo it expects back. txtFirmRcv_TextChanged and the
 * state-9 branch of the tick compare received text with bufStr, then move fudSts forward or set
 * errF. Errors are acted on by the next tick, which reports them and closes the form; Form9_Cancel
 * refuses closing mid-update.
 */
#pragma warning disable 1591

namespace LwcV2
{
    /// <summary>
    /// Before the form loads, Tag must hold concatenated two-digit unit IDs; the value "xx" makes
    /// state 12 take the unit count from the device reply. The window title decides FirmFPGA.
    /// </summary>
    public class Form9 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Opened on the chosen update file by OpenSelectFirmwareDialog, read to the end and closed
        /// in state 5, and closed again on Dispose if still set.
        /// </summary>
        private System.IO.StreamReader reader = null;
        private System.Windows.Forms.Label lblFirm;
        /// <summary>
        /// Hidden. Its TextChanged handler checks each received piece against bufStr in states 1,
        /// 3, 6 and 14, and the timer reads its whole Text in states 9 and 12.
        /// </summary>
        public System.Windows.Forms.TextBox txtFirmRcv;
        private System.Windows.Forms.PictureBox picFirm;
        private System.Windows.Forms.Button btnFirmSta;
        private System.Windows.Forms.ProgressBar barFirm;
        private System.Windows.Forms.TextBox txtFirm;
        private System.Windows.Forms.Button btnFirmCc;
        /// <summary>
        /// Ticks once a second (Interval 1000), so the tick counters below measure roughly seconds.
        /// </summary>
        private System.Windows.Forms.Timer timFirm;
        /// <summary>
        /// Messages appended to txtFirm as the update echo passes each milestone; the last index
        /// belongs to the start-of-update line.
        /// </summary>
        private string[] pointShowStr;
        /// <summary>
        /// Lengths of bufStr at which each matching pointShowStr entry becomes due, filled in
        /// ascending order in state 7.
        /// </summary>
        private int[] pointLen;
        /// <summary>
        /// Length of bufStr just after the unit-list header, set only for several units; a stall at
        /// exactly this length does not count toward fudStsStopCnt.
        /// </summary>
        private int pointLenStartPos = 0;
        /// <summary>
        /// State: 255 until a start is allowed; 0 opens the file, 1 checks the rc reply, 2 branches
        /// to 3 (send us/uh) or to 12 (monunits, unit list and file, then 13 to 15, rejoining at
        /// 4); 4 to 10 send the file and run the update; 11 is finished and stops the timer.
        /// </summary>
        private byte fudSts;
        /// <summary>
        /// Number of units to update, one per two characters of uidStr.
        /// </summary>
        private byte uNum;
        /// <summary>
        /// Echo still expected. In states 1, 3, 6 and 14 the received part is cut off, so it
        /// shrinks; in state 9 it holds the whole expected text; in state 12 it holds the previous
        /// snapshot of txtFirmRcv.
        /// </summary>
        private string bufStr;
        /// <summary>
        /// Collects the full rc reply in state 1 so that its two four-character fields can be
        /// compared.
        /// </summary>
        private string bufStr2;
        /// <summary>
        /// Unit IDs as two-digit pairs, e.g. "0312". The first pair is named as this unit's own ID
        /// in the expected echo, and the others are listed as also updated.
        /// </summary>
        private string uidStr;
        /// <summary>
        /// txtFirmRcv length seen on the previous state-9 tick, used to find newly passed
        /// milestones and stalls.
        /// </summary>
        private int last_len = 0;
        /// <summary>
        /// Bit n is set once pointShowStr[n] has been appended, so each message is shown at most
        /// once.
        /// </summary>
        private int shown_bm = 0;
        /// <summary>
        /// Set on any failure. The next tick reports it and closes, and it lifts the close block in
        /// Form9_Cancel.
        /// </summary>
        private bool errF;
        /// <summary>
        /// True when the title ends with "e Update": it selects us/ua and the motorola-s texts.
        /// False selects uh/up, intel-hex and the MOT-to-MCS message rewrite.
        /// </summary>
        private bool FirmFPGA;
        /// <summary>
        /// Counts state-9 ticks with fewer than 5 characters of the echo missing; at 3 the update
        /// is taken as finished.
        /// </summary>
        private int goodErrCnt;
        /// <summary>
        /// Static, so shared by all instances. It is set for the length of a tick, so an
        /// overlapping tick returns at once.
        /// </summary>
        private static bool frm9Busy;
        /// <summary>
        /// Static tick counter for the waiting states 3, 6 and 14. Reaching 15 sets errF, and any
        /// other state resets it to 0.
        /// </summary>
        private static byte timOutCnt = 0;
        private string catchedErrStr = null;
        /// <summary>
        /// Counts state-9 ticks without new text away from a milestone; reaching 10 sets errF.
        /// </summary>
        private byte fudStsStopCnt = 0;

        /// <summary>
        /// Set strings relative to the error causes which was catched.
        /// </summary>
        public string CatchedErrStr
        {
        	// Only stores the text; the file-open handlers below write the same field directly.
        	set
        	{
        		catchedErrStr = value;
        	}
        }

        /// <summary>
        /// This Constructor will execute follow works only.
        /// 
        /// - Call the InitializeComponent method
        /// - Call the InitText4MyControl method
        /// - Add event handle the Form9_Cancel method
        /// </summary>
        public Form9()
        {
            InitializeComponent();
            InitText4MyControl();
            // Closing goes through Form9_Cancel, which can refuse it mid-update; this also applies
            // to Close calls made inside this class.
            this.Closing += new System.ComponentModel.CancelEventHandler(Form9_Cancel);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The update file may still be open if the form closes before state 5 reads it.
            if (disposing && reader != null) reader.Close();
            base.Dispose(disposing);
        }

        /// <summary>
        /// This method will be called host in the Form9's Constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form9));
            this.lblFirm = new System.Windows.Forms.Label();
            this.btnFirmSta = new System.Windows.Forms.Button();
            this.barFirm = new System.Windows.Forms.ProgressBar();
            this.txtFirm = new System.Windows.Forms.TextBox();
            this.btnFirmCc = new System.Windows.Forms.Button();
            this.timFirm = new System.Windows.Forms.Timer(this.components);
            this.txtFirmRcv = new System.Windows.Forms.TextBox();
            this.picFirm = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picFirm)).BeginInit();
            this.SuspendLayout();
            // 
            // btnFirmSta
            // 
            this.btnFirmSta.Enabled = false;
            this.btnFirmSta.Location = new System.Drawing.Point(261, 326);
            this.btnFirmSta.Name = "btnFirmSta";
            this.btnFirmSta.Size = new System.Drawing.Size(75, 23);
            this.btnFirmSta.TabIndex = 0;
            this.btnFirmSta.Text = "Start";
            this.btnFirmSta.UseVisualStyleBackColor = true;
            this.btnFirmSta.Click += new System.EventHandler(this.btnFirmSta_Click);
            // 
            // barFirm
            // 
            this.barFirm.Location = new System.Drawing.Point(156, 302);
            this.barFirm.Name = "barFirm";
            this.barFirm.Size = new System.Drawing.Size(271, 18);
            this.barFirm.Step = 1;
            this.barFirm.TabIndex = 2;
            // 
            // txtFirm
            // 
            this.txtFirm.BackColor = System.Drawing.SystemColors.Info;
            this.txtFirm.Location = new System.Drawing.Point(12, 12);
            this.txtFirm.Multiline = true;
            this.txtFirm.Name = "txtFirm";
            this.txtFirm.ReadOnly = true;
            this.txtFirm.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtFirm.Size = new System.Drawing.Size(415, 283);
            this.txtFirm.TabIndex = 3;
            this.txtFirm.TabStop = false;
            // 
            // btnFirmCc
            // 
            this.btnFirmCc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnFirmCc.Location = new System.Drawing.Point(352, 326);
            this.btnFirmCc.Name = "btnFirmCc";
            this.btnFirmCc.Size = new System.Drawing.Size(75, 23);
            this.btnFirmCc.TabIndex = 1;
            this.btnFirmCc.Text = "Cancel";
            this.btnFirmCc.UseVisualStyleBackColor = true;
            this.btnFirmCc.Click += new System.EventHandler(this.btnFirmCc_Click);
            // 
            // timFirm
            // 
            this.timFirm.Interval = 1000;
            this.timFirm.Tick += new System.EventHandler(this.timFirm_Tick);
            // 
            // txtFirmRcv
            // 
            this.txtFirmRcv.Location = new System.Drawing.Point(39, 330);
            this.txtFirmRcv.Name = "txtFirmRcv";
            this.txtFirmRcv.Size = new System.Drawing.Size(140, 19);
            this.txtFirmRcv.TabIndex = 6;
            this.txtFirmRcv.Visible = false;
            this.txtFirmRcv.TextChanged += new System.EventHandler(this.txtFirmRcv_TextChanged);
            // 
            // lblFirm
            // 
            this.lblFirm.AutoSize = true;
            this.lblFirm.Location = new System.Drawing.Point(20, 305);
            this.lblFirm.Name = "lblFirm";
            this.lblFirm.Size = new System.Drawing.Size(40, 12);
            this.lblFirm.TabIndex = 7;
            this.lblFirm.Text = "lblFirm";
            // 
            // picFirm
            // 
            this.picFirm.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("picFirm.BackgroundImage")));
            this.picFirm.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picFirm.Location = new System.Drawing.Point(235, 332);
            this.picFirm.Name = "picFirm";
            this.picFirm.Size = new System.Drawing.Size(10, 10);
            this.picFirm.TabIndex = 8;
            this.picFirm.TabStop = false;
            this.picFirm.Visible = false;
            // 
            // Form9
            // 
            this.AcceptButton = this.btnFirmSta;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.btnFirmCc;
            this.ClientSize = new System.Drawing.Size(439, 356);
            this.Controls.Add(this.picFirm);
            this.Controls.Add(this.lblFirm);
            this.Controls.Add(this.txtFirmRcv);
            this.Controls.Add(this.btnFirmCc);
            this.Controls.Add(this.txtFirm);
            this.Controls.Add(this.barFirm);
            this.Controls.Add(this.btnFirmSta);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form9";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Load += new System.EventHandler(this.Form9_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picFirm)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Get button texts from Acfrm19 for this dialog.
        /// </summary>
        private void InitText4MyControl()
        {
        	btnFirmSta.Text = Acfrm19.frm9GetText4MyControl(0);
        	btnFirmCc.Text = Acfrm19.frm9GetText4MyControl(50);
        }

        /// <summary>
        /// This method use to basically close this Form9 Dialog.
        /// </summary>
        public void Form9CompulsiveClose()
        {
            // Goes through Form9_Cancel, so the form can stay open while an update is in progress.
            this.Close();
        }

        /// <summary>
        /// This method execute to compare System status with this form's status.
        /// </summary>
        private void Form9_Cancel(object __unnamed000, System.ComponentModel.CancelEventArgs e)
        {
        	// Closing is allowed in states 0, 1, 11, 12, 13 and 255, or after an error. In every
        	// other state it is refused, except state 2 while the main status is 22.
        	byte sts = fudSts;
        	byte result , mACsts = 0;
        	
        	if( (2 <= sts) && (11 != sts) && (12 != sts) && (13 != sts) && (255 != sts) && (!errF)){
        		// mACsts only receives the second output and is not read.
        		result = Acfrm19.frm9GetMainStatus(ref mACsts);
        		if( (2 != fudSts) || (22 != result) ) {
        			e.Cancel = true;
    			}
    		}
        }

        /// <summary>
        /// Send the string to the System in chunks of 32 bytes.
        /// </summary>
        /// <param name="motStr">the string including all sends.</param>
        /// <returns>The result of the last send; 1 if succeeded.</returns>
        private unsafe int SendMotFileEachByte(string motStr)
        {
        	int i,j,j_cnt,lst_cnt,result = 0,chunkLen;
        	byte[] chunk=null;
        	// Holds one byte per character of the string; the values come from the ANSI copy
        	// below.
        	byte[] motBytes = new byte[motStr.Length];
        	//半字以上のサイズの文字列を1byte毎に変換する場合，	StringToHGlobalAnsiが必要
        	chunk = null;
        	
        	// The string is converted to ANSI in unmanaged memory, the first motStr.Length bytes
        	// are copied out, and the memory is freed.
        	sbyte* lpsz = (sbyte*) System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(motStr).ToPointer();
            
            for (i = 0; i < motStr.Length; i++)
            {
                // バッファからstringの値を1文字ずつ取得
                motBytes[i] = (byte)lpsz[i];
            }
            // StringToHGlobalAnsiメソッドで取得したポインタをFreeHGlobalメソッドで解放
            System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)lpsz);
        	
            // The chunk count is rounded up. For 70 characters, j_cnt is 2 and lst_cnt is 6, so 3
            // chunks of 32, 32 and 6 bytes are sent.
            chunkLen = motStr.Length;
        	j_cnt = chunkLen / 32;
        	lst_cnt = chunkLen % 32;
        	if(0 != lst_cnt){
        		j_cnt ++;
    		}
        	for(j = 0; j < j_cnt; j++){
        		// Every chunk is 32 bytes except a shorter final one.
        		if(motStr.Length - j * 32 >= 32){
        			chunkLen = 32;
        		}else{
        			chunkLen = lst_cnt;
        		}
        		chunk = new byte[chunkLen];
        		for(i = 0; i < chunkLen; i++){
        			chunk[i] = motBytes[i+j*32];
        		}
        		// Stops at the first send that does not return 1 and returns that value.
        		result = Acfrm19.frm9SndMotFile(ref chunk, chunkLen);
        		if(1 != result){
        			break;
    			}
        		// After the inner loop i equals chunkLen, so this is the byte count sent so far;
        		// in the 70-character example the last update reads "70 Byte ( 100 % )".
        		lblFirm.Text = (i + j * 32).ToString() + " Byte ( " + ((i + j * 32) * 100 / motStr.Length).ToString() + " % )";
        		// The bar follows chunks rather than bytes: the second of 3 chunks sets 66.
        		barFirm.Value = (j + 1) * 100 / j_cnt;
        		// Repaints on chunks 0, 11, 22 and so on, and on chunks 0, 99, 198 also refreshes
        		// the main forms, since this loop blocks the UI thread.
        		if(0 == (j - (j / 11) * 11)){
        			this.Refresh();
        			if(0 == (j - (j / 99) * 99)){
        				Acfrm19.frm9RefreshMainForms();
        			}
        		}
    		}
        	// An empty string sends nothing and returns 0, which the caller treats as a failure.
        	return result;
        }
        
        /// <summary>
        /// Remove a leading '0' from a two-digit unit id string.
        /// </summary>
        /// <param name="uidAsD2">a two-digit unit id string</param>
        /// <returns>if 1st char is '0' then the 2nd char only,
        ///         otherwise the string unchanged</returns>
        private string StrOfUid(string uidAsD2)
        {
        	// "05" gives "5" and "12" stays "12"; callers always pass two-character substrings.
        	if(uidAsD2[0] == '0'){
        		return uidAsD2.Substring(1, 1);
    		}
        	return uidAsD2;
        }
        
        /// <summary>
        /// Convert the message string when not updating the FPGA.
        /// </summary>
        /// <param name="str">original string in.</param>
        /// <returns>converted string.
        /// 
        /// Characters of "MOT" will be "MCS".
        /// </returns>
        private string ReplaceStrFirmToFPGA(string str)
        {
        	// The rewrites apply only when FirmFPGA is false.
        	if(FirmFPGA == true){
        		return str;
        	}
        	
            str = str.Replace(Acfrm19.frm9GetFrmUpMsg(21), Acfrm19.frm9GetFrmUpMsg(22));

            str = str.Replace("MOT", "MCS");
            str = str.Replace("mot", "mcs");

            return str;
        }

        /// <summary>
        /// 表示文字列をROMに合うように置き換える．
        /// 
        /// us -> uh
        /// 
        /// Motorola-s -> Intel-Hex
        /// </summary>
        /// <param name="str">original string in.</param>
        /// <returns>converted string.</returns>
        private string ReplaceStr_us_To_uh(string str)
        {
        	// Builds expected echoes. With FirmFPGA false, "us\r\nplease send motorola-s format
        	// file.\r\n" becomes "uh\r\nplease send intel-hex format file.\r\n".
        	if(FirmFPGA == true){
        		return str;
        	}
        	
            str = str.Replace("us", "uh");
            str = str.Replace("motorola-s", "intel-hex");
        	return str;
        }

        /// <summary>
        /// 書込みボタンを有効にする．
        /// </summary>
        private void StartButtonEnable()
        {
            // Called from the tick only while fudSts is 255, the first time the main status
            // permits a start.
            string msg = "\r\n\r\n" + Acfrm19.frm9GetFrmUpMsg(1) + "\r\n";
            txtFirm.Text += ReplaceStrFirmToFPGA(msg);
            btnFirmSta.Enabled = true;
        }

        /// <summary>
        /// 新しいmcs,motファイルを選択するダイアログを開く．
        /// </summary>
        /// <param name="sysSts">the value of system status'</param>
        /// <returns>if success return a 1 otherwise return a 0</returns>
        private int OpenSelectFirmwareDialog(byte sysSts)
        {
            // Returns 1 after opening the file and, below main status 22, sending dbg. It returns
            // 0 when the user cancels, declines the warning or the file cannot be opened, and
            // otherwise any non-1 result of the dbg send. Only on 1 is fudSts advanced.
            byte board_id = 0;
            int result = 0;
            string newFirmPath, msg;

            msg = "\r\n" + Acfrm19.frm9GetFrmUpMsg(2) + "\r\n";
            txtFirm.Text += ReplaceStrFirmToFPGA(msg);
            // A path already set elsewhere skips the file dialog. board_id is filled by the same
            // call and only matters for the name check below.
            newFirmPath = Acfrm19.frm9GetNewFirmPath(ref board_id);
            if ("" == newFirmPath)
            { // 新FWファイルが未指定のとき
                System.Windows.Forms.OpenFileDialog ofDlg = new System.Windows.Forms.OpenFileDialog();
                ofDlg.Filter = ReplaceStrFirmToFPGA(Acfrm19.frm9GetFrmUpMsg(3));
                // Cancelling the dialog leaves result at 0, so the caller closes the form.
                if (ofDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The name check runs only when FirmFPGA is true. The upper-cased file name
                    // must contain one expected substring for a non-zero board_id, or either of
                    // two others for board 0; otherwise the user must answer Yes to go on.
                    if( false != FirmFPGA ){
                        string upperName = ofDlg.FileName.ToUpper();
                        bool warnF;
                        if(0 != board_id){
                            warnF = (0 > upperName.IndexOf("PGE0522"));
                        }
                        else{
                            warnF = (0 > upperName.IndexOf("PGC5522"))
                                    && (0 > upperName.IndexOf("PGE1122"));
                        }
                        if(warnF){
                            if (System.Windows.Forms.DialogResult.Yes != 
                            System.Windows.Forms.MessageBox.Show(
                                ReplaceStrFirmToFPGA(Acfrm19.frm9GetFrmUpMsg(15)),
                                "Lightwinder COMMANDER V2 - Warning !",
                                System.Windows.Forms.MessageBoxButtons.YesNo,
                                System.Windows.Forms.MessageBoxIcon.Warning )){
                                    return 0;
                                }
                        }
                    }
                    try
                    {
                        // Opened with GetEncoding(0), unlike the preset-path case below, which
                        // uses the StreamReader default.
                        reader = new System.IO.StreamReader(ofDlg.FileName, System.Text.Encoding.GetEncoding(0));
                    }
                    catch (System.Exception err) when (err is System.IO.IOException || err is System.UnauthorizedAccessException)
                    {
                        // Only I/O and access errors are caught. errF is set as well as returning
                        // 0, so Form9_Cancel lets through the close that the caller triggers on 0.
                        catchedErrStr = err.Message;
                        errF = true;
                        return 0;
                    }

                    // Below main status 22 the device is first sent dbg; at 22 or above this is
                    // skipped and counted as success.
                    if (sysSts < 22)
                    {
                        result = Acfrm19.frm9SndDbgCmd("dbg");
                    }
                    else
                    {
                        result = 1;
                    }
                    if (result != 1)
                    {
                        return result;
                    }
                    // Advances 0 to 1, or 12 to 13.
                    fudSts++;
                    txtFirm.Text += "\r\n" + ReplaceStrFirmToFPGA(Acfrm19.frm9GetFrmUpMsg(4)) + "\r\n";
                }
            }
            else
            { // 新FWファイルが指定済みのとき
                try
                {
                    // Preset path: handled as above, but without the file-name check.
                    reader = new System.IO.StreamReader(newFirmPath);
                }
                catch (System.Exception err) when (err is System.IO.IOException || err is System.UnauthorizedAccessException)
                {
                    catchedErrStr = err.Message;
                    errF = true;
                    return 0;
                }

                if (sysSts < 22)
                {
                    result = Acfrm19.frm9SndDbgCmd("dbg");
                }
                else
                {
                    result = 1;
                }
                if (result != 1)
                {
                    return result;
                }
                fudSts++;
                txtFirm.Text += "\r\n" + ReplaceStrFirmToFPGA(Acfrm19.frm9GetFrmUpMsg(4)) + "\r\n";
            }

            return result;
        }

        /// <summary>
        /// 全てのUnitIDを取得する．
        /// </summary>
        /// <param name="muStr">uidの存在する文字列</param>
        /// <returns>uidのみ取り出した文字列</returns>
        private string MakeUnitIdString(string muStr)
        {
        	byte i;
        	string setStr;
            // The input is the monunits reply without its echo. At length 3 the first character is
            // a one-digit ID padded to two digits ("5.." gives "05"); at length 4 the first two
            // characters are the ID.
            if (muStr.Length == 3)
            { // ユニットID一つのときのみの場合
                setStr = "0" + muStr.Substring(0, 1);
            }
            else if (muStr.Length == 4)
            { // ユニットID二つ以上のときのみの場合
                setStr = muStr.Substring(0, 2);
            }
            else
            {
            	bool isSetF = true;
            	byte lastSep = 0;
                // ユニットIDをの開始から終了までを抜き出す
                setStr = "";
                // Otherwise the first ID ends at the first ':' and each later ID ends at a space
                // or carriage return. A separator exactly 2 past the previous one marks a
                // one-digit ID, which is padded. "3:5 12\r\n" gives "030512". The last character
                // is never examined.
                for (i = 0; i < muStr.Length - 1; i++)
                {
                	// 最初のコロンを探す
                	if(isSetF == true){
	                    if (muStr.Substring(i, 1) == ":")
	                    {
	                        if (i == 1)
	                        { // ユニットIDが１桁のとき
                                setStr = "0" + muStr.Substring(0, 1);
	                        }
	                        else
	                        { // ユニットIDが２桁のとき
	                            setStr = muStr.Substring(0, 2);
	                        }
	                        isSetF = false;
	                        lastSep = i;
	                    }
                	}
                	else {
	                    if ( (muStr.Substring(i, 1) == " ")
	                         || (muStr.Substring(i, 1) == "\r") )
	                    { // ユニットIDの区切り("\r"についてはmon uを追加して機能)
	                    	if(i - lastSep == 2){
	                    		// ユニットIDが１桁のとき
	                    		setStr += "0" + muStr.Substring(i - 1, 1);
	                    	}
	                    	else {
	                    		// ユニットIDが２桁のとき
	                        	setStr += muStr.Substring(i - 2, 2);
	                        }
	                        lastSep = i;
	                    }
                	}
                }
            }
            return setStr;
        }

        /// <summary>
        /// The timer is stopped on entry and restarted at the end unless the form is closing or
        /// fudSts is 11, so slow work such as the file send or a dialog never meets the next tick.
        /// </summary>
        private void timFirm_Tick(object sender, System.EventArgs e)
        {
        	byte fudStsBuf = 0, macSts;
        	
        	if(frm9Busy == true){
        		return;
    		}
        	frm9Busy = true;
            int result;
            byte ix;
            string msg;
            bool doneFlag = false;

            timFirm.Stop();
            while (timFirm.Enabled) ;
            // An error from an earlier step is handled here, one tick later. The main loop is told
            // to stop with code 2 and the form closes, which Form9_Cancel allows because errF is
            // set.
            if (errF)
            {
                System.Windows.Forms.MessageBox.Show(
                    ReplaceStrFirmToFPGA(Acfrm19.frm9GetFrmUpMsg(5)),
                    "Lightwinder COMMANDER V2 - Error !", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                Acfrm19.frm9RunStopMainLoop(2, false);
                frm9Busy = false;
                this.Close();
            }
            else
            {
                // fudStsBuf receives a second status value, used only when the main status is
                // below 20.
                macSts = Acfrm19.frm9GetMainStatus(ref fudStsBuf);
                // At 20 and above the state machine runs; below 20 only the start button is
                // managed.
                if (macSts >= 20)
                {
                    // Timeout for the states that wait on txtFirmRcv. After 15 ticks there, errF
                    // is set and the timer restarted so that the next tick reports it.
                    switch (fudSts)
                    {
                        case 3:
                        case 14:
                        case 6:
                        	timOutCnt ++;
                        	if(timOutCnt == 15){
                        		errF = true;
	                            frm9Busy = false;
		                        timFirm.Start();
	                        	return;
                        	}
                            break;
                        default:
                        	timOutCnt = 0;
                            break;
                    }
                    switch (fudSts)
                    {
                        // The file is chosen before anything is sent. A 0 from the dialog closes
                        // the form without an error message, and 1 moves to state 1.
                        case 0:
                            btnFirmSta.Enabled = false;
                            result = OpenSelectFirmwareDialog(macSts);
                            if (result == 0)
                            {
                                doneFlag = true;
                            }
                            else if (result != 1)
                            {
                                errF = true;
                            }
                            break;
                        // Sends rc on every tick while in this state; txtFirmRcv_TextChanged moves
                        // to 2 once the reply's two fields match.
                        case 1:
                            if (macSts == 22)
                            {
                                btnFirmSta.Enabled = false;
                            }
                            result = Acfrm19.frm9SndDbgCmd("rc");
                            if (result != 1)
                            {
                                errF = true;
                            }
                            break;
                        // At main status 22 the unit list is queried first via monunits (state
                        // 12). Otherwise the load command is sent at once and state 3 waits for
                        // its echo, which state 1 already placed in bufStr.
                        case 2:
                            if (macSts == 22)
                            {
                                // bufStr is emptied so that state 12 starts from an empty
                                // snapshot.
                                fudSts = 12;
                                bufStr = "";
                                Acfrm19.frm9IncrementSysSts();
                                this.txtFirmRcv.Text = "";
                                result = Acfrm19.frm9SndDbgCmd("monunits");
                                if (result != 1)
                                {
                                    errF = true;
                                }
                            }
                            else
                            {
                                // Cancel stays disabled for the rest of this path.
                                btnFirmCc.Enabled = false;
                                fudSts++;
								string ucBuf;
                                if(false != FirmFPGA){
                                    ucBuf = "us";
                                }
                                else{
                                    ucBuf = "uh";
                                }
                                result = Acfrm19.frm9SndDbgCmd(ucBuf);
                                if (result != 1)
                                {
                                    errF = true;
                                }
                            }
                            break;
                        // Waits for txtFirmRcv_TextChanged to move to 4, or back to 2 to resend
                        // after a mismatched echo.
                        case 3:
                            break;
                        case 4:
                            fudSts++;
                            txtFirm.Text += "\r\n" + ReplaceStrFirmToFPGA(Acfrm19.frm9GetFrmUpMsg(7)) + "...\r\n";
                            break;
                        // bufStr is set to the completion text before sending so that state 6 can
                        // match it; the file is read in one piece and closed.
                        case 5:
                            fudSts++;
                            if(FirmFPGA){
                            	bufStr = "\r\nloading file was completed.\r\n"
    								+ "please type 'ua'[Ent] for updating.\r\n";
                            }else{
                            	bufStr = "\r\nloading file was completed.\r\n"
    								+ "please type 'up'[Ent] for updating.\r\n";
                            }
                            string allMotStr = this.reader.ReadToEnd();
                            this.reader.Close();
                            // Blocks the tick until every chunk is sent or one fails.
                            result = SendMotFileEachByte(allMotStr);
                            if (result != 1)
                            {
                                errF = true;
                            }
                            break;
                        // Waits for the completion echo; a mismatch sets errF.
                        case 6:
                            break;
                        // Shows the unit list, then builds in bufStr the full text the device is
                        // expected to echo for the update command, with pointLen marking where
                        // each milestone line ends.
                        case 7:
                            fudSts++;
                            // Leading zeros are dropped for display: uidStr "0312" shows Unit ID=3
                            // here and 12 in the list below.
                            txtFirm.Text += "\r\n" + ReplaceStrFirmToFPGA(Acfrm19.frm9GetFrmUpMsg(6))
                                         + ": Unit ID=" + StrOfUid(uidStr.Substring(0, 2)) + "";
                            if (uNum == 1)
                            {
                                txtFirm.Text += "\r\n";
                            }
                            else
                            {
                                string uidList = "";
                                for (ix = 0; ix < uNum - 1; ix++)
                                {
                                    uidList += StrOfUid(uidStr.Substring(ix * 2 + 2, 2));
                                    if (ix != uNum - 2)
                                    {
                                        uidList += ", ";
                                    }
                                }
                                txtFirm.Text += " " + ReplaceStrFirmToFPGA(Acfrm19.frm9GetFrmUpMsg(8)) + ": Unit ID=" + uidList + "\r\n\r\n";
                                // Progress starts at unit 1: with 2 units the label reads "1 / 2
                                // Unit" and the bar 50.
                                lblFirm.Text = "1 / " + uNum.ToString() + " Unit";
                                barFirm.Value = (1 * 100) / uNum;
                            }
                            Acfrm19.frm9IncrementSysSts();
                            this.txtFirmRcv.Text = "";
                            goodErrCnt = 0;
                            string cmd;
                            if(FirmFPGA){
                            	cmd = "ua";
                            }else{
                            	cmd = "up";
                            }
                            // For "0312" the text is the command line, a line naming unit 03, a
                            // line listing 12 (pointLenStartPos after it), a line saying unit 12
                            // received the file (pointLen[0]), the start line (pointLen[1]), and a
                            // closing line with no milestone.
                            bufStr = cmd + "\r\n";
                            // One slot per unit: uNum-1 for the other units plus one for the start
                            // line.
                            pointLen = new int[uNum];
                            pointShowStr = new string[uNum];
                            // With one unit only index 0 exists, and ix is set to 0 so that the
                            // start-line milestone lands in it.
                            shown_bm = 0;
                            if (uNum == 1)
                            {
                                pointShowStr[0] = "\r\n" + Acfrm19.frm9GetFrmUpMsg(9) + "...\r\n";
                                ix = 0;
                            }
                            else
                            {
                                bufStr += "my unit id is " + uidStr.Substring(0, 2) + ", and\r\nfollowing units also will be updated:\r\n";
                                for (ix = 0; ix < uNum - 1; ix++)
                                {
                                    bufStr += uidStr.Substring(ix * 2 + 2, 2);
                                    if (ix != uNum - 2)
                                    {
                                        bufStr += ",";
                                    }
                                }
                                bufStr += "\r\n";
                                pointLenStartPos = bufStr.Length;
                                for (ix = 0; ix < uNum - 1; ix++)
                                {
                                	string uid_str = uidStr.Substring(ix * 2 + 2, 2);
                                    bufStr += "unit " + uid_str + " received update file completely.\r\n";
                                    pointShowStr[ix] = ReplaceStrFirmToFPGA(Acfrm19.frm9GetFrmUpMsg(10))
                                                     + ": Unit ID=" + StrOfUid(uid_str) + "\r\n";
                                    pointLen[ix] = bufStr.Length;
                                }
                                msg = "\r\n";
                                msg += Acfrm19.frm9GetFrmUpMsg(11) + "...";
                                msg += "\r\n";
                                pointShowStr[uNum - 1] = msg;
                            }
                            if(FirmFPGA){
                            	bufStr += "start to update rom.\r\n";
                            }else{
                            	bufStr += "start to update fpga.\r\n";
                            }
                            // After either branch ix is uNum-1, the last slot.
                            pointLen[ix] = bufStr.Length;
                            // The closing line follows the last milestone, so it only counts
                            // through the full match or the near-end rule in state 9.
                            if(FirmFPGA){
                            	bufStr += "\r\nError code : OK\r\n";
                            }else{
                            	bufStr += "programming was completed.\r\n";
                            }
                            break;
                        // Sends the update command whose echo state 9 follows.
                        case 8:
                            fudSts++;
                            string ucBuf2;
                            if(false != FirmFPGA){
                                ucBuf2 = "ua";
                            }
                            else{
                                ucBuf2 = "up";
                            }
                            result = Acfrm19.frm9SndDbgCmd(ucBuf2);
                            if (result != 1)
                            {
                                errF = true;
                            }
                            break;
                        // Compares the whole received text with the start of bufStr on each tick;
                        // any mismatch, or text longer than bufStr, sets errF.
                        case 9:
                            int txt_len = this.txtFirmRcv.Text.Length;
							int si, unitNo;
                            if (txt_len != 0)
                            {
                                if (txt_len <= bufStr.Length)
                                {
                                    if (this.txtFirmRcv.Text.Substring(0, txt_len) == bufStr.Substring(0, txt_len))
                                    {
                                        // Full echo received: the final message is added if not
                                        // yet shown, and state 10 follows.
                                        if(txt_len == bufStr.Length){// OK
                                        	si = pointLen.Length - 1;
                                        	if((shown_bm & (1 << si)) == 0){
                                        		this.txtFirm.Text += pointShowStr[si];
                                        	}
                                            fudSts++;
                                        }
                                        else{
                                            // For each milestone passed since the previous tick,
                                            // all unshown messages up to it are appended in order.
                                            // With 3 units, passing pointLen[0] shows message 0
                                            // with "2 / 3 Unit" and bar 66; pointLen[1] shows
                                            // message 1 with "3 / 3 Unit" and bar 100; pointLen[2]
                                            // shows the final message and leaves the label as it
                                            // is.
                                            for(ix = 0; ix < pointLen.Length; ix++){
                                            	if( (pointLen[ix] <= txt_len)
													&& (last_len < pointLen[ix]) ){
													si = 0;
													// search unshown pointShowStr
													if(pointLen.Length > 0){
														// si becomes the lowest index whose bit in shown_bm
														// is clear.
														for(; 0 != ((1 << si) & shown_bm); ){
															si ++;
															if(si >= pointLen.Length){break;}
														}
													}
													// do and show the unshown pointShowStr
													if(si <= ix){
														do{
															this.txtFirm.Text += pointShowStr[si];
															shown_bm |= (1 << si);
															if(si < (pointLen.Length - 1)){
																unitNo = si + 2;
																this.lblFirm.Text = unitNo.ToString() + " / " + uNum.ToString() + " Unit";
																barFirm.Value = unitNo * 100 / uNum;
															}
															si ++;
														}while(si <= ix);
													}
                                            	}
                                            }
											// Near-end rule: on the third tick, not necessarily
											// consecutive, with fewer than 5 characters left, the
											// state ends anyway.
											if((bufStr.Length - txt_len) < 5){
												if(++goodErrCnt == 3){
													fudSts++;
												}
											}
                                        }
                                    }
                                    else
                                    {
                                    	errF = true;
                                    }
                                }
                                else
                                {
                                	errF = true;
                                }
                                // Stall check: an unchanged length that is neither a milestone nor
                                // pointLenStartPos counts toward 10. Any progress, or a pause at a
                                // milestone, resets the count.
                                if(last_len == txt_len)
                                {
                                	byte x3;
                                	for(x3 = 0; x3 < pointLen.Length; x3 ++){
                                		if(pointLen[x3] == txt_len){
                                			break;
                                		}
                                	}
                                	if((x3 >= pointLen.Length) && (pointLenStartPos != txt_len)){
                                		if(++fudStsStopCnt == 10){
                                			errF = true;
                                		}
                                	}
                                 	else{
                                		fudStsStopCnt = 0;
                                	}
                                }
                                else{
                                	fudStsStopCnt = 0;
                                }
                                last_len = txt_len;
                            }
                            break;
                        // The start button now closes the dialog (see btnFirmSta_Click at state
                        // 11). Message 17 or 18 is used for several units and 19 or 20 for one,
                        // the higher number when FirmFPGA is false.
                        case 10:
                            fudSts++;
                            btnFirmSta.Text = Acfrm19.frm9GetFrmUpMsg(16);              // 「再起動」表示
                            btnFirmSta.Enabled = true;
                            if(uNum == 1)
                            {
                            	int msgId = 19;
                            	if(FirmFPGA == false)
                            		msgId = 20;
                                txtFirm.Text += "\r\n" + Acfrm19.frm9GetFrmUpMsg(13) + Acfrm19.frm9GetFrmUpMsg((byte)msgId) + "\r\n";
                            }
                            else
                            {
                            	int msgId = 17;
                            	if(FirmFPGA == false)
                            		msgId = 18;
                                txtFirm.Text += "\r\n" + Acfrm19.frm9GetFrmUpMsg(13) + Acfrm19.frm9GetFrmUpMsg((byte)msgId) + "\r\n";
                            }
                            break;
                        case 11:
                            break;
                        // Waits until the monunits reply stops changing: bufStr holds the previous
                        // tick's text, and the text is parsed only when two ticks see the same
                        // non-empty text.
                        case 12:
                            if (("" != bufStr) && (bufStr == txtFirmRcv.Text))
                            {
                            	// With Tag "xx", uNum is taken from the parsed list; otherwise the
                            	// count from Tag is kept while uidStr is still replaced.
                            	bool master = (uidStr == "xx")?true:false;
                                // The first 10 characters are the echoed "monunits" and its line
                                // end.
                                uidStr = MakeUnitIdString(bufStr.Substring(10, bufStr.Length - 10));
                                if (master)
                                {
                                    uNum = (byte)(uidStr.Length / 2);
                                }
                                Acfrm19.frm9IncrementSysSts();
                                this.txtFirmRcv.Text = "";
                                // Prepares the echo expected in state 14.
                                bufStr = ReplaceStr_us_To_uh("us\r\nplease send motorola-s format file.\r\n");
                                result = OpenSelectFirmwareDialog(macSts);
                                if (result == 0)
                                {
                                    doneFlag = true;
                                }
                                else if (result != 1)
                                {
                                    errF = true;
                                }
                            }
                            else
                            {
                                bufStr = txtFirmRcv.Text;
                            }
                            break;
                        case 13:
                            btnFirmCc.Enabled = false;
                            fudSts++;
                            result = Acfrm19.frm9SndDbgCmd(ReplaceStr_us_To_uh("us"));
                            if (result != 1)
                            {
                                errF = true;
                            }
                            break;
                        case 14:
                            break;
                        // The monunits path rejoins the rc path after the load echo, at the file
                        // send.
                        case 15:
                            fudSts = 4;
                            break;
                    }
                    // On success the log scrolls to its end and the small image toggles its
                    // visibility each tick.
                    if (!errF)
                    {
                        txtFirm.SelectionStart = txtFirm.TextLength;
                        txtFirm.ScrollToCaret();
                        picFirm.Visible = !picFirm.Visible;
                    }
                    // doneFlag is set only when opening the file returned 0. The main loop is
                    // stopped and the form closes without the timer being restarted.
                    if (doneFlag)
                    {
                        Acfrm19.frm9RunStopMainLoop(0, true);
                        this.Close();
                    }
                    else if (fudSts != 11)
                    {
                        timFirm.Start();
                    }
                }
                else
                {
                    // Below status 20 the start button is disabled unless the status is 16, or 3
                    // with the second value 1 or 2. When one of those holds while fudSts is 255,
                    // the prompt is shown and the first state is chosen.
                    if ( (((fudStsBuf != 2) && (fudStsBuf != 1)) || (macSts != 3))
                            && (macSts != 16)){
                        btnFirmSta.Enabled = false;
                    }
                    else if (fudSts == 255)
                    {
                        StartButtonEnable();
                        // Status 16 skips the file dialog state and begins at the rc query.
                        if (macSts == 16)
                        {
                            fudSts = 1;
                        }
                        else
                        {
                            fudSts = 0;
                        }
                    }
                    if (fudSts != 11)
                    {
                        timFirm.Start();
                    }
                }
                frm9Busy = false;
            }
        }

        /// <summary>
        /// 動作状態に応じ開始ボタンを表示する．
        /// </summary>
        private void btnFirmSta_Click(object sender, System.EventArgs e)
        {
            // In state 11 the button stops the main loop with code 2 and closes the dialog. In
            // every other state it asks the main loop to start with code 1.
            if (fudSts == 11)
            {
                timFirm.Stop();
                Acfrm19.frm9RunStopMainLoop(2, false);
                this.Close();
            }
            else
            {
                Acfrm19.frm9RunStopMainLoop(1, false);
            }
        }

        /// <summary>
        /// ファームウェアアップデートをキャンセルする．
        /// </summary>
        private void btnFirmCc_Click(object sender, System.EventArgs e)
        {
            // Stops ticking and tells the main loop to stop with code 0; it does not call Close
            // itself.
            timFirm.Stop();
            Acfrm19.frm9RunStopMainLoop(0, true);
        }

        /// <summary>
        /// COMMANDERフォーマット受信時の処理.
        /// </summary>
        private void txtFirmRcv_TextChanged(object sender, System.EventArgs e)
        {
            // Each change of Text is treated as the next piece of the reply and checked against
            // what is still expected in bufStr; only states 1, 3, 6 and 14 react.
            int rtl = txtFirmRcv.Text.Length;
            switch (fudSts)
            {
                // Expects the 15-character rc reply. Pieces are consumed by length only until the
                // whole reply is in bufStr2.
                case 1:
                    if (rtl <= bufStr.Length)
                    {
                        // A full-length bufStr means this is the first piece, which must start
                        // with rc.
                        if (bufStr.Length == 15)
                        {
                            if (txtFirmRcv.Text.Substring(0, 2) == "rc")
                            {
                                bufStr2 = txtFirmRcv.Text;
                                if (bufStr.Length - rtl != 0)
                                {
                                    bufStr = bufStr.Substring(rtl, bufStr.Length - rtl);
                                }
                                else
                                {
                                    // Goes on when the two four-character fields match, e.g.
                                    // "rc\r\n1234 1234\r\n". Otherwise the expected reply is
                                    // reset, and the next tick sends rc again.
                                    if (bufStr2.Substring(4, 4) == bufStr2.Substring(9, 4))
                                    {
                                        bufStr = ReplaceStr_us_To_uh("us\r\nplease send motorola-s format file.\r\n");
                                        fudSts++;
                                    }
                                    else
                                    {
                                        bufStr = "rc\r\n0000 0000\r\n";
                                    }
                                }
                            }
                            else
                            {
                                bufStr = "rc\r\n0000 0000\r\n";
                            }
                        }
                        else
                        {
                            bufStr2 += txtFirmRcv.Text;
                            if (bufStr.Length - rtl != 0)
                            {
                                bufStr = bufStr.Substring(rtl, bufStr.Length - rtl);
                            }
                            else
                            {
                                if (bufStr2.Substring(4, 4) == bufStr2.Substring(9, 4))
                                {
                                    bufStr = ReplaceStr_us_To_uh("us\r\nplease send motorola-s format file.\r\n");
                                    fudSts++;
                                }
                                else
                                {
                                    bufStr = "rc\r\n0000 0000\r\n";
                                }
                            }
                        }
                    }
                    else
                    {
                        // A piece longer than what remains restarts collection.
                        bufStr = "rc\r\n0000 0000\r\n";
                    }
                    break;
                // Waits for the echo of us/uh. On a mismatch, state 3 falls back to 2, which
                // resends on the next tick; state 14 has no retry and sets errF.
                case 3:
                case 14:
                    if (rtl <= bufStr.Length)
                    {
                        if (txtFirmRcv.Text.Substring(0, rtl) == bufStr.Substring(0, rtl))
                        {
                            if (bufStr.Length - rtl != 0)
                            {
                                bufStr = bufStr.Substring(rtl, bufStr.Length - rtl);
                            }
                            else
                            {
                                fudSts++;
                            }
                        }
                        else
                        {
                            bufStr = ReplaceStr_us_To_uh("us\r\nplease send motorola-s format file.\r\n");
                        	if(fudSts == 3){
                            	fudSts = 2;
                        	}
                        	else{
	                            errF = true;
                        	}
                        }
                    }
                    else
                    {
                        bufStr = ReplaceStr_us_To_uh("us\r\nplease send motorola-s format file.\r\n");
                    	if(fudSts == 3){
                        	fudSts = 2;
                    	}
                    	else{
                            errF = true;
                    	}
                    }
                    break;
                // Completion echo after the file send; any mismatch is an error.
                case 6:
                    if (rtl <= bufStr.Length)
                    {
                        if (txtFirmRcv.Text.Substring(0, rtl) == bufStr.Substring(0, rtl))
                        {
                            if (bufStr.Length - rtl != 0)
                            {
                                bufStr = bufStr.Substring(rtl, bufStr.Length - rtl);
                            }
                            else
                            {
                                fudSts++;
                            }
                        }
                        else
                        {
                            errF = true;
                        }
                    }
                    else
                    {
                       errF = true;
                    }
                    break;
            }
        }

        private void Form9_Load(object sender, System.EventArgs e)
        {
        	if( this.Text.EndsWith("e Update") == true ){
        		FirmFPGA = true;
        	}else{
        		FirmFPGA = false;
        	}
            // Stays 255 until a tick sees a main status that permits a start.
            fudSts = 255;
            // Initial expected rc reply: its 15 characters let state 1 recognise the first piece.
            bufStr = "rc\r\n0000 0000\r\n";
            bufStr2 = "";
            fudStsStopCnt = 0;
            // Tag must hold a string here; half its length is the unit count, so "0312" means 2
            // units.
            uidStr = (string)this.Tag;
            uNum = (byte)(uidStr.Length / 2);
            txtFirm.Text = ReplaceStrFirmToFPGA(Acfrm19.frm9GetFrmUpMsg(0)) + "...";
            // The first tick comes a second later on the UI thread, after this handler has reset
            // the remaining fields.
            timFirm.Start();
            lblFirm.Text = "";
            errF = false;
            frm9Busy = false;
        }
    }
}
