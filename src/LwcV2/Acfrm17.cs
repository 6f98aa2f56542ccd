/*
 * Static relay methods for a second window (Form7), giving it access to the main form's routing
 * data, channel names, groups and status messages. Each method looks up the forms it needs by name
 * in Application.OpenForms at call time, so those forms must already be open. Most methods take a
 * combined slot value: below 20 is a module slot, and 20 or more is a box id offset by 20. The
 * methods strip that offset and call the matching module or box method on Form1. Results come back
 * through return values and ref parameters.
 */
using System;
using System.Windows.Forms; // usage of Cursors, enumerable class and structure of Control.
using System.Drawing; // usage of Image class: copying of Image
using System.Collections.Generic; //for using List class

namespace LwcV2
{
    public class Acfrm17
    {
        //..........................
        // fuctions that relay access from Form7 to some members (fields, methods, properties) of Form1 class.
        //..........................

        // from Form7()
        public static int frm7DragDropRouting(int code, int rtno, ref int rtn_data, ref string[] getStr)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            int intTpm1 = code / 20000000;
            byte unit = (byte)intTpm1;

            int intTpm2 = code - (intTpm1 * 20000000);
            int intTpm3 = intTpm2 / 200000;
            byte sltbx_or_modtype = (byte)intTpm3;

            intTpm2 = (intTpm3 * (-200000)) + intTpm2;
            intTpm3 = (intTpm2) / 200;
            // The channel is the remainder modulo 200, so any multiple of 200 left after removing
            // the slot part is dropped.
            byte ch = (byte)(intTpm2 - (intTpm3 * 200));

            int ret = 0;
            if (sltbx_or_modtype < 20) // for Module
            {
                ret = frm1.DragDropRoutingMod(unit, sltbx_or_modtype, ch, rtno, ref rtn_data, ref getStr);
            }
            else //for Box
            {
                byte sltBx = (byte)(sltbx_or_modtype - 20);
                ret = frm1.DragDropRoutingBox(unit, sltBx, ch, rtno, ref rtn_data, ref getStr);
            }
            return ret;
        }

        // from Form7()
        public static int frm7ChkInOut(byte uid, byte slt_bx, byte ch)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];

            LwbUnit lwbUnit = frm1.LWBs.Units[frm1.IdxOfUid[uid]];
            CcsBox box;
            byte io_type = 0, warning = 0;

            int val;
            if (slt_bx < 20) // for Module
            {
                val = frm1.ChkInOutMod(lwbUnit, slt_bx, ch, ref io_type, ref warning);
            }
            else
            { // for Box
                byte sltBx = (byte)(slt_bx - 20);

                // A box id is not an index into Boxes, so IdxOfBox converts it to one.
                box = lwbUnit.Boxes[frm1.IdxOfBox(lwbUnit, sltBx)];
                val = frm1.ChkInOutBox(box, ch, ref io_type, ref warning);
            }
            return val;
        }

        // from Form7()
        public static void frm7GetSltBxIDandType(byte uid, string strSltBx, ref byte slt_bx, ref byte type, ref byte chnum, ref byte ver_rev)
        {
            LwbUnit lwbUnit;
            CcsBox box;

            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            lwbUnit = frm1.LWBs.Units[frm1.IdxOfUid[uid]];

            // BxSltIDStr2UChar converts the label's first character to a number; for modules, 10
            // is subtracted below to get the slot index.
            int sltBxByte = frm1.BxSltIDStr2UChar(strSltBx.Substring(0, 1), lwbUnit.Nos);
            slt_bx = (byte)sltBxByte;

            string exStrSltBx = strSltBx.Substring(3, strSltBx.Length - 3);
            byte boxFlag = 0;
            byte boxType = frm1.BoxStr2BxType(exStrSltBx, ref boxFlag);
            type = (byte)boxType;

            // A box type of 255 means the type text is not a box name, so the label is treated as
            // a module.
            if (boxType == (byte)255) // for module
            {
                type = 0;
                // When the name is not found in MOD_STR, type ends up equal to MOD_STR.Length.
                for (; type < ConstData.MOD_STR.Length; type++) if (ConstData.MOD_STR[type] == exStrSltBx) break;

                int slt_mod = ((int)sltBxByte) - 10;
                slt_bx = (byte)slt_mod;

                chnum = lwbUnit.LwbMod[slt_mod].chnum;
                ver_rev = lwbUnit.LwbMod[slt_bx].ver;
            }
            else
            {
                // Box results are returned with the 20 offset added, so callers can tell them
                // apart from module slots.
                slt_bx = (byte)(sltBxByte + 20);
                box = lwbUnit.Boxes[frm1.IdxOfBox(lwbUnit, (byte)sltBxByte)];

                chnum = box.ChNum;
                ver_rev = box.Rev;
            }
        }

        //from Form7() & Form3()
        public static string frm7RdWrNameOfRtNo(string name, int rtno,  bool wr)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            if (wr == true) frm1.RtLst.Rtgs[rtno - 1].Name = name;

            return frm1.RtLst.Rtgs[rtno - 1].Name;
        }

        // from Form7()
        public static void frm7DisconnectChByDAD(byte uid, byte slt_bx, byte ch, byte subch, byte mbType, bool ioType)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            if (slt_bx < 20) frm1.DisconnectChByDADMod(uid, slt_bx, ch, subch, mbType, ioType);
            else frm1.DisconnectChByDADBox(uid, (byte)(slt_bx - 20), ch, subch, mbType, ioType);
        }

        // from Form7()-->frm17.cs
        public static void frm7DelNameOfRtNo(int rtno_plus1)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            frm1.DelNameOfRtNo(rtno_plus1);
        }

        // from Form7()->frm17.cs
        public static byte frm7GetCurrGrpNo(byte uid, byte slt_bx, byte ch, byte mbType, ref byte grpT)
        {
            byte grp;
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];

            if (slt_bx < 20) grp = frm1.CurrGrpMod(uid, slt_bx, ch, mbType, ref grpT);
            else grp = frm1.CurrGrpBox(uid, (byte)(slt_bx - 20), ch, mbType, ref grpT);

            return grp;
        }

        // from Form7()
        public static void frm7SetGrpNoT(byte uid, byte slt_bx, byte ch, byte mbType, byte grp)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            if (slt_bx < 20)
            {
                frm1.SetGrpTMod(uid, slt_bx, ch, mbType, grp);
            }
            else
            {
                frm1.SetGrpTBox(uid, (byte)(slt_bx - 20), ch, mbType, grp);
            }
        }

        // from Form7()
        public static bool frm7ChkMemOfRtLst(int rtno, ChInfo[] chsDgv)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            int i;
            int n = (chsDgv.Length) - 1;//0 position is dummy. So -1.

            if (n != frm1.RtLstBk.Rtgs[rtno - 1].dNum) return false;
            if (frm1.ChkChInfoOfRtLst(rtno, chsDgv[0], true) == false) return false;

            for (i = 0; i < n; i++)
            {
                if (frm1.ChkChInfoOfRtLst(rtno, chsDgv[i + 1], false) == false) break;
            }

            // i reaches n only if no entry failed and broke the loop early.
            if (i == n) return true;
            else return false;
        }

        // from Form7()
        public static int frm7GetCurrRtNo(byte uid, byte slt_bx, byte ch, byte subch, byte mbType)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            int currRt;

            if (slt_bx < 20) // for Module
            {
                currRt = frm1.CurrRtNoMod(uid, slt_bx, ch, subch, mbType);
            }
            else //for Box
            {
                currRt = frm1.CurrRtNoBox(uid, (byte)(slt_bx - 20), ch, subch, mbType);
            }
            return currRt;
        }

        //from Form7()->frm1.cs.
        public static bool frm7EditPushed(bool need_rrg, bool m2e)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];

            bool delGrpCount = false;
            int cnt = 0;
            DialogResult dlgRslt;
            string ret;
            Cursor curSv0 = null;
            bool busyTrue = frm1.SetOrBackWaitCursor(true, ref curSv0);

            if (need_rrg == true)
            {
                // RdAllRtNoAndGrp returns 1 on success; any other value ends the method without
                // rebuilding the lists.
                if (1 == frm1.RdAllRtNoAndGrp(false, savOnCss: false, saveToHw: true))
                {
                    frm1.RestructRoutingList(frm1.LWBs, false, false);
                    if (m2e == true)
                    {
                        frm1.RestructRoutingList(frm1.LWBs, false, true);
                    }
                    frm1.RestructRtGrpUserList(frm1.LWBs, true, false, ref cnt);
                }
                else
                {
                    return frm1.RetWithArrowCursor(busyTrue, ref curSv0, true);
                }
            }

            if (m2e == true)
            {
                // The first call, with false, only detects. A non-empty string is a message for
                // the user; an empty string means there is nothing to delete.
                ret = frm1.DtctDelGrpNoHasNoRtNo(false, ref delGrpCount);
                if (ret != "")
                {
                    dlgRslt = frm1.ShowWarningDialog(ret, 4, 1, true);
                    if (dlgRslt == DialogResult.Yes)
                    {
                        // The second call, with true, does the deletion and must return "ok".
                        // Routes and groups are then read again so the lists match the new state.
                        ret = frm1.DtctDelGrpNoHasNoRtNo(true, ref delGrpCount);
                        if (ret != "ok")
                        {
                            return frm1.RetWithArrowCursor(busyTrue, ref curSv0, true);
                        }
                        else if (1 == frm1.RdAllRtNoAndGrp(false, savOnCss: false, saveToHw: true))
                        {
                            frm1.RestructRoutingList(frm1.LWBs, false, false);
                            frm1.RestructRtGrpUserList(frm1.LWBs, true, false, ref cnt);
                        }
                        else
                        {
                            return frm1.RetWithArrowCursor(busyTrue, ref curSv0, true);
                        }
                    }
                    else if (dlgRslt == DialogResult.Cancel)
                    {
                        return frm1.RetWithArrowCursor(busyTrue, ref curSv0, true);
                    }
                }
            }
            frm1.UpdateRtLstGridView(frm1.rtLstOrder);

            return frm1.RetWithArrowCursor(busyTrue, ref curSv0, false);
        }

        //from Form7()->frm1.cs.
        public static int frm7ApplyPushed()
        {
            int ret;
            Form4 frm4 = (Form4)Application.OpenForms["Form4"];

            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            frm1.SaveFileAuto(true, false);
            ret = frm1.ExecuteWholeRoutings(false);
            if (ret == 1)
            {
                frm4.AddStatusComment(ConstData.CurrStsStrs[59], 17, "Lightgreen", false);
            }
            return ret;
        }

        // from Form7()->frm1.cs.
        //from Form3()->frm1.cs
        public static void frm7ReqForm3EnblSts(bool enbl)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];
            FormMic frmMic = (FormMic)Application.OpenForms["FormMic"];

            // for Form3 field changeable flags
            frm3.ChangeEnabledStsFrm3(enbl, frm1.Mode, frm1.FirmwareVersion(255, frm1.sysParams.PcConnectedUnit));

            // for uname label background
            frm3.ChgUnameBkgdImg(frm1.LWBs.uNum, frm1.Mode, frm1.menuPrefE2m.Checked);

            // for Mic Field
            frmMic.ChangeEnabledStsFrmMic(enbl, frm1.Mode);
        }

        // from Form7()->frm1.cs.
        public static bool frm7ChkBusy2(bool get)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            return frm1.CheckAndGetBusy(get);
        }

        //from Form7()->frm1.cs
        //from Form7()->frm3.cs
        public static void frm7ApplyFinished()
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            Form4 frm4 = (Form4)Application.OpenForms["Form4"];

            frm1.set_changed = true; // file is modified!!
            frm4.AddStatusComment(ConstData.CurrStsStrs[23], 17, "Whitesmoke", false);
        }

        //from Form7()
        public static string frm7GetWarMsg(byte msg_idx, ref string appName, bool warning)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];

            if (warning == true) appName = frm1.AppNameWarning;
            else appName = frm1.AppName;

            return (msg_idx < 100) ? ConstData.WarMsgsFrm7[msg_idx] : ConstData.ErrMsgs2[msg_idx - 100];
        }

        //from Form7()
        public static bool frm7ChgOdrOfDgvRt()
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            // Turns the current bool order into the opposite value, then passes it back to
            // UpdateRtLstGridView as a bool.
            byte the_other_odr = (byte)(frm1.rtLstOrder ? 0 : 1); // rtLstOrder: bool.

            frm1.UpdateRtLstGridView(the_other_odr != 0);

            // Returns the field as read after the grid update.
            return frm1.rtLstOrder;
        }

        //from Form7()
        public static string frm7Str4Control(byte text_id)
        {

            if (text_id < 40)
            {
                return ConstData.TextForFrm7[text_id];
            }
            else if (text_id < 50)
            {
                return ConstData.LwbStdText[text_id - 37];
            }
            else if (text_id < 60)
            {
                return ConstData.LwbStdText[text_id - 42];
            }
            else if (text_id < 70)
            {
                return ConstData.TextOther[text_id - 57];
            }
            else
            {
                return ConstData.TextForFrm3[8] + " >> " + ConstData.TextForFrm3[9];
            }
        }

        //from Form7(), Form4().
        public static void frm7BringForm1ToFront()
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            frm1.BringToFront();
        }

        //from Form7(), Form4().
        public static string frm7CurrFilename(ref bool chg)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            chg = frm1.set_changed;
            return frm1.Filename;
        }

        //form Form7()
        public static DialogResult frm7ShowWarDialog(string msg, byte btn, byte icon, bool busyChk)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            return frm1.ShowWarningDialog(msg, btn, icon, busyChk);
        }

        //from Form7()
        public static void frm7Resized()
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            frm1.ChgMenuToolWinSzEnabled(true);
        }

        // from Form7()->frm17.cs
        public static void frm7CloseComment()
        {
            // Reuses a status string with "LWB-LWC" replaced by "Routing" before posting it to
            // Form4.
            Form4 frm4 = (Form4)Application.OpenForms["Form4"];
            String comJp = ConstData.CurrStsStrs[61];
            comJp = comJp.Replace("LWB-LWC", "Routing");
            frm4.AddStatusComment(comJp, 17, "Whitesmoke", false);
        }

        // from Form7()
        // from Form7.frm7_frm4()
        public static void frm7BringChLstStrBack()
        {
            byte i, j, n;
            CcsBox box;
            LwbUnit lwbUnit;
            byte modType;
            byte k, c;

            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            Form7 frm7 = (Form7)Application.OpenForms["Form7"];


            for (k = 0; k < frm1.LWBs.uNum; k++)
            {
                lwbUnit = frm1.LWBs.Units[k];

                for (i = 0; i < lwbUnit.Nos; i++)
                {
                    modType = lwbUnit.LwbMod[i].type;

                    // IOTYPE_TBL maps a module type to an I/O class. Classes 1–3 use one rtno
                    // entry per channel, and class 4 (intercom) uses nine entries per channel.
                    // Other classes are skipped.
                    switch (ConstData.IOTYPE_TBL[modType])
                    {
                        case 1: // in
                        case 2: // out
                        case 3: // mic
                            n = lwbUnit.LwbMod[i].chnum;

                            // For module type 23 with a non-zero Fs, only half the channels are
                            // shown. The second half of the panels then reads from the upper half
                            // of rtno. Example: chnum 16 gives n = 8; panels 0–3 read rtno[0..3],
                            // and panels 4–7 read rtno[8..11].
                            if (modType == 23 && frm1.sysParams.Fs != 0) n = (byte)(n >> 1); //35MB & 96k mode.

                            for (j = 0; j < n; j++) frm7.UpdateSlotPanel(lwbUnit.Id, i, j, "", lwbUnit.LwbMod[i].rtno[(modType == 23 && frm1.sysParams.Fs != 0 && j >= n / 2) ? j + n / 2 : j], 1);
                            break;

                        case 4: // intercom
                            n = (byte)(lwbUnit.LwbMod[i].chnum * 9);
                            for (j = 0; j < n; j++)
                                frm7.UpdateSlotPanel(lwbUnit.Id, i, j, "", lwbUnit.LwbMod[i].intcmRtno[j], 1);
                            break;
                    }
                }

                for (i = 0; i < lwbUnit.bNum; i++)
                {
                    box = lwbUnit.Boxes[i];

                    switch (box.Type)
                    {
                        case 1: // Line Level
                            // ChNum packs two counts: the high nibble and the low nibble. Line
                            // level boxes show 2 RtNo entries plus 9 intercom entries per
                            // high-nibble unit. Example: ChNum 33 (0x21) gives n = 2*9+2 = 20
                            // positions.
                            n = (byte)(((box.ChNum >> 4) * 9) + 2);
                            c = 0;
                            for (j = 0; j < n; j++)
                            {
                                // Position 11 is skipped when the low nibble is 1, and position 1
                                // is skipped for revision 0. c counts only the panels actually
                                // shown, so later panels shift down. With ChNum 33 and Rev 1, 19
                                // panels are filled.
                                if ((byte)(box.ChNum & 15) == 1 && j == 9 + 2) continue;
                                if (box.Rev == 0 && j == 1) continue;

                                // Positions 0 and 1 come from RtNo; later positions come from
                                // IntCmRtNo shifted down by 2.
                                int dummy = (j > 1) ? box.IntCmRtNo[j - 2] : box.RtNo[j];
                                frm7.UpdateSlotPanel(lwbUnit.Id, (byte)(box.Id + 20), c, "", dummy, 1);
                                c++;
                            }
                            break;

                        case 2: // Mic
                            n = (byte)((box.ChNum >> 4) * 9);
                            for (j = 0; j < n; j++) frm7.UpdateSlotPanel(lwbUnit.Id, (byte)(box.Id + 20), j, "", box.IntCmRtNo[j], 1);
                            break;

                        case 4: // IC Mic
                            c = (byte)(box.ChNum & 15);
                            // IC Mic boxes show high-nibble plus low-nibble RtNo entries. Example:
                            // ChNum 0x24 gives 2 + 4 = 6 panels.
                            n = (byte)((box.ChNum >> 4) + c);
                            for (j = 0; j < n; j++) frm7.UpdateSlotPanel(lwbUnit.Id, (byte)(box.Id + 20), j, "", box.RtNo[j], 1);
                            break;
                    }
                }
            }
        }

        // from Form7()->frm17.cs
        public static byte frm7GetFs()
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            // Returns Fs as a byte; modules of type 23 show half their channels when it is
            // non-zero.
            return frm1.sysParams.Fs; // 35MB or 96k mode:1,  44.1k or 48k mode:0.
        }

        // called from Form7().
        public static void frm7LbxChInfo_MouseDown(int tag)
        {
            Form7 frm7 = (Form7)Application.OpenForms["Form7"];
            // Only the last three decimal digits of the tag are used, so 2005 clears selections
            // for 5.
            frm7.ClearAllSelected(tag % 1000);
        }

        // called from Form7().
        public static void frm7ChNameChanged(byte uid, byte sltbx, byte ch, byte subch, string name)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];
            FormMic frmMic = (FormMic)Application.OpenForms["FormMic"];
            FormGrp frmGrp = (FormGrp)Application.OpenForms["FormGrp"];

            LwbUnit lwbUnit;
            CcsBox box;

            byte modType, chNo, chType;
            byte i, j;

            lwbUnit = frm1.LWBs.Units[frm1.IdxOfUid[uid]];
            if (sltbx < 20) // for Module
            {
                modType = lwbUnit.LwbMod[sltbx].type;

                if (modType == (byte)13) // for ACM (please be accustomed to regard ACM as a Box.)
                {
                    // ACM channels hold two names each. Panel channel ch maps to index ch*2, or
                    // ch*2+1 when subch is non-zero. Example: ch 3 with subch 1 gives index 7.
                    if (subch != 0) chNo = (byte)((ch * 2) + 1);
                    else chNo = (byte)(ch << 1);
                }
                else chNo = ch;

                lwbUnit.LwbMod[sltbx].nameT[chNo] = name;
                lwbUnit.LwbMod[sltbx].name[chNo] = name;
                frm1.BackupChNameMd(lwbUnit, sltbx, chNo); // just before changing mode, SaveFileAuto() is executed.
                                                           // therefore, backupped data are updated without the need to savefileauto().

                if ((frm3.tabControl2.SelectedTab.Text == "I/O Module") && (lwbUnit.Id == frm1.SeldUnit) && (sltbx == frm1.SeldSlot))
                {
                    frm3.SetTxtModNam(chNo, name);
                }

                if (modType == 1) // for IM16A to Frm7Mic
                {
                    chType = ch;

                    // FormMic numbers channels across all type-1 modules, 4 per module. The loop
                    // counts type-1 modules in slots before sltbx. Example: type-1 modules in
                    // slots 0 and 2, renaming slot 2 channel 1, give j = 4 and FormMic channel 5.
                    j = i = 0;
                    if (lwbUnit.Nos > 0)
                    {
                        while (i != sltbx)
                        {
                            if ((lwbUnit.LwbMod[i].type == 1)) j += 4;
                            i++;
                            if (i >= lwbUnit.Nos) break;
                        }
                    }
                    chType += j;
                    frmMic.ChgChName(lwbUnit.Id, chType, name);
                }
            }
            else // for Box
            {
                byte sltBx = (byte)(sltbx - 20);

                box = lwbUnit.Boxes[frm1.IdxOfBox(lwbUnit, sltBx)];
                modType = box.Type;

                box.NameT[ch] = name;
                box.Name[ch] = name;
                frm1.BackupChNameBx(lwbUnit, box, ch);

                if ((frm3.tabControl2.SelectedTab.Text == "Box") && (lwbUnit.Id == frm1.SeldUnit) && (frm1.IdxOfBox(lwbUnit, box.Id) == frm1.SeldBoxIdx))
                {
                    // For box types below 4, channel 0 goes to one text field, and channels 1 and
                    // up go to another field at index ch-1.
                    if ((4 > modType) && (ch != 0)) frm3.SetTxtBoxInm((byte)(ch - 1), name);
                    else frm3.SetTxtBoxAnm(ch, name);
                }
            }
            frmGrp.RefreshGroupMonitor();
        }

        // from Form7.cs.
        public static int frm7GetRtNo(byte uid, byte sltbx, byte ch, byte subch, ref bool input)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];


            byte modType;
            CcsBox box;
            int rtno;

            LwbUnit lwbUnit;
            lwbUnit = frm1.LWBs.Units[frm1.IdxOfUid[uid]];
            rtno = 0; // to avoid error (neccesary.).
            input = false;

            if (sltbx < 20) // for Module
            {
                modType = lwbUnit.LwbMod[sltbx].type;
                byte chnum = lwbUnit.LwbMod[sltbx].chnum;

                // For intercom modules, each panel ch has 9 entries: subch 0 is the input and
                // subch 1–8 are outputs. Example: ch 2 with subch 3 reads intcmRtnoT[21].
                if (ConstData.IOTYPE_TBL[modType] == 4)
                {
                    // Intercom
                    rtno = lwbUnit.LwbMod[sltbx].intcmRtnoT[ch * 9 + subch];
                    if (subch == 0) input = true; // ch = just panel display No, subch = actual ch No.
                }
                else if (ConstData.IOTYPE_TBL[modType] != 0)
                {
                    // not only intercom but also not None.
                    rtno = (int)lwbUnit.LwbMod[sltbx].rtnoT[ch];

                    // input block starts ................
                    if ((ConstData.IOTYPE_TBL[modType] == 1) ||
                        ((ConstData.IOTYPE_TBL[modType] == 3) && (ch < (chnum >> 1))))

                        input = true;
                    // input block ends ................
                }
            }
            else // for Box
            {
                byte sltBx = (byte)(sltbx - 20);

                box = lwbUnit.Boxes[frm1.IdxOfBox(lwbUnit, sltBx)];
                modType = box.Type;

                // Box types up to 3 keep channels 0 and 1 in RtNoT and intercom channels from ch 2
                // upward, 9 entries each. Example: ch 3 with subch 1 reads IntCmRtNoT[10].
                if ((modType <= 3) && (ch >= 2))
                {
                    rtno = (int)(box.IntCmRtNoT[(ch - 2) * 9 + subch]);
                    if (subch == 0) input = true; // ch = just panel display No, subch = actual ch No.
                }
                else
                {
                    rtno = (int)box.RtNoT[ch];

                    // input block starts ................
                    if ((modType < 4) || (ch < (byte)(box.ChNum & 15))) input = true;
                    // input block ends ................
                }
            }
            return rtno;
        }

        //from Form7()
        public static int frm7ChkGrpMemCount()
        {
            int cnt;
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            // Passes 255 for both arguments of Form1's group member count and returns its result
            // unchanged.
            cnt = frm1.ChkGrpMemCountAftRouted(255, 255);
            return cnt;
        }

        /// <summary>
        /// Returns Form3's channel-list unit image, in the dark or normal variant.
        /// </summary>
        public static Image frm7GetChLstUidImg(bool dark)
        {
            Form3 frm3 = (Form3)Application.OpenForms["Form3"];
            Image img;
            img = frm3.GetFrm7ChLstUidImage(dark);
            return img;
        }

        //from Form7()
        public static string frm7GetUidSltChStr(byte unit, byte sltbx, byte chIdx)
        {
            LwbUnit lwbUnit;
            CcsBox box = new CcsBox();
            byte _ch;
            string str;

            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            lwbUnit = frm1.LWBs.Units[frm1.IdxOfUid[unit]];
            byte ch = chIdx;

            byte chSbCh, subch = 0;
            Boolean active = false; // carry flag for chSbCh and subch

            if (sltbx < 20) // for Module
            {
                byte type = lwbUnit.LwbMod[sltbx].type;
                if (ConstData.IOTYPE_TBL[type] == 4)
                {
                    // Example: intercom index 20 gives ch 2 and subch 2, shown as "[ o2 ]".
                    ch = (byte)(chIdx / 9);
                    subch = (byte)(chIdx % 9);
                    active = true;
                }
            }
            else // for Box
            {
                box = lwbUnit.Boxes[frm1.IdxOfBox(lwbUnit, (byte)(sltbx - 20))];
                if (box.Type <= (byte)2) // Mic
                {
                    // These offsets undo the panel layout used when redrawing. Mic boxes start at
                    // position 2. Revision 0 line level boxes have no position 1, so every index
                    // after 0 moves up by one.
                    if (box.Type == 2) _ch = (byte)(chIdx + 2);
                    else
                    {
                        if ((chIdx != 0) && (box.Rev == 0)) _ch = (byte)(chIdx + 1);
                        else _ch = chIdx;
                    }

                    if (_ch > 1)
                    {
                        // Example: a mic box with ChNum 33 and chIdx 10 gives _ch 12, so ch 3 and
                        // subch 2. With another ChNum, chSbCh is 10, giving ch 3 and subch 1.
                        if ((box.ChNum == 33) && (_ch >= 11))
                        {
                            ch = 3;
                            subch = (byte)(_ch - 10);
                        }
                        else
                        {
                            chSbCh = (byte)(_ch - 2);
                            ch = (byte)((chSbCh / 9) + 2);
                            subch = (byte)(chSbCh % 9);
                        }
                        active = true;
                    }
                }
            }
            str = frm1.StrUidSltCh(unit, sltbx, ch, box.Type);
            if (active == true)
            {
                if (subch != 0) str += ("[ o" + (byte)subch + " ]");
                else str += ("[ in ]");
            }
            return str;
        }

        /// <summary>
        /// Returns the position of abcStr in ASCII_ABC. When it is not found, the result equals the
        /// table length.
        /// </summary>
        public static int frm7Abc2Dec(string abcStr)
        {

            byte i;
            for (i = 0; i < ConstData.ASCII_ABC.Length; i++) if (ConstData.ASCII_ABC[i] == abcStr) break;
            return (int)i;
        }

        //from Form7()->Form1.cs()
        public static byte frm7ChkCmmBxMicCh(string chStr)
        {

            byte uChar;
            if (chStr == ConstData.LwbStdText[4]) uChar = 0;
            else if (chStr == ConstData.LwbStdText[11]) uChar = 1;
            else uChar = 255;
            return uChar;
        }

        //from Form7()->Form1.cs()
        public static int frm7GetNextUnusedRtNo()
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            int rtno = 0;

            while ((frm1.RtLst.Rtgs[rtno].Src.Unit != 255) || (frm1.RtLst.Rtgs[rtno].dNum != 0))
            {
                rtno++;
                if (rtno >= 256) break;
            }
            return rtno;
        }

        //from Form7()->Form1.cs
        public static void frm7CopyChName2NRN(bool merge)
        {
            Form1 frm1 = (Form1)Application.OpenForms["Form1"];
            frm1.CopyAllChName2NRN(merge);
        }

        /// <summary>
        /// Plain holder for one channel position (unit, combined slot/box value, channel,
        /// sub-channel), checked against a route in frm7ChkMemOfRtLst.
        /// </summary>
        public class ChInfo
        {
            public byte Unit;
            public byte SltBx;
            public byte Ch;
            public byte Subch;
        }
    }
}
