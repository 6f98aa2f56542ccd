/*
 * Acts as a static bridge that lets the Form3 panel read and change state held by the main Form1
 * window, post status lines to Form4 and, in one case, move the tree selection in Form2. Every
 * method finds the forms it needs by name through Application.OpenForms and casts them, so those
 * forms must be open. Current selection lives on Form1: SeldUnit is mapped through IdxOfUid to an
 * index into LWBs.Units, and SeldSlot or SeldBoxIdx then picks a module or box, with byte.MaxValue
 * meaning nothing is selected. Most editing methods write the new value into a T-suffixed field,
 * compare it with the field of the same name without the suffix, and have Form3 colour the control
 * as changed or unchanged. Other methods send device commands or refresh views through Form1 and
 * pass back its status codes, where 1 is treated as success throughout.
 */
using System;
using System.Collections.Concurrent;
using System.Windows.Forms;
using System.Reflection;

namespace LwcV2
{
    /// <summary>
    /// Holds only static methods and no fields, so no state is kept between calls and every call
    /// reads the forms and selection afresh.
    /// </summary>
    class Acfrm13
    {
        /// <summary>
        /// Hands the flag straight to Form1.CheckAndGetBusy and returns its answer; what get
        /// changes is decided there.
        /// </summary>
        public static bool frm3ChkBusy2(bool get)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            return frm1.CheckAndGetBusy(get);
        }
        /// <summary>
        /// Posts one status line to Form4. A nonzero end_and_chg selects message 59 on a Lightgreen
        /// background; zero selects a message by btnid on Whitesmoke. For example btnid 3 with
        /// end_and_chg 0 posts CurrStsStrs[16] with "ABCDE" replaced by TextForFrm3[3].
        /// </summary>
        public static void frm3ApplyStaEnd(byte btnid, int end_and_chg)
        {
            Form1 form1 = (Form1)Application.OpenForms["Form1"];
            // Only the value 2 marks Form1's settings as changed; 1 still gets the end message but
            // leaves set_changed alone.
            if (end_and_chg == 2)
                form1.set_changed = true;
            Form4 f4 = (Form4)Application.OpenForms["Form4"];

            string comment = null;
            string back_ground_color;

            // Any nonzero end_and_chg takes this branch regardless of btnid, so btnid then only
            // matters for the checks further down.
            if (end_and_chg != 0)
            {
                comment = ConstData.CurrStsStrs[59];
                back_ground_color = "Lightgreen";
            }
            else
            {
                // Buttons 1 to 5 share template 16 and differ only in the TextForFrm3 entry put in
                // place of "ABCDE", taken in the order 4, 1, 3, 0, 2; buttons 0, 6 and 7 have
                // their own messages.
                switch (btnid)
                {
                    case 0:
                        comment = ConstData.CurrStsStrs[15];
                        break;
                    case 1:
                        comment = ConstData.CurrStsStrs[16];
                        comment = comment.Replace("ABCDE", ConstData.TextForFrm3[4]);
                        break;
                    case 2:
                        comment = ConstData.CurrStsStrs[16];
                        comment = comment.Replace("ABCDE", ConstData.TextForFrm3[1]);
                        break;
                    case 3:
                        comment = ConstData.CurrStsStrs[16];
                        comment = comment.Replace("ABCDE", ConstData.TextForFrm3[3]);
                        break;
                    case 4:
                        comment = ConstData.CurrStsStrs[16];
                        comment = comment.Replace("ABCDE", ConstData.TextForFrm3[0]);
                        break;
                    case 5:
                        comment = ConstData.CurrStsStrs[16];
                        comment = comment.Replace("ABCDE", ConstData.TextForFrm3[2]);
                        break;
                    case 6:
                        comment = ConstData.CurrStsStrs[21];
                        break;
                    case 7:
                        comment = ConstData.CurrStsStrs[22];
                        break;
                }
                back_ground_color = "Whitesmoke";
            }

            // btnid 8 and above post nothing, which also keeps the still-null comment from being
            // posted.
            if (btnid < 8)
            {
                // The one suppressed case is button 5 ending with a change (end_and_chg 2) while
                // Form1.Mode is nonzero.
                if (!(btnid == 5 &&
                      end_and_chg == 2 && form1.Mode != 0))
                {
                    f4.AddStatusComment(comment, (byte)17, back_ground_color, false);
                }
            }

        }
        /// <summary>
        /// The copy menu item is enabled only while the "Appearance" tab is shown and at least one
        /// unit exists (uNum not 0); any other tab text disables it.
        /// </summary>
        public static void frm3UpperTabChanged(string tabStr)
        {
            Form1 form1 = (Form1)Application.OpenForms["Form1"];
            if (tabStr == "Appearance" && form1.LWBs.uNum != 0)
                form1.menuToolCopyLWB.Enabled = true;
            else form1.menuToolCopyLWB.Enabled = false;
        }
        /// <summary>
        /// Returns Form1.Mode unchanged; other methods here compare it with 0 to choose between two
        /// behaviours.
        /// </summary>
        public static byte frm3GetMode()
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            return frm1.Mode;
        }
        /// <summary>
        /// Passes false for both flags to EnblCpyPstOutChSetteing.
        /// </summary>
        public static void frm3DisableCpyPstMenu()
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            frm1.EnblCpyPstOutChSetteing(false, false);
        }
        /// <summary>
        /// Returns SeldUnit and reports through sltbx and typ what is selected in it. A selected
        /// box gives its Id plus 20 and the box type; with no box, the slot number and module type
        /// are given. If unit or slot is unset, sltbx becomes byte.MaxValue and typ is left as the
        /// caller passed it.
        /// </summary>
        public static byte frm3GetSeldDeviceInfo(ref byte sltbx, ref byte typ)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            // Both unit and slot must be set before either a slot or a box can be reported.
            if (frm1.SeldSlot != byte.MaxValue && frm1.SeldUnit != byte.MaxValue)
            {
                if (frm1.SeldBoxIdx == byte.MaxValue)
                {
                    sltbx = frm1.SeldSlot;
                    typ = frm1.LWBs.Units[frm1.IdxOfUid[frm1.SeldUnit]].LwbMod[frm1.SeldSlot].type;
                }
                else
                {
                    // The +20 puts box ids above slot numbers in the same byte; box Id 2 is
                    // reported as 22. The cast wraps for Ids above 235.
                    sltbx = (byte)(frm1.LWBs.Units[frm1.IdxOfUid[frm1.SeldUnit]].Boxes[frm1.SeldBoxIdx].Id + 20);
                    typ = frm1.LWBs.Units[frm1.IdxOfUid[frm1.SeldUnit]].Boxes[frm1.SeldBoxIdx].Type;
                }
            }
            else sltbx = byte.MaxValue;
            return frm1.SeldUnit;
        }
        /// <summary>
        /// Asks Form1 to redraw the unit picture; no selection check is done here.
        /// </summary>
        public static void frm3UpdateAppearance()
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            frm1.UpdateLwbPicture();
        }
        /// <summary>
        /// Draws the chosen parameter set onto the unit picture and returns the parameter actually
        /// shown. Early exits hand back _param unchanged: nothing selected, or ClearMonitorLabel
        /// returning true, which also turns the monitor buttons off. Otherwise the pictures are
        /// redrawn under a wait cursor and Form1.dispParam is updated.
        /// </summary>
        public static disp_param frm3ShowParamsOnImg(disp_param _param, bool update, bool need_rrl)
        {
            Cursor cursOldRef=null;
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            disp_param tmpParam;
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];
            LwbUnit unt;

            // Without a selected unit nothing is drawn and no cursor change happens.
            if (frm1.SeldUnit == byte.MaxValue)
                return _param;

            // A true result means the labels were cleared instead of drawn, so the buttons are
            // reset and no drawing follows.
            if (frm1.ClearMonitorLabel(_param, false))
            {
                frm3.MonPnlButtonColor(false, _param);
                return _param;
            }
            // waitCurSet records whether this call changed the cursor, so the restore below runs
            // only in that case.
            bool waitCurSet=frm1.SetOrBackWaitCursor(true, ref cursOldRef);
            // KEEP_CURRENT_DISP redraws with whatever Form1.dispParam already holds and leaves the
            // button colours as they are; any other value becomes the new parameter and its button
            // is highlighted.
            if (_param == disp_param.KEEP_CURRENT_DISP)
                tmpParam = frm1.dispParam;
            else
            {
                tmpParam = _param;
                frm3.MonPnlButtonColor(true, _param);
            }

            // The unit drawn is always the selected one, found by mapping SeldUnit through
            // IdxOfUid.
            unt = frm1.LWBs.Units[frm1.IdxOfUid[frm1.SeldUnit]];
            frm1.ShowParamsOnLwbImg(unt, tmpParam, update);

            // Box pictures are drawn only for a selected slot of type 22; any other case calls
            // MonAppLblVisi with byte.MaxValue instead.
            if (frm1.SeldSlot != byte.MaxValue &&
                unt.LwbMod[frm1.SeldSlot].type == 22)
                frm1.ShowParamsOnBoxImg(unt, tmpParam, update);
            else frm3.MonAppLblVisi(true, byte.MaxValue, false);
            int rrl_cnt = default;
            // Routing and group lists are rebuilt only when both flags are set; the count returned
            // through rrl_cnt is not used here.
            if (update && need_rrl)
            {
                frm1.RestructRoutingList(frm1.LWBs, false, false);
                frm1.RestructRtGrpUserList(frm1.LWBs, false, true, ref rrl_cnt);
            }

            // dispParam is stored after drawing, so the ShowParams calls get the new value only
            // through tmpParam.
            frm1.dispParam = tmpParam;
            if (waitCurSet)
                frm1.SetOrBackWaitCursor(false, ref cursOldRef);

            return tmpParam;
        }
        public static disp_param frm3GetDispParam()
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            return frm1.dispParam;
        }
        /// <summary>
        /// Selects a slot in the tree from a click on the picture. The argument used depends on the
        /// unit type: slt64 for "LWB-64" units, accepted from 0 to 10, and slt16 for any other
        /// type, accepted from 0 to 5; an out-of-range value returns without changing the
        /// selection. For example an LWB-64 unit with slt64 7 selects slot 7 and ignores slt16.
        /// </summary>
        public static void frm3SelectSlotonApp(int slt16, int slt64)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            if (frm1.SeldUnit != byte.MaxValue)
            {
                int slt;
                if (frm1.LWBs.Units[frm1.IdxOfUid[frm1.SeldUnit]].Type == "LWB-64")
                {
                    if (slt64 < 0 || slt64 > 10)
                        return;
                    slt = slt64;
                }
                else
                {
                    if (slt16 < 0 || slt16 > 5)
                        return;
                    slt = slt16;
                }
                // ModIdxOfTreeView receives the unit id (SeldUnit), not its index in Units.
                frm1.ModIdxOfTreeView(frm1.SeldUnit, slt, false);
            }
        }
        /// <summary>
        /// Selects a box in the tree from a click on the picture of a type 22 slot. The slot's
        /// ptm_emp_pow_bxt picks which argument applies: 1 uses boxCmm, 2 uses boxRmt, 4 or more
        /// uses boxAud, each accepted from 0 to 3. Any other value leaves bxi at 0.
        /// </summary>
        public static void frm3SelectBoxonApp(int boxCmm, int boxRmt, int boxAud)
        {
            int bxi = default;
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            Form2 frm2 = (Form2)Application.OpenForms["Form2"];
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];

            if (frm1.SeldUnit != byte.MaxValue && frm1.SeldSlot != byte.MaxValue)
            {
                LwbUnit lwbUnit;
                byte cnt;
                int odr;
                lwbUnit = frm1.LWBs.Units[frm1.IdxOfUid[frm1.SeldUnit]];
                // Slots of any other type are ignored, as is a call with no unit or slot selected.
                if (lwbUnit.LwbMod[frm1.SeldSlot].type == 22)
                {
                    if (lwbUnit.LwbMod[frm1.SeldSlot].ptm_emp_pow_bxt == 1)
                    {
                        if (boxCmm < 0 || boxCmm > 3)
                            return;
                        bxi = boxCmm;
                    }
                    else if (lwbUnit.LwbMod[frm1.SeldSlot].ptm_emp_pow_bxt == 2)
                    {
                        if (boxRmt < 0 || boxRmt > 3)
                            return;
                        bxi = boxRmt;
                    }
                    else if (lwbUnit.LwbMod[frm1.SeldSlot].ptm_emp_pow_bxt >= 4)
                    {
                        if (boxAud < 0 || boxAud > 3)
                            return;
                        bxi = boxAud;
                    }
                    // odr counts the panels before position bxi whose gain_bxi entry is not
                    // byte.MaxValue, giving the position among the boxes actually present. For
                    // example gain_bxi {5, 255, 7, 8} with bxi 3 counts entries 0 and 2, so odr is
                    // 2.
                    odr = 0;
                    cnt = 0;
                    if (cnt < bxi)
                    {
                        do
                        {
                            if (lwbUnit.LwbMod[frm1.SeldSlot].gain_bxi[cnt] != byte.MaxValue)
                                odr++;
                            cnt++;
                        }
                        while (cnt < bxi);
                    }
                    // A bxi of 0 always selects tree position 0.
                    frm1.SelectBoxInTree(odr);
                }
            }
        }
        /// <summary>
        /// Sets the tooltip for one channel label on the unit picture. lblIdx is split into a slot
        /// and a channel within it, with 8 labels per slot on "LWB-64" units and 4 otherwise. The
        /// route number and group for that channel are read according to the slot's IOTYPE_TBL
        /// class, then turned into tooltip text by Form1.
        /// </summary>
        public static void frm3ShowParamsSupplement(byte lblIdx)
        {
            byte rt2, rtc = default;
            LwbUnit lwbunt;
            byte buf1;
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            string tooltip;

            int rtnum = default;
            byte SPT_CH_1 = new byte();
            int seldUid;
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];

            if (frm1.SeldUnit != byte.MaxValue)
            {
                seldUid = frm1.SeldUnit;
                lwbunt = frm1.LWBs.Units[frm1.IdxOfUid[seldUid]];
                // Unit type "LWB-64" gives 8 labels per slot; any other type string gives 4.
                if (lwbunt.Type == "LWB-64")
                    SPT_CH_1 = 8;
                else
                    SPT_CH_1 = 4;
                // For example on an LWB-64 unit lblIdx 19 gives slot 2 (19 / 8) and channel 3 (19
                // % 8).
                buf1 = (byte)(lblIdx / SPT_CH_1);
                rt2 = (byte)(lblIdx % SPT_CH_1);
                // Class 4 reads the first entry of the channel's 9-entry intcmRtno block, so
                // channel 3 reads index 27. Class 3 counts only for the first half of its channels
                // (rt2 below chnum / 2); it and class 1 read rtno. All remaining cases read rtno
                // but leave the group at 0.
                if (ConstData.IOTYPE_TBL[lwbunt.LwbMod[buf1].type] == 4)
                {
                    rtnum = lwbunt.LwbMod[buf1].intcmRtno[rt2 * 9];
                    rtc = lwbunt.LwbMod[buf1].grp_exslt_dir[rt2];
                }
                else if ((ConstData.IOTYPE_TBL[lwbunt.LwbMod[buf1].type] == 3 &&
                          rt2 < (lwbunt.LwbMod[buf1].chnum >> 1)) ||
                         ConstData.IOTYPE_TBL[lwbunt.LwbMod[buf1].type] == 1)
                {
                    rtnum = lwbunt.LwbMod[buf1].rtno[rt2];
                    rtc = lwbunt.LwbMod[buf1].grp_exslt_dir[rt2];
                }
                else
                {
                    rtnum = lwbunt.LwbMod[buf1].rtno[rt2];
                }

                // In routing display a channel with route 0 gets no tooltip.
                if (rtnum != 0 || frm1.dispParam != (disp_param.DISP_PARAM_ROUTING))
                {
                    // In line-selector display a channel with group 0 gets no tooltip; other
                    // display modes always go on to build one.
                    if (rtc != 0 || frm1.dispParam != (disp_param.DISP_PARAM_LINE_SELECTOR))
                    {
                        // An empty route text falls back to the group text; "err" abandons the
                        // tooltip; any other text is used as it is.
                        tooltip = frm1.strRtLst4Tip(rtnum, false);
                        if (tooltip == "")
                        {
                            tooltip = frm1.strGrpLst4Tip(rtc);
                        }
                        else if (tooltip == "err")
                        {
                            return;
                        }

                        // An empty result after the group fallback leaves the label's tooltip as
                        // it was.
                        if (tooltip != "")
                        {
                            frm3.SetToolTip2lblApp(false, lblIdx, tooltip);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the tooltip for one label on the box pictures of the selected type 22 slot. Labels
        /// come 9 per panel, so lblIdx / 9 is the panel and lblIdx % 9 the item. The box is found
        /// by counting boxes, not by an id: first those of earlier type 22 slots, then the present
        /// panels before this one. Route and group are then read according to the slot's
        /// ptm_emp_pow_bxt.
        /// </summary>
        public static void frm3ShowParamsSupplementBox(byte lblIdx)
        {
            int rtnum2 = default;
            byte rtc2 = default;
            LwbUnit lwbunt;
            byte offset, cnt;

            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            int seldUid;
            byte i;
            string tooltip;
            byte tgBxi;
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];

            // Unlike most readers here, the selection is not checked, so a unit and slot must be
            // selected before this is called.
            seldUid = frm1.SeldUnit;
            lwbunt = frm1.LWBs.Units[frm1.IdxOfUid[seldUid]];
            // tgBxi is read once from the selected slot and decides below which box arrays an item
            // maps to.
            tgBxi = lwbunt.LwbMod[frm1.SeldSlot].ptm_emp_pow_bxt;
            offset = 0;
            cnt = 0;
            // Adds pad_src_trm_nob of every type 22 slot before the selected one, so offset starts
            // at the first box of this slot within lwbunt.Boxes. The walk stops at the selected
            // slot or after Nos slots.
            if (0 < lwbunt.Nos)
            {
                while (cnt != frm1.SeldSlot)
                {
                    if (lwbunt.LwbMod[cnt].type == 22)
                        offset += lwbunt.LwbMod[cnt].pad_src_trm_nob;
                    if (++cnt >= lwbunt.Nos)
                        break;
                }
            }

            cnt = 0;
            i = 0;
            // Walks the 4 panels, counting present ones (gain_bxi not byte.MaxValue) until the
            // label's panel is reached. If that panel is absent or lblIdx / 9 is 4 or more, i ends
            // at 4 and nothing is shown.
            do
            {
                if (lwbunt.LwbMod[frm1.SeldSlot].gain_bxi[i] != byte.MaxValue)
                {
                    if (lblIdx / 9 == i)
                        break;
                    cnt++;
                }
            }
            while (++i < 4);

            if (i != 4)
            {
                offset += cnt;
                // i is reused as the item within the panel, 0 to 8.
                i = (byte)(lblIdx % 9);
                // ptm_emp_pow_bxt 4 or more reads RtNo and Grp at the item directly. Value 1 reads
                // items 0 and 1 from RtNo and later items from IntCmRtNo at 9 × (item - 2). Other
                // values read items from 1 on from IntCmRtNo at 9 × (item - 1) with group Grp[item
                // + 1], and item 0 gets nothing.
                if (tgBxi >= 4)
                {
                    rtnum2 = lwbunt.Boxes[offset].RtNo[i];
                    rtc2 = lwbunt.Boxes[offset].Grp[i];
                }
                else if (tgBxi == 1)
                {
                    if (i > 1)
                        rtnum2 = lwbunt.Boxes[offset].IntCmRtNo[(i - 2) * 9];
                    else rtnum2 = lwbunt.Boxes[offset].RtNo[i];
                    rtc2 = lwbunt.Boxes[offset].Grp[i];
                }
                else if (i != 0)
                {
                    // For example with tgBxi 2 and item 3 the route comes from IntCmRtNo[18] and
                    // the group from Grp[4].
                    rtnum2 = lwbunt.Boxes[offset].IntCmRtNo[
                        i * 9 - 9];
                    rtc2 = lwbunt.Boxes[offset].Grp[i + 1];
                }

                // A label with neither route nor group gets no tooltip; the text follows the same
                // empty, "err" and fallback rules as frm3ShowParamsSupplement.
                if (rtnum2 != 0 || rtc2 != 0)
                {
                    tooltip = frm1.strRtLst4Tip(rtnum2, false);
                    if (tooltip == "")
                    {
                        tooltip = frm1.strGrpLst4Tip(rtc2);
                    }
                    else if (tooltip == "err")
                    {
                        return;
                    }

                    if (tooltip != "")
                    {
                        frm3.SetToolTip2lblApp(true, lblIdx, tooltip);
                    }
                }
            }
        }
        /// <summary>
        /// Forwards to Form1, which owns the picture being copied.
        /// </summary>
        public static void frm3CopyLwbImg2ClipBoard()
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            frm1.CopyLwbImg2ClipBoard();
        }
        /// <summary>
        /// Copies the 4 entries of bxodr into the selected slot's bxodr, but only for a type 22
        /// slot; bxodr must hold at least 4 entries. No changed-marking or device command happens
        /// here.
        /// </summary>
        public static void frm3UpdateBoxOrder(byte[] bxodr)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            LwbUnit unt;
            int seldUid;
            seldUid = frm1.SeldUnit;
            unt = frm1.LWBs.Units[frm1.IdxOfUid[seldUid]];
            if (unt.LwbMod[frm1.SeldSlot].type == 22)
            {
                byte cnt = 0;
                do
                {
                    int i = cnt;
                    unt.LwbMod[frm1.SeldSlot].bxodr[i] = bxodr[i];
                } while (++cnt < 4);
            }
        }
        /// <summary>
        /// Turns a panel number into the box text: gain_bxi maps the panel to a box index, which
        /// Form1.BoxIdStr formats. An absent panel passes byte.MaxValue on to BoxIdStr unchanged.
        /// </summary>
        public static string frm3GetBoxId(byte pnlid)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            byte boxindex;
            int seldUid;
            seldUid = frm1.SeldUnit;
            boxindex = frm1.LWBs.Units[frm1.IdxOfUid[seldUid]].LwbMod[frm1.SeldSlot].gain_bxi[pnlid];
            return frm1.BoxIdStr(boxindex);
        }
        /// <summary>
        /// Switches a box on the selected slot through cmdGpiParamCont and returns its status, or
        /// after success the status of UpdateBoxSwFdrStatus. The panel is mapped to a box index
        /// through gain_bxi.
        /// </summary>
        public static int frm3ClickBtnAppBx(byte pnlid)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            int result = 0;
            LwbUnit lwbunt;
            byte seldbxi, chgbx_onoff;
            int cg;
            cg = frm1.SeldUnit;
            lwbunt = frm1.LWBs.Units[frm1.IdxOfUid[cg]];

            seldbxi = lwbunt.LwbMod[frm1.SeldSlot].gain_bxi[pnlid];

            // Sends 1 when the panel's bit in lmt_err_typ_rmt is clear and 0 when it is set. For
            // example a value of 0b0101 with pnlid 1 finds bit 1 clear and sends 1.
            chgbx_onoff = (byte)(((lwbunt.LwbMod[frm1.SeldSlot].lmt_err_typ_rmt & 1 << pnlid) == 0) ? 1 : 0);

            result = frm1.cmdGpiParamCont(frm1.SeldUnit, frm1.SeldSlot,
                                                                    seldbxi, 0, 2, chgbx_onoff
                                                                );
            // The box status is refreshed only after a successful command; a failed command's code
            // is returned as it is.
            if (result == 1)
            {
                result = frm1.UpdateBoxSwFdrStatus(lwbunt);
            }

            return result;
        }
        /// <summary>
        /// Returns UpdateModParams' status unchanged.
        /// </summary>
        public static int frm3UpdateModule()
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            return frm1.UpdateModParams();
        }
        /// <summary>
        /// Records a routing edit for one channel of the selected module and marks the channel
        /// changed when it differs from the current routing. Types 6, 12 and 13 keep routes in
        /// 9-entry intcm blocks and use the first entry of block ch, so ch 2 uses index 18. All
        /// other types use rtnoT and rtno at ch.
        /// </summary>
        public static void frm3ChangingModRouting(byte ch, int rtno)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            LwbUnit lwbunt;
            byte Type;
            int offset, cnt;

            Form3 frm3 = (Form3)Application.OpenForms["Form3"];
            int seldUid;

            // Without both a unit and a slot selected nothing is stored or marked.
            if (frm1.SeldUnit != byte.MaxValue && frm1.SeldSlot != byte.MaxValue)
            {
                seldUid = frm1.SeldUnit;
                lwbunt = frm1.LWBs.Units[frm1.IdxOfUid[seldUid]];
                Type = lwbunt.LwbMod[frm1.SeldSlot].type;
                switch (Type)
                {
                    case 6:
                    case 12:
                    case 13:
                        offset = (int)(ch * 9);
                        lwbunt.LwbMod[frm1.SeldSlot].intcmRtnoT[offset] = rtno;
                        cnt = lwbunt.LwbMod[frm1.SeldSlot].intcmRtno[offset];
                        break;

                    default:
                        lwbunt.LwbMod[frm1.SeldSlot].rtnoT[ch] = rtno;
                        cnt = lwbunt.LwbMod[frm1.SeldSlot].rtno[ch];
                        break;
                }

                // The colour follows the comparison alone, so typing the old value back clears the
                // mark.
                if (cnt == rtno)
                {
                    frm3.ChangeBackColor(
                        (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_RT_CH, ch, false);
                }
                else
                {
                    frm3.ChangeBackColor(
                        (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_RT_CH, ch, true);
                }
            }
        }
        /// <summary>
        /// Records a listen-route edit for a class 4 module. Channels come in groups of 8; each
        /// group has a 9-entry block whose entry 0 is the one frm3ChangingModRouting uses. Channel
        /// ch therefore maps to (ch &amp; 7) + 9 × (ch &gt;&gt; 3) + 1, so ch 10 maps to 2 + 9 + 1
        /// = 12.
        /// </summary>
        public static void frm3ChangingModLsnRouting(byte ch, int rtno)
        {

            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            LwbUnit lwbunt;
            byte Type, CH_INDEX;
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];
            int curRt = default;
            int seldUid;

            seldUid = frm1.SeldUnit;
            lwbunt = frm1.LWBs.Units[frm1.IdxOfUid[seldUid]];
            Type = lwbunt.LwbMod[frm1.SeldSlot].type;
            // For other classes nothing is stored and curRt stays 0, so only an rtno of 0 shows as
            // unchanged.
            if (ConstData.IOTYPE_TBL[Type] == 4)
            {
                CH_INDEX = (byte)((int)(ch & 7) + (int)((ch >> 3) * 9) + 1);
                lwbunt.LwbMod[frm1.SeldSlot].intcmRtnoT[CH_INDEX] = rtno;
                curRt = lwbunt.LwbMod[frm1.SeldSlot].intcmRtno[CH_INDEX];
            }

            if (curRt == rtno)
            {
                frm3.ChangeBackColor(
                    (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_LS_RT_CH, ch, false);
            }
            else
            {
                frm3.ChangeBackColor(
                    (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_LS_RT_CH, ch, true);
            }
        }
        /// <summary>
        /// Records a group edit for channel ch of the selected module in grp_exslt_dirT and marks
        /// it against grp_exslt_dir. The stored value is grp cut to a byte, while the comparison
        /// uses grp as given.
        /// </summary>
        public static void frm3ChangingModGroup(byte ch, int grp)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            int seldUid;
            seldUid = frm1.SeldUnit;
            LwbUnit lwbunt = frm1.LWBs.Units[frm1.IdxOfUid[seldUid]];

            lwbunt.LwbMod[frm1.SeldSlot].grp_exslt_dirT[ch] = (byte)grp;
            if (lwbunt.LwbMod[frm1.SeldSlot].grp_exslt_dir[ch] == grp)
            {
                ((Form3)Application.OpenForms["Form3"]).ChangeBackColor(
                    (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_GRP_CH, ch, false);
            }
            else
            {
                ((Form3)Application.OpenForms["Form3"]).ChangeBackColor(
                    (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_GRP_CH, ch, true);
            }
        }

        /// <summary>
        /// Applies a microphone parameter change to one channel of the selected module. update is a
        /// bit mask with one bit per channel: byte ch &gt;&gt; 3, bit ch % 8. For example ch 10
        /// gives a 2-byte array with update[1] = 4.
        /// </summary>
        public static void frm3ContMicParamMod(byte param, byte ch)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            byte[] update = default;
            byte uid;

            uint buf, buf2;

            buf = (uint)(ch >> 3);
            update = new byte[buf + 1];
            Array.Clear(update, 0, update.Length);
            buf2 = (uint)(1 << ch % 8);
            update[buf] = (byte)(buf2);

            LwbUnit unit;
            int seldUid;
            seldUid = frm1.SeldUnit;
            uid = frm1.IdxOfUid[seldUid];
            unit = frm1.LWBs.Units[uid];

            // The display update receives the unit's index in Units (uid), not its id, and runs
            // only when ContMicParamMod returns 1.
            if (frm1.ContMicParamMod(param, unit, frm1.SeldSlot, ch) == 1)
                frm1.UpdateMicParamMod(uid, frm1.SeldSlot, param, true, update);
        }
        /// <summary>
        /// Returns Form1.ChangingModGain's answer unchanged.
        /// </summary>
        public static bool frm3ChangingModGain(byte ch, byte gain)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            return frm1.ChangingModGain(ch, gain);
        }
        /// <summary>
        /// Form1 decodes chAndDir; see frm3Chg1dBModCpGain for the same packing used here.
        /// </summary>
        public static void frm3Chg1dBModGain(byte chAndDir)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            frm1.Chg1dBModGain(chAndDir);
        }


        /// <summary>
        /// Records a crosspoint gain edit for types 6, 12 and 13, using the same intcm index as
        /// frm3ChangingModLsnRouting. It returns true only when the value matches the current gain
        /// and is 0. For any other type num stays 0, so a gain of 0 is reported unchanged and true.
        /// </summary>
        public static bool frm3ChangingModCpGain(byte ch, byte gain)
        {
            int num = default;
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            byte Type;
            LwbUnit lwbunt;
            byte CH_INDEX;

            Form3 frm3 = (Form3)Application.OpenForms["Form3"];
            int seldUid;

            seldUid = frm1.SeldUnit;
            lwbunt = frm1.LWBs.Units[frm1.IdxOfUid[seldUid]];
            Type = lwbunt.LwbMod[frm1.SeldSlot].type;
            switch (Type)
            {
                case 6:
                case 12:
                case 13:
                    CH_INDEX = (byte)((int)(ch & 7) + (int)((ch >> 3) * 9) + 1);
                    lwbunt.LwbMod[frm1.SeldSlot].intcmGainT[CH_INDEX] = gain;
                    num = lwbunt.LwbMod[frm1.SeldSlot].intcmGain[CH_INDEX];
                    break;
            }

            if (num == gain)
            {
                frm3.ChangeBackColor(
                    (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_CPGAIN, ch, false);

                // A true result requires both an unchanged value and a gain of 0; a changed value
                // always returns false.
                if (gain == 0)
                    return true;
            }
            else
            {
                frm3.ChangeBackColor(
                    (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_CPGAIN, ch, true);
            }

            return false;

        }
        /// <summary>
        /// Steps the crosspoint gain of one channel by 1 for types 6, 12 and 13 and applies it.
        /// chAndDir packs the channel above bit 0, and bit 0 is the direction, 1 for down. For
        /// example chAndDir 7 is channel 3 going down.
        /// </summary>
        public static void frm3Chg1dBModCpGain(byte chAndDir)
        {
            byte slt;
            LwbUnit unit;
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            byte CH_INDEX;
            byte Type;
            byte CH, cmnum;
            int down;

            int seldUid;
            seldUid = frm1.SeldUnit;
            unit = frm1.LWBs.Units[frm1.IdxOfUid[seldUid]];
            slt = frm1.SeldSlot;
            Type = unit.LwbMod[slt].type;
            // CH is chAndDir without its direction bit.
            CH = (byte)(chAndDir >> 1);
            switch (Type)
            {
                case 6:
                case 12:
                case 13:
                    // Same block index as the other intcm edits: channel 3 becomes 3 + 0 + 1 = 4.
                    CH_INDEX =
                        (byte)((CH & 7) + (CH >> 3) * 9 + 1);
                    cmnum = CH_INDEX;
                    down = chAndDir % 2;

                    // The edited gain is held between 0 and 60; a step past either end leaves it
                    // unchanged but is still applied below.
                    if (down != 0 && unit.LwbMod[slt].intcmGainT[cmnum] != 0)
                        unit.LwbMod[slt].intcmGainT[cmnum] -= 1;
                    else if (down == 0 && unit.LwbMod[slt].intcmGainT[cmnum] != 60)
                        unit.LwbMod[slt].intcmGainT[cmnum] += 1;
                    // The mask has every bit set except the one at CH_INDEX, so index 4 clears
                    // only bit 4.
                    frm1.ApplyIntcmGainChgMod(unit, slt, true, ~(1 << CH_INDEX));
                    break;
            }
        }
        /// <summary>
        /// Stores the edited channel name in nameT and marks it by comparing with name; the
        /// comparison is an exact string match.
        /// </summary>
        public static void frm3ChangingModChName(byte ch, string name)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            LwbUnit lwbunt;
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];
            int seldUid;
            seldUid = frm1.SeldUnit;
            lwbunt = frm1.LWBs.Units[frm1.IdxOfUid[seldUid]];
            lwbunt.LwbMod[frm1.SeldSlot].nameT[ch] = name;
            if (lwbunt.LwbMod[frm1.SeldSlot].name[ch] == name)
            {
                frm3.ChangeBackColor(
                    (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_CHNAME, ch, false);
            }
            else
            {
                frm3.ChangeBackColor(
                    (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_MOD_CHNAME, ch, true);
            }
        }

        // ソース（Sampling Rate Converter）■
        // ADI-MADIモジュール■
        public static void frm3ContSrc(byte param)
        {
            // Sends a rate-converter change for the selected slot and refreshes its display when
            // the command returns 1; the unit index UID is used for the update call.
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            LwbUnit lwbunt;
            byte UID;

            int seldUid;
            seldUid = frm1.SeldUnit;
            UID = frm1.IdxOfUid[seldUid];
            lwbunt = frm1.LWBs.Units[UID];

            // Type 23 slots go through the MADI path with parameter 8, and the param argument is
            // not used there.
            if (lwbunt.LwbMod[frm1.SeldSlot].type == 23)
            {
                if (frm1.ExecuteChgMADI_Params(lwbunt, frm1.SeldSlot, 8) == 1)
                    frm1.UpdateMADI_Params(UID, frm1.SeldSlot, 8);
            }
            else
            {
                if (frm1.ExecuteChgSrcMod(lwbunt, frm1.SeldSlot, param) == 1)
                    frm1.UpdateSrcMod(UID, frm1.SeldSlot);
            }
        }
        /// <summary>
        /// Sends a MADI parameter change for the selected slot and refreshes that parameter's
        /// display only after a result of 1.
        /// </summary>
        public static void frm3ContMADI_Param(byte param)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            byte uid;
            LwbUnit unt;

            int seldUid;
            seldUid = frm1.SeldUnit;
            uid = frm1.IdxOfUid[seldUid];
            unt = frm1.LWBs.Units[uid];

            if (frm1.ExecuteChgMADI_Params(unt, frm1.SeldSlot, param) == 1)
                frm1.UpdateMADI_Params(uid, frm1.SeldSlot, param);
        }

        /// <summary>
        /// Forwards to Form1, which holds the pending module values being applied.
        /// </summary>
        public static void frm3ApplyPushedMod()
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            frm1.ApplyPushedMod();
        }


        /// <summary>
        /// Toggles the level meter to or from a channel and returns the command status, or 1
        /// without sending for a type 24 slot. unitId and slot of 250 mean the current selection;
        /// any other value is used as given.
        /// </summary>
        public static int frm3ChLblClicked(byte unitId, byte slot, byte ch)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            byte slt;
            byte unt;
            unt = unitId == 250 ? frm1.SeldUnit : unitId;
            slt = slot == 250 ? frm1.SeldSlot : slot;
            if (frm1.LWBs.Units[frm1.IdxOfUid[unt]].LwbMod[slt].type == 24)
                return 1;

            int result;
            byte setcmd = default;
            // Clicking the channel already on the meter sends 0, and any other channel sends 1.
            if (frm1.LvlUnit == unt && frm1.LvlSlot == slt && frm1.LvlCh == ch)
                    setcmd = 0;
            else setcmd = 1;

            result = frm1.cmdSetMonChannel(unt, slt, ch, setcmd);

            // Any nonzero status updates the meter selection, with true when a channel was set and
            // false when it was cleared.
            if (result != 0)
            {
                frm1.LvlMeterChSelect(unt, slt, ch, setcmd != 0);
            }

            return result;
        }
        /// <summary>
        /// Highlights the metered channel on Form3 while the "I/O Module" tab shows a selected
        /// slot. The arguments are not read; the meter position comes from Form1.
        /// </summary>
        public static void frm3UpdateLvlCh(byte unitId, byte slot, byte ch)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            byte Ch;
            bool bset = default;
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];
            if (frm1.SeldUnit != byte.MaxValue && frm1.SeldSlot != byte.MaxValue
                                               && frm3.tabControl2.SelectedTab.Text == "I/O Module")
            {
                int seldUid;
                seldUid = frm1.SeldUnit;
                Ch = frm1.LWBs.Units[frm1.IdxOfUid[seldUid]].LwbMod[frm1.SeldSlot].chnum;
                // Type 13 modules show twice the channel count, so chnum 8 is passed as 16.
                if (frm1.LWBs.Units[frm1.IdxOfUid[seldUid]].LwbMod[frm1.SeldSlot].type ==
                    13) Ch <<= 1;
                // bset is true only when the meter's unit and slot match the selection.
                if (frm1.LvlUnit == frm1.SeldUnit && frm1.LvlSlot == frm1.SeldSlot)
                    bset = true;
                else bset = false;
                frm3.IndicateSeldCh(bset, frm1.LvlCh, Ch);
            }
        }

        /// <summary>
        /// Fills srcStr with one source text per channel and returns the channel count, 0 when
        /// nothing applies, or byte.MaxValue when a route text returns "err". Channels come in
        /// 9-entry blocks and entry 0 of each block is skipped, so srcStr needs 8 × count entries.
        /// For example a count of 2 reads indices 1 to 8 and 10 to 17 for 16 strings.
        /// </summary>
        public static byte frm3GetSrcChStrs(string tabStr, string[] srcStr)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            LwbUnit lwbunt;
            CcsBox box;

            byte chnum = 0;
            string srcbuf;
            byte i;
            byte cnt;
            int total;
            int rtno;
            // No selected unit gives 0 with srcStr untouched.
            if (frm1.SeldUnit == byte.MaxValue)
                return 0;
            int seldUid;
            seldUid = frm1.SeldUnit;
            lwbunt = frm1.LWBs.Units[frm1.IdxOfUid[seldUid]];
            // The "Box" tab returns from this branch even when the box type gives no channels;
            // with no box selected it falls through and returns 0, since that tab text fails the
            // next test.
            if (tabStr == "Box" && frm1.SeldBoxIdx != byte.MaxValue)
            {
                box = lwbunt.Boxes[frm1.SeldBoxIdx];
                // Only box types below 4 are listed; others return 0.
                if (box.Type < 4)
                {
                    // The channel count sits in the upper four bits of ChNum, so 0x20 gives 2.
                    chnum = (byte)(box.ChNum >> 4);

                    i = 0;
                    cnt = 0;
                    total = chnum * 9;
                    while (cnt < total)
                    {
                        // Entry 0 of each 9-entry block is not listed; only the 8 after it are.
                        if ((cnt % 9) != 0)
                        {
                            rtno = box.IntCmRtNo[cnt];

                            if (rtno != 0)
                            {
                                srcbuf = frm1.strRtLst4Tip(rtno, true);
                                // "err" leaves the loop early, which the check after the loop
                                // turns into byte.MaxValue; strings written before it stay in
                                // srcStr.
                                if (srcbuf == "err")
                                    break;
                            }
                            else
                            {
                                // Route 0 is shown as the fixed text TextForFrm3[22] instead of
                                // being looked up.
                                srcbuf = ConstData.TextForFrm3[22];
                            }

                            srcStr[i++] = srcbuf;
                        }
                        cnt++;
                    }

                    if (cnt != total)
                        return byte.MaxValue;
                }

                return chnum;
            }

            // Only class 4 modules on the "I/O Module" tab are listed; every other case returns 0.
            if (tabStr == "I/O Module" && frm1.SeldSlot != byte.MaxValue &&
                ConstData.IOTYPE_TBL[lwbunt.LwbMod[frm1.SeldSlot].type] == 4)
            {
                chnum = lwbunt.LwbMod[frm1.SeldSlot].chnum;
                i = 0;
                cnt = 0;
                total = chnum * 9;
                while (cnt < total)
                {
                    if ((cnt % 9) != 0)
                    {
                        rtno = lwbunt.LwbMod[frm1.SeldSlot].intcmRtno[cnt];
                        if (rtno != 0)
                        {
                            srcbuf = frm1.strRtLst4Tip(rtno, true);
                            if (srcbuf == "err")
                                break;
                        }
                        else
                        {
                            srcbuf = ConstData.TextForFrm3[22];
                        }

                        srcStr[i++] = srcbuf;
                    }
                    cnt++;
                }

                if (cnt != total)
                    return byte.MaxValue;
            }

            return chnum;
        }
        /// <summary>
        /// Reports whether the menuPrefCpCpg menu item is checked.
        /// </summary>
        public static bool frm3GetCpCpgStatus()
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            return frm1.menuPrefCpCpg.Checked;
        }
        /// <summary>
        /// Returns Form1's NumOfMADI_Ch as stored.
        /// </summary>
        public static byte frm3GetMADI_ChNum()
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            return frm1.NumOfMADI_Ch;
        }

        /// <summary>
        /// Forwards to Form1, which works out the group list for ch on the selected module.
        /// </summary>
        public static byte frm3GetSeldModGrpMemList(byte ch)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            return frm1.GetSeldModGrpMemList(ch);
        }

        /// <summary>
        /// Hands the value to Form1 for storage; nothing is returned.
        /// </summary>
        public static void frm3RecordVsbp(int vsbp)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            frm1.RecordVsbp(vsbp);
        }

        /// <summary>
        /// Returns UpdateBoxParams' status unchanged.
        /// </summary>
        public static int frm3UpdateBox()
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            return frm1.UpdateBoxParams();
        }
        /// <summary>
        /// Records a box routing edit and marks it against the current value. cbxType 1 uses the
        /// first entry of the channel's 9-entry IntCmRtNo block, 2 uses RtNo at ch + 2, and 0 uses
        /// RtNo at ch. For example cbxType 2 with ch 1 uses index 3; any other cbxType does
        /// nothing.
        /// </summary>
        public static void frm3ChangingBoxRouting(byte ch, int rtno, byte cbxType)
        {
            CcsBox box;
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            int intcmIdx;
            int seldUid;
            int onlineIdx;
            seldUid = frm1.SeldUnit;
            box = frm1.LWBs.Units[frm1.IdxOfUid[seldUid]].Boxes[frm1.SeldBoxIdx];
            switch (cbxType)
            {
                case 1:
                    intcmIdx = ch * 9;
                    box.IntCmRtNoT[intcmIdx] = rtno;
                    if (box.IntCmRtNo[intcmIdx] == rtno)
                        frm3.ChangeBackColor(
                            (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_RT_CH, ch, false);
                    else
                        frm3.ChangeBackColor(
                            (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_RT_CH, ch, true);
                    break;
                case 2:
                    onlineIdx = ch + 2;
                    box.RtNoT[onlineIdx] = rtno;
                    if(box.RtNo[onlineIdx] == rtno)
                        frm3.ChangeBackColor(
                            (byte)Form3.CHANGED_PNL_ITEM_E.BOX_ONLINE_RT_CH, ch, false);
                    else
                        frm3.ChangeBackColor(
                            (byte)Form3.CHANGED_PNL_ITEM_E.BOX_ONLINE_RT_CH, ch, true);
                    break;
                case 0:
                    box.RtNoT[ch] = rtno;
                    if (box.RtNo[ch] == rtno)
                        frm3.ChangeBackColor(
                            (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_BOX_RT_CH, ch, false);
                    else
                        frm3.ChangeBackColor(
                            (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_BOX_RT_CH, ch, true);
                    break;
            }
        }

        /// <summary>
        /// Records a box listen-route edit at (ch &amp; 7) + 9 × (ch &gt;&gt; 3) + 1, the same
        /// mapping as the module version, so ch 9 maps to 11.
        /// </summary>
        public static void frm3ChangingBoxLsnRouting(byte ch, int rtno)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            byte CH_INDEX;

            CcsBox box;

            Form3 frm3 = (Form3)Application.OpenForms["Form3"];

            int seldUid;
            seldUid = frm1.SeldUnit;
            box = frm1.LWBs.Units[frm1.IdxOfUid[seldUid]].Boxes[frm1.SeldBoxIdx];
            CH_INDEX = (byte)((int)(ch & 7) + (int)((ch >> 3) * 9) + 1);
            box.IntCmRtNoT[CH_INDEX] = rtno; //オフライン値にセット

            if (box.IntCmRtNo[CH_INDEX] == rtno)
                frm3.ChangeBackColor(
                    (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_LS_RT_CH, ch, false);
            else
                frm3.ChangeBackColor(
                    (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_LS_RT_CH, ch, true);
        }

        /// <summary>
        /// Records a box group edit: boxCh true uses Grp[ch], false uses Grp[ch + 2] with the
        /// online item colour. The stored value is grp cut to a byte.
        /// </summary>
        public static void frm3ChangingBoxGroup(byte ch, int grp, bool boxCh)
        {
            CcsBox box;

            Form3 frm3 = (Form3)Application.OpenForms["Form3"];
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];

            int seldUid;
            int onlineIdx;
            seldUid = frm1.SeldUnit;
            box = frm1.LWBs.Units[frm1.IdxOfUid[seldUid]].Boxes[frm1.SeldBoxIdx];
            if (boxCh)
            {
                box.GrpT[ch] = (byte)grp;
                if (box.Grp[ch] == grp)
                    frm3.ChangeBackColor(
                        (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_GRP_CH, ch, false);
                else
                    frm3.ChangeBackColor(
                        (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_GRP_CH, ch, true);
            }
            else
            {
                onlineIdx = ch + 2;
                box.GrpT[onlineIdx] = (byte)grp;
                if (box.Grp[onlineIdx] == grp)
                    frm3.ChangeBackColor(
                        (byte)Form3.CHANGED_PNL_ITEM_E.BOX_ONLINE_GRP_CH, ch, false);
                else
                    frm3.ChangeBackColor(
                        (byte)Form3.CHANGED_PNL_ITEM_E.BOX_ONLINE_GRP_CH, ch, true);
            }
        }

        /// <summary>
        /// Sends a microphone parameter change for one channel of the selected box and updates the
        /// box display only when ContMicParamBox returns 1.
        /// </summary>
        public static void frm3ContMicParamBox(byte param, byte ch)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];

            LwbUnit unit;
            CcsBox bunit;
            int seldUid;
            seldUid = frm1.SeldUnit;
            unit = frm1.LWBs.Units[frm1.IdxOfUid[seldUid]];
            bunit = unit.Boxes[frm1.SeldBoxIdx];

            if (frm1.ContMicParamBox(unit, bunit, ch, param) == 1)
                frm1.UpdateParamDisplay_BOX(unit, bunit, param, 0, 0);
        }

        /// <summary>
        /// Records a box gain edit. The value is stored with an offset of 72, and 25 is added first
        /// when Form3.PadAdded is set and the channel's Pad bit is on. For example gain 10 with the
        /// pad on is stored as 35 + 72 = 107.
        /// </summary>
        public static void frm3ChangingBoxGain(byte ch, byte gain)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            CcsBox box;
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];

            int seldUid;
            seldUid = frm1.SeldUnit;
            box = frm1.LWBs.Units[frm1.IdxOfUid[seldUid]].Boxes[frm1.SeldBoxIdx];
            if (frm3.PadAdded && (box.Pad & 1 << ch) != 0)
                gain += 25;
            box.GainT[ch] = (byte)(gain + 72);
            // Removing the offset from the current value before comparing lets the check use the
            // same scale as gain after the pad adjustment.
            if ((byte)(box.Gain[ch] - 72) == gain)
                frm3.ChangeBackColor((byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_GAIN, ch, false);
            else
                frm3.ChangeBackColor((byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_GAIN, ch, true);
        }

        /// <summary>
        /// Steps the gain of one box channel by 1 and applies it. chAndDir packs the channel above
        /// bit 0 and the direction in bit 0, 1 meaning down. The stored value, with its offset of
        /// 72, is held between 101 and 156.
        /// </summary>
        public static void frm3Chg1dBBoxGain(byte chAndDir)
        {
            byte CH_INDEX;
            CcsBox box;
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];

            int down;
            LwbUnit unit;

            int seldUid;
            seldUid = frm1.SeldUnit;
            unit = frm1.LWBs.Units[frm1.IdxOfUid[seldUid]];
            box = unit.Boxes[frm1.SeldBoxIdx];
            CH_INDEX = (byte)(chAndDir >> 1);
            down = chAndDir % 2;
            // A step at either end leaves the value as it is but is still applied below.
            if (down != 0 && box.GainT[CH_INDEX] != 101)
            {
                box.GainT[CH_INDEX] -= 1;
            }
            else if (down == 0 && box.GainT[CH_INDEX] != 156)
            {
                box.GainT[CH_INDEX] += 1;
            }

            // The byte mask clears only the changed channel's bit: channel 2 gives 0xFB, and
            // channel 8 or more gives 0xFF.
            frm1.ApplyMicGainChgBox(unit, box, true, (byte)~(1 << CH_INDEX));
        }

        /// <summary>
        /// Records a box crosspoint gain at index ch directly, not through the 9-entry block
        /// mapping. Like the module version it returns true only when the value is unchanged and 0.
        /// </summary>
        public static bool frm3ChangingBoxCpGain(byte ch, byte gain)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            CcsBox box;
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];

            int seldUid;
            seldUid = frm1.SeldUnit;
            box = frm1.LWBs.Units[frm1.IdxOfUid[seldUid]].Boxes[frm1.SeldBoxIdx];
            box.IntCmGainT[ch] = gain;
            if (box.IntCmGain[ch] == gain)
            {
                frm3.ChangeBackColor((byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_CPGAIN, ch, false);
                if (gain == 0)
                    return true;
            }
            else
            {
                frm3.ChangeBackColor((byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_CPGAIN, ch, true);
            }

            return false;
        }

        /// <summary>
        /// Steps the crosspoint gain of one box channel by 1, held between 0 and 60, and applies it
        /// with a channel mask. chAndDir packs the channel above bit 0 and the direction in bit 0,
        /// 1 meaning down.
        /// </summary>
        public static void frm3Chg1dBBoxCpGain(byte chAndDir)
        {
            byte CH_INDEX;
            int seldUid;
            CcsBox box;
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            int[] update = default;

            update = new int[4];
            // 65535 sets all 16 low bits in each of the 4 words, so no channel is singled out
            // until one is cleared below.
            update[0] =
                update[1] = update[2] = update[3] = 65535;
            int down;
            LwbUnit unit;
            seldUid = frm1.SeldUnit;
            unit = frm1.LWBs.Units[frm1.IdxOfUid[seldUid]];
            box = unit.Boxes[frm1.SeldBoxIdx];
            CH_INDEX = (byte)(chAndDir >> 1);
            down = chAndDir % 2;
            if (down != 0 && box.IntCmGainT[CH_INDEX] != 0)
            {
                box.IntCmGainT[CH_INDEX] -= 1;
            }
            else if (down == 0 && box.IntCmGainT[CH_INDEX] != 60)
            {
                box.IntCmGainT[CH_INDEX] += 1;
            }

            // Word CH_INDEX >> 4, bit CH_INDEX % 16 is cleared: channel 18 sets update[1] to ~(1
            // << 2).
            update[CH_INDEX >> 4] = ~(1 << (CH_INDEX % 16));
            frm1.ApplyIntcmGainChgBox(unit, box, true, update);
        }

        /// <summary>
        /// Renames a box channel and marks it by reading the name back. boxCh true uses index ch;
        /// false uses ch + 2 with the online item colour.
        /// </summary>
        public static void frm3ChangingBoxChName(byte ch, string name, bool boxCh)
        {
            CcsBox box;
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            string chname;
            byte chindex;
            int seldUid;
            seldUid = frm1.SeldUnit;
            box = frm1.LWBs.Units[frm1.IdxOfUid[seldUid]].Boxes[frm1.SeldBoxIdx];
            if (boxCh)
            {
                // name is passed by ref, so the comparison uses its value after RenameBox returns.
                box.RenameBox(ch, ref name, 0);
                chname = box.ReadBoxName(ch);
                if (chname == name)
                    frm3.ChangeBackColor(
                        (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_CH_NAME, ch, false);
                else
                    frm3.ChangeBackColor(
                        (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_BOX_CH_NAME, ch, true);
            }
            else
            {
                chindex = (byte)(ch + 2);
                box.RenameBox(chindex, ref name, 0);
                chname = box.ReadBoxName(chindex);
                if (chname == name)
                    frm3.ChangeBackColor(
                        (byte)Form3.CHANGED_PNL_ITEM_E.BOX_ONLINE_CH_NAME, ch, false);
                else
                    frm3.ChangeBackColor(
                        (byte)Form3.CHANGED_PNL_ITEM_E.BOX_ONLINE_CH_NAME, ch, true);
            }
        }
        /// <summary>
        /// Forwards to Form1, which holds the pending box values being applied.
        /// </summary>
        public static void frm3ApplyPushedBox()
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            frm1.ApplyPushedBox();
        }
        /// <summary>
        /// Forwards to Form1, which works out the group list for ch on the selected box.
        /// </summary>
        public static byte frm3GetSeldBoxGrpMemList(byte ch)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            return frm1.GetSeldBoxGrpMemList(ch);
        }

        /// <summary>
        /// Refreshes Form3's system panel: clock settings when updClk is set, serial format when
        /// updSer is set. Returns ReadSerialSetting's status, or 0 when updSer is false.
        /// </summary>
        public static int frm3UpdateSystemParams(bool updSer, bool updClk)
        {
            byte serialfmt = default;
            int buf = default;
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            byte cnt;
            byte ch;
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];
            LwbUnit lwbunt;

            if (updClk)
            {
                frm1.RdExtraSts();
                frm1.RdClkSts();

                // Clears the master unit choice first, so it stays at -1 when no unit's Id matches
                // ClkMstrUnit.
                frm3.SetTextOfCbxSysCmr(-1);
                cnt = 0;
                while (cnt < frm1.LWBs.uNum)
                {
                    if (frm1.LWBs.Units[cnt].Id == frm1.sysParams.ClkMstrUnit)
                    {
                        frm3.SetTextOfCbxSysCmr(cnt);
                        break;
                    }
                    cnt++;
                }
                // sysParams is read after RdClkSts, so the clock source and rate shown are the
                // freshly read ones.
                Form1.SystemInfo st = frm1.sysParams;
                frm3.SetFsAndClkSrc(st.ClkSrc, st.Fs);
                frm3.resetCheckBoxChecked();
            }

            if (updSer)
            {
                byte mfgProgVer = 0;
                cnt = 0;
                // mfgProgVer gets bit 1 for any unit with Fver below 21 and bit 2 for any unit at
                // 21 or above, so 3 means both are present.
                if (0 < frm1.LWBs.uNum)
                {
                    do
                    {
                        if (frm1.LWBs.Units[cnt].Fver < 21)
                            mfgProgVer |= 1;
                        else mfgProgVer |= 2;
                        cnt++;
                    }
                    while (cnt < frm1.LWBs.uNum);
                }

                buf = frm1.ReadSerialSetting();
                if (buf == 1)
                {
                    ch = 0;
                    if (0 < frm1.LWBs.uNum)
                    {
                        do
                        {
                            lwbunt = frm1.LWBs.Units[ch];
                            // The first unit's upper serial nibble sets the reference and later
                            // units are compared with it.
                            if (ch == 0)
                            {
                                serialfmt = (byte)(lwbunt.Serial >> 4);
                            }
                            else
                            {
                                if (serialfmt != (lwbunt.Serial >> 4))
                                    break;
                            }

                            ch++;
                        }
                        while (ch < frm1.LWBs.uNum);
                    }

                    // A shared nibble is passed on; a mismatch leaves ch below uNum and gives
                    // byte.MaxValue. For example serials 0x31 and 0x30 give 3, while 0x31 and 0x21
                    // give byte.MaxValue. With no units the default 0 is passed.
                    serialfmt = ch == frm1.LWBs.uNum ? serialfmt : byte.MaxValue;

                    frm3.updateSerialFmtRdb(serialfmt, mfgProgVer, frm1.Mode,
                        frm1.FirmwareVersion(byte.MaxValue, frm1.sysParams.PcConnectedUnit), frm1.ads.SverMaj);
                }
            }

            return buf;
        }

        /// <summary>
        /// Applies a new clock master, source and sampling rate and returns the status, or 0 after
        /// a warning. A master index of -1, a source of 4 or a rate value of 2 is refused with
        /// warning 25.
        /// </summary>
        public static int frm3ChangeClockSetting(int mstrUidx, byte clkSrc, byte fs)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            int result;
            byte FsUpdated = default;
            int buf = default;
            bool FSR;
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];
            result = 0;

            if (mstrUidx != -1 && clkSrc != 4 && fs != 2)
            {
                // The values go into sysParams_tmp; SetTmpClkSettingsActually then sends them.
                frm1.sysParams_tmp.ClkMstrUnit = frm1.LWBs.Units[mstrUidx].Id;
                frm1.sysParams_tmp.ClkSrc = clkSrc;
                frm1.sysParams_tmp.Fs = fs;

                // Compared before sending, so FSR records whether a new rate was requested.
                FSR = frm1.sysParams.Fs != fs;

                // Waits here until MainBusy is false, then holds it until the end of this branch.
                while (frm1.MainBusy)
                {
                }

                frm1.MainBusy = true;
                result = frm1.SetTmpClkSettingsActually(frm1.sysParams.LoopConnection, true, ref FsUpdated);
                // Lists are rebuilt only after success in Mode 0 with a changed rate.
                if (result == 1 && frm1.Mode == 0 && FSR)
                {
                    // A selected type 23 slot on the "I/O Module" tab has its parameters re-read
                    // as well.
                    if (frm3.tabControl2.SelectedTab.Text == "I/O Module" && frm1.SeldSlot != byte.MaxValue)
                    {
                        int seldUid;
                        seldUid = frm1.SeldUnit;
                        if (frm1.LWBs.Units[frm1.IdxOfUid[seldUid]].LwbMod[frm1.SeldSlot].type ==
                            23
                        )
                            frm1.UpdateModParams();
                    }

                    frm1.RestructRtGrpUserList(frm1.LWBs, false, true, ref buf);
                    frm1.UpdateRoutingListView(true);
                    frm1.UpdateChannelList(true, false);
                }

                // Cleared on every path through this branch, whether the command succeeded or not.
                frm1.MainBusy = false;
            }
            else
            {
                frm1.ShowWarningDialog(ConstData.WarMsgs[25], 1, 1, false);
                result = 0;
            }

            return result;
        }

        /// <summary>
        /// Deletes routings and returns the command status, or 0 when the user cancels or a save
        /// fails. Unsaved settings lead to a prompt first, unless menuPrefABup is checked. target
        /// byte.MaxValue deletes only group numbers; any other value deletes the routings for that
        /// target.
        /// </summary>
        public static int frm3DelAllRoutings(byte target)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            int result;
            string message=null;

            if (!frm1.menuPrefABup.Checked)
            {
                // The prompt shows when there is no file name or the settings changed since the
                // last save; with no file name the text omits the file.
                if (frm1.Filename == "" || frm1.set_changed)
                {
                    if (frm1.Filename == "")
                        message = ConstData.WarMsgs[7] + ConstData.WarMsgs[20];
                    else if (frm1.set_changed)
                        message =
                            ConstData.WarMsgs[6] + ConstData.WarMsgs[7] +
                            ConstData.WarMsgs[19] + "\r'" + frm1.Filename + "'";
                    DialogResult dgres = frm1.ShowWarningDialog(
                        message, 4, 1, true);
                    // Cancel stops with 0, Yes saves first and stops with 0 if the save fails, and
                    // any other answer goes on without saving.
                    if (dgres == DialogResult.Cancel)
                        return 0;
                    if (dgres == DialogResult.Yes)
                    {
                        if (frm1.SaveFileClick(false, true) != 1)
                            return 0;
                    }
                }
            }

            // A backup save is made before deleting, whether or not the prompt appeared.
            frm1.SaveFileAuto(true, false);

            if (target == byte.MaxValue)
                result = frm1.CmdDelOnlyAllGrpNos();
            else result = frm1.CmdDelAllRoutings(target);
            // Only a successful full routing delete resets the file name and changed flag;
            // deleting only group numbers keeps them.
            if (result == 1)
                if (target != byte.MaxValue)
                    frm1.ResetFileNameAndChanged();
            return result;
        }
        /// <summary>
        /// Resets all channel parameters for target and returns the command status. It uses the
        /// same save prompt as frm3DelAllRoutings, but only when needMsg is set; the backup save
        /// runs only when bakup is set. A result of 1 resets the file name and changed flag for any
        /// target.
        /// </summary>
        public static int frm3InitAllChParams(byte target, bool needMsg, bool bakup)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            string message=null;
            int result;
            if (!frm1.menuPrefABup.Checked && needMsg)
            {
                if (frm1.Filename == "" || frm1.set_changed)
                {
                    if (frm1.Filename == "")
                        message = ConstData.WarMsgs[7] + ConstData.WarMsgs[20];
                    else if (frm1.set_changed)
                        message =
                            ConstData.WarMsgs[6] + ConstData.WarMsgs[7] +
                            ConstData.WarMsgs[19] + "\r'" + frm1.Filename + "'";
                    DialogResult dgres = frm1.ShowWarningDialog(
                        message, 4, 1, true);
                    if (dgres == DialogResult.Cancel)
                        return 0;
                    if (dgres == DialogResult.Yes)
                    {
                        if (frm1.SaveFileClick(false, true) != 1)
                            return 0;
                    }
                }
            }

            if (bakup)
                frm1.SaveFileAuto(true, false);

            result = frm1.CmdInitAllChParams(target);
            if (result == 1)
                frm1.ResetFileNameAndChanged();
            return result;
        }

        /// <summary>
        /// Returns Form1.InitNames' status unchanged.
        /// </summary>
        public static int frm3InitNames(byte target, string tabName)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            return frm1.InitNames(target, tabName);
        }

        /// <summary>
        /// Sets the serial format fmt, re-reads the setting and posts the outcome to Form4. The
        /// result is the first failing status, or 1 when both steps succeed.
        /// </summary>
        public static int frm3ChgSerialFormat(byte fmt, int trg_uidx)
        {
            int result;
            Cursor cursOldRef=null;
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];
            Form4 f4 = (Form4)Application.OpenForms["Form4"];
            cursOldRef = null;
            bool waitCurSet=frm1.SetOrBackWaitCursor(true, ref cursOldRef);
            int chk_uidx;
            // The PC-connected unit's firmware decides the third argument: below 330 it is
            // trg_uidx, from 330 on it is 0.
            if (frm1.FirmwareVersion(byte.MaxValue, frm1.sysParams.PcConnectedUnit) < 330)
                chk_uidx = trg_uidx;
            else chk_uidx = 0;

            result = frm1.cmdSetSerialFormat(fmt, byte.MaxValue, chk_uidx);
            if (result == 1)
                result = frm1.ReadSerialSetting();
            // The cursor is restored before the status line is posted, whatever the result.
            if (waitCurSet)
                frm1.SetOrBackWaitCursor(false, ref cursOldRef);
            // Success posts message 37 with the format text on Whitesmoke; any failure posts
            // message 39 on OrangeRed.
            if (result == 1)
            {
                f4.AddStatusComment(ConstData.CurrStsStrs[37] + ": " + frm3.SerialFormatText(fmt),
                    (byte)17, "Whitesmoke", false);
            }
            else
            {
                f4.AddStatusComment(ConstData.CurrStsStrs[39],
                    (byte)17, "OrangeRed", false);
            }

            return result;
        }

        /// <summary>
        /// Rebuilds the routing, channel and group views under a wait cursor, which is restored
        /// only if this call set it.
        /// </summary>
        public static void frm3InitializeRoutingList()
        {
            Cursor cursOldRef=null;
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            cursOldRef = null;
            bool waitCurSet=frm1.SetOrBackWaitCursor(true, ref cursOldRef);
            frm1.UpdateRoutingListView(true);
            frm1.UpdateChannelList(false, false);
            frm1.UpdateGrpGridView(byte.MaxValue);
            if (waitCurSet)
                frm1.SetOrBackWaitCursor(false, ref cursOldRef);
        }

        /// <summary>
        /// True only when SysSts is 3 and polling is running.
        /// </summary>
        public static bool frm3DoUpdateOpticLines()
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            if (frm1.SysSts == 3 && frm1.StopPolling == false)
                return true;
            else return false;
        }

        /// <summary>
        /// Returns Form1.ShowWarningDialog's result; btn and icon are passed through unchanged.
        /// </summary>
        public static DialogResult frm3ShowWarDialog(string msg, byte btn, byte icon, bool busyChk)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            return frm1.ShowWarningDialog(msg, btn, icon, busyChk);
        }
        /// <summary>
        /// Returns Form1's answer for version ver unchanged.
        /// </summary>
        public static bool frm3ChkAllUnitsVerNew(int ver)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            return frm1.ChkAllUnitsVersionNew(ver);
        }

        /// <summary>
        /// Returns RefreshMicRemoteDisp's status unchanged.
        /// </summary>
        public static int frm3RefreshMicRemoteDisp()
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            return frm1.RefreshMicRemoteDisp();
        }
        /// <summary>
        /// Refreshes Form3's unit list: name, serial, E2 mask, status and key lock for each unit.
        /// It returns the first failing read status, 129 after a mixed-setting warning, and
        /// otherwise 1.
        /// </summary>
        public static int frm3UpdateUnitStatus()
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            byte possible_bit_field = default;
            LwbUnit unt;
            byte cnt;
            int result;
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];

            bool e2m_panel_set;
            // The E2 mask panel is shown only outside Mode 0 and while menuPrefE2m is checked.
            if (frm1.Mode == 0)
                e2m_panel_set = false;
            else e2m_panel_set = frm1.menuPrefE2m.Checked;
            frm3.ShowHideE2MaskSetting(e2m_panel_set, frm1.LWBs.uNum);

            result = frm1.ReadSerialSetting();

            if (result == 1)
            {
                // The E2 mask read and the display loop run only after the serial read returns 1.
                result = frm1.ReadE2MaskSetting();
                if (result == 1)
                {
                    cnt = 0;
                    possible_bit_field = 0;
                    if (0 < frm1.LWBs.uNum)
                    {
                        do
                        {
                            unt = frm1.LWBs.Units[cnt];
                            // Adding 252 in a byte wraps, so ser4 is 2 or less exactly when the
                            // upper serial nibble is 4, 5 or 6 (4 + 252 = 256 becomes 0).
                            byte ser4 = (byte)((unt.Serial >> 4) + 252);
                            // Those nibbles add bit 1 for Fver below 21 or bit 2 otherwise. Other
                            // nibbles add bit 4 only when the serial's low bit is set.
                            if (ser4 <= 2)
                            {
                                if (unt.Fver < 21)
                                    possible_bit_field |= 1;
                                else possible_bit_field |= 2;
                            }
                            else if ((unt.Serial & 1) != 0)
                                possible_bit_field |= 4;

                            frm3.updateSerialSet_UnitName(cnt, unt.Name, unt.Serial, frm1.Mode, unt.Fver);

                            frm3.updateE2MaskSetting(cnt, unt.E2Mask);
                            Form1.SystemInfo s = frm1.sysParams;
                            // The unit whose Id equals PcConnectedUnit is flagged for Form3.
                            frm3.updateUnitStsDisplay(cnt, unt.Id, unt.Id == s.PcConnectedUnit, frm1.Mode);
                            frm3.updateKeyLockStsDisplay(cnt, unt.Lock);
                        }
                        while (++cnt < frm1.LWBs.uNum);

                        // Only 3, 5 or 6, exactly two of the three kinds, raise the warning.
                        if (possible_bit_field == 3 ||
                            possible_bit_field == 5 ||
                            possible_bit_field == 6)
                        {
                            // 注意喚起のメッセージ
                            frm1.ShowWarningDialog(
                                ConstData.WarMsgs[62] + "\r\r" +
                                ConstData.WarMsgs[8] + ConstData.WarMsgs[61],
                                1, 1,
                                false
                            );
                            result = 129;
                        }
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Records a unit name edit in NameT and marks it against Name. uidx is an index into
        /// Units, not a unit id.
        /// </summary>
        public static void frm3ChangingUnitName(byte uidx, string name)
        {
            Form3 frm3;
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            frm3 = (Form3)Application.OpenForms["Form3"];
            frm1.LWBs.Units[uidx].NameT = name;
            if (frm1.LWBs.Units[uidx].Name == name)
            {
                frm3.ChangeBackColor(
                    (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_UNIT_NAME, uidx, false);
            }
            else
            {
                frm3.ChangeBackColor(
                    (byte)Form3.CHANGED_PNL_ITEM_E.CHG_PNL_UNIT_NAME, uidx, true);
            }
        }

        /// <summary>
        /// Sends pending unit changes in a fixed order: names, serial format, then outside Mode 0
        /// the per-unit serial groups, E2 masks and key locks. Each later step is skipped or
        /// returns as soon as a step fails. serFmts needs 17 entries, since entry 16 receives a bit
        /// per unit whose format changed, and e2Masks needs at least 16.
        /// </summary>
        public static int frm3ExecuteChangeUnitStatus(byte serUidx, byte[] serFmts, int lockBits, byte[] e2Masks,  ref bool unChg, bool arcNew)
        {
            int result;
            int uidBits = default;
            int[] keylkgrp = new int[6];
            byte unitCnt = default, bitfld;
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            byte cnt;
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];

            byte sernew;
            LwbUnit unit;
            byte e2_set;
            LwbUnit lwbunt;

            LwbUnit unit1;
            int chgbitserial, chgbitslock;
            byte chk_bit;
            LwbUnit unit2;
            byte set_bit;
            byte[] serbuf = new byte
               [16];

            for (cnt = 0; cnt < 16; cnt++)
                serbuf[cnt] = e2Masks[cnt];
            // 65535 is passed as the first argument; unChg is filled by Form1.
            result = frm1.ExecuteChangeUnitName(65535, ref unChg);

            if (result == 1)
            {
                // Stops at the first unit that either is serUidx with its serial low bit clear or
                // has that bit set; reaching uNum means no such unit.
                for (cnt = 0; cnt < frm1.LWBs.uNum; cnt++)
                {
                    lwbunt = frm1.LWBs.Units[cnt];
                    if (cnt == serUidx && (lwbunt.Serial & 1) == 0
                                            || (lwbunt.Serial & 1) != 0
                    )
                        break;
                }

                // With such a unit and arcNew false, serUidx byte.MaxValue shows warning 22 and
                // sends nothing; any other serUidx sends format 0 to that unit's Id.
                if (cnt != (int)frm1.LWBs.uNum && !arcNew)
                {
                    if (serUidx == byte.MaxValue)
                        frm1.ShowWarningDialog(ConstData.WarMsgs[22], 1, 2, true);
                    else
                    {
                        unit = frm1.LWBs.Units[serUidx];
                        result = frm1.cmdSetSerialFormat(0, unit.Id, 0);
                    }
                }
                else if (serUidx == byte.MaxValue && arcNew)
                {
                    // Reached when serUidx is byte.MaxValue and arcNew is set, or when no such
                    // unit was found and serUidx is byte.MaxValue with arcNew set; format 0 is
                    // sent with 238 as the unit argument.
                    result = frm1.cmdSetSerialFormat(0, 238, 0);
                }
            }

            // Per-unit formats are sent only from firmware 330, outside Mode 0, and after the
            // earlier steps succeeded.
            if (330 <= frm1.FirmwareVersion(byte.MaxValue, frm1.sysParams.PcConnectedUnit) &&
                frm1.Mode != 0 && result == 1)
            {
                Array.Clear(keylkgrp, 0, keylkgrp.Length);
                cnt = 0;
                serFmts[16] = 0;
                if (0 < frm1.LWBs.uNum)
                {
                    do
                    {
                        unit1 = frm1.LWBs.Units[cnt];
                        // A unit needs a change when its upper serial nibble differs from serFmts
                        // at its index.
                        sernew = (byte)(unit1.Serial >> 4);
                        if (sernew != serFmts[cnt])
                        {
                            // The wanted format becomes a group index, 0 to 5 given keylkgrp's
                            // size, and the unit's Id bit joins that group. For example units with
                            // Ids 1 and 3 in group 2 give keylkgrp[2] = 0b1010.
                            chgbitserial = frm3.CnvtSerData2CbxIdx(serFmts[cnt], unit1.Fver);
                            keylkgrp[chgbitserial] |=
                                1 << (unit1.Id);
                            serFmts[16] |= (byte)(1 << cnt);
                        }

                        cnt++;
                    }
                    while (cnt < frm1.LWBs.uNum);
                }

                // One command per non-empty group, in group order, stopping at the first failure.
                cnt = 0;
                do
                {
                    int grpBits;
                    grpBits = keylkgrp[cnt];
                    if (grpBits != 0)
                    {
                        result = frm1.cmdSetSerialFormat(cnt, byte.MaxValue, grpBits);
                        if (result != 1)
                            break;
                    }

                    cnt++;
                }
                while (cnt < 6);
            }

            // Mode 0 ends here with the result of the name and serial steps.
            if (frm1.Mode != 0)
            {
                if (result != 1)
                    return result;
                cnt = 0;
                if (0 < frm1.LWBs.uNum)
                {
                    do
                    {
                        lwbunt = frm1.LWBs.Units[cnt];
                        e2_set = e2Masks[cnt];
                        // Only units whose mask differs are written; after each success the masks
                        // are re-read and the unit's 7 checkboxes, from index 7 × unit index, lose
                        // their changed colour.
                        if (lwbunt.E2Mask != e2_set)
                        {
                            result = frm1.cmdWrE2Mask(lwbunt.Id, e2_set);

                            if (result == 1)
                            {
                                frm1.ReadE2MaskSetting();

                                bitfld = 0;
                                do
                                {
                                    frm3.ChangeBackColorOfChkBox(true, (byte)(bitfld + cnt * 7), false);
                                }
                                while (++bitfld < 7);
                            }
                            else break;
                        }
                    }
                    while (++cnt < frm1.LWBs.uNum);

                    if (result != 1)
                        return result;
                }

                // Reused as a bit mask: units to lock, by Id. chgbitslock collects units to
                // unlock.
                chgbitserial = 0;
                chgbitslock = 0;
                cnt = 0;

                if (0 < frm1.LWBs.uNum)
                {
                    do
                    {
                        unit2 = frm1.LWBs.Units[cnt];
                        // lockBits is indexed by unit position. A set bit on an unlocked unit asks
                        // for a lock, a clear bit on a locked unit asks for an unlock, and
                        // matching units are left out.
                        if ((1 << cnt & lockBits) != 0)
                        {
                            if (!unit2.Lock)
                                chgbitserial |= 1 << (unit2.Id);
                        }
                        else
                        {
                            if (unit2.Lock) chgbitslock |= 1 << (unit2.Id);
                        }
                    }
                    while (++cnt < frm1.LWBs.uNum);
                    if (chgbitserial != 0)
                    {
                        // Locks are sent with 1 and unlocks with 0; a failure returns at once.
                        // Afterwards the changed colour is cleared on lock checkboxes 0 to 15
                        // wherever the mask has a bit.
                        result = frm1.cmdWrKeyLock(1, chgbitserial);
                        if (result != 1) return result;
                        chk_bit = 0;
                        do
                        {
                            if ((1 << chk_bit & chgbitserial) != 0)
                                frm3.ChangeBackColorOfChkBox(false, chk_bit, false);
                        }
                        while (++chk_bit < 16);
                    }

                    if (chgbitslock != 0)
                    {
                        result = frm1.cmdWrKeyLock(0, chgbitslock);
                        if (result != 1) return result;
                        set_bit = 0;
                        do
                        {
                            if ((1 << set_bit & chgbitslock) != 0)
                                frm3.ChangeBackColorOfChkBox(false, set_bit, false);
                        }
                        while (++set_bit < 16);
                    }
                }

                // System status is re-read only when a lock state was sent.
                if ((chgbitslock | chgbitserial) != 0)
                    result = frm1.RdSysSts(0, ref unitCnt, ref uidBits);
            }

            return result;
        }

        /// <summary>
        /// Colours a unit checkbox as changed when its state differs from the unit's stored value.
        /// With LkE2 set, idx packs unit idx / 7 and E2Mask bit 0x40 &gt;&gt; (idx % 7); for
        /// example idx 9 is unit 1, bit 0x10. Otherwise idx is the unit index and Lock is compared.
        /// </summary>
        public static void frm3UntChkBoxChanged(bool LkE2, byte idx, bool @checked)
        {
            bool chg;
            LwbUnit unit;
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];

            if (LkE2)
            {
                unit = frm1.LWBs.Units[idx / 7];
                // A box is unchanged when it is checked exactly while the bit is clear; a set bit
                // with the box checked shows as changed.
                if ((unit.E2Mask & (0x40 >> idx % 7)) != 0)
                    chg = @checked;
                else
                    chg = !@checked;
                frm3.ChangeBackColorOfChkBox(LkE2, idx, chg);
            }
            else
            {
                unit = frm1.LWBs.Units[idx];
                // The XOR is true only when the checkbox and the unit's Lock differ.
                chg = unit.Lock ^ @checked;
                frm3.ChangeBackColorOfChkBox(false, idx, chg);
            }
        }

        /// <summary>
        /// Returns the whole serial byte; other methods here use its upper nibble as the format and
        /// bit 0 as a flag.
        /// </summary>
        public static byte frm3GetSerialFormat(byte uidx)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            return frm1.LWBs.Units[uidx].Serial;
        }
        /// <summary>
        /// uid is a unit id, mapped through IdxOfUid to pick the unit's node in Form2's tree.
        /// </summary>
        public static void frm3SelectUnitonTpg(byte uid)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            Form2 frm2 = (Form2)Application.OpenForms["Form2"];
            frm2.treeView1.SelectedNode = frm1.lwbTreeUnit[frm1.IdxOfUid[uid]];
        }

        /// <summary>
        /// Redraws the topology map from Form1's unit map and loop setting, passing null as the
        /// second argument and true as the last.
        /// </summary>
        public static void frm3ResetUnitPos()
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];

            frm3.UpdateTopologyMap(frm1.unitTplgyMap, null, frm1.sysParams.LoopConnection, true);
        }

        /// <summary>
        /// Returns the stored arrow value for idx, or 0 when Form1 is not open or no map exists
        /// yet; idx must be within the map.
        /// </summary>
        public static byte frm3GetArrowDirection(byte idx)
        {
            byte[] arrowsMap;
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];

            if (frm1 == null)
                return 0;

            arrowsMap = frm1.arrowsDirMap;
            if (arrowsMap == null)
                return 0;

            return arrowsMap[idx];
        }
    }
}
