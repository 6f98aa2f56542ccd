/*
 * Static handlers that each look up the main form by name among the application's open forms and
 * act on it. The option-button handler copies a tag string into signed bytes and branches on its
 * first characters. A W0 tag moves the tree view and channel label to a decoded unit, slot and
 * channel. A W1 tag starts a setup program in the startup folder and exits. E21- and E32- tags
 * send an error control command and, when it succeeds, add a yellow status line to Form4. The
 * other methods map message ids to text and pass a flag and window moves to the main form.
 */
namespace LwcV2
{
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;

    internal class Acfrm15
    {
        /// <summary>
        /// Returns 0 for W tags and for tags that match no branch, -100 if the setup program cannot
        /// start, and otherwise the cmdErrorControl result; a status line is added only when that
        /// result is 1.
        /// </summary>
        public static int frm5ErrDlgOptnButton(string tagStr)
        {
            // DecodeUSCh fills these through ref arguments; r is set only on the E32- path.
            byte d = 0, i = 0, r = 0, u = 0;

            Form1 instance = (Form1) System.Windows.Forms.Application.OpenForms["Form1"];

            int stsRtnVal = 0;

            // Each char is cast to sbyte, so only its low byte is kept; for example 'W' stays
            // 0x57.
            sbyte[] chrs = new sbyte[tagStr.Length];
            byte index;
            string unitIdStr, boxStr;

        
            
            Form4 instance4 = (Form4) System.Windows.Forms.Application.OpenForms["Form4"];


            
            index = 0;
            int length = tagStr.Length;

            if (length > 0)
            {
                do
                {
                    sbyte ch2 = (sbyte) tagStr[index];
                    chrs[index] = ch2;
                    index++;
                }
                while (index < length);
            }
            sbyte selctvVal = chrs[0];

            if (selctvVal == 0x57) // 'W'
            {
                sbyte scdSlctVal = chrs[1];

                if (scdSlctVal == 0x30) // '0'
                {
                    instance.DecodeUSCh(chrs, 2, ref d, ref i, ref u, 0);
                    instance.ModIdxOfTreeView(d, i, true);

                    // The channel label click runs only when the decoded position differs from the
                    // current Lvl selection, so choosing the channel that is already selected does
                    // nothing more.
                    if ((instance.LvlUnit != d) || (instance.LvlSlot != i) || (instance.LvlCh != u))
                    {
                        Acfrm13.frm3ChLblClicked(d, i, u);
                    }
                }
                else if (scdSlctVal == 0x31) // '1'
                {
                    string currentDirPath = System.Windows.Forms.Application.StartupPath;

                  

                    try
                    {
                        // Process.Start throws the Win32Exception caught below when the program
                        // cannot be launched; on success, Exit asks the application to close and
                        // the method still returns 0.
                        System.Diagnostics.Process.Start(currentDirPath + "\\HASPUserSetup.exe");
                        System.Windows.Forms.Application.Exit();
                    }
                    catch (Win32Exception exception2)
                    {
                        return -100;
                    }

                   




                }

            }
            else
            {
                if (selctvVal == 0x45) // 'E'
                {

                    // The prefix is four characters long, so decoding starts at index 4, just
                    // after it.
                    if (tagStr.StartsWith("E21-"))
                    {

                        instance.DecodeUSCh(chrs, 4, ref d, ref i, ref u, 1);

                        // When fV is zero the command is sent with no target; otherwise the
                        // decoded unit and slot are passed.
                        if (instance.fV == 0)
                        {
                            stsRtnVal = instance.cmdErrorControl();
                        }
                        else
                        {
                            stsRtnVal = instance.cmdErrorControl(d, i);
                        }

                        if (stsRtnVal == 1)
                        {
                            // Unit ids are shown one-based: d = 0 gives "Unit Id: 1", which InSqar
                            // wraps together with the slot text taken from ASCII_ABC at index i.
                            unitIdStr = (d + 1).ToString();

                            unitIdStr = instance.InSqar("Unit Id: " + unitIdStr) + instance.InSqar("Slot: " + ConstData.ASCII_ABC[i]);

                            instance4.AddStatusComment(ConstData.CurrStsStrs[56] + ": " + unitIdStr, 17, "Yellow", false);

                        }
                    }
                    else if (tagStr.StartsWith("E32-"))
                    {

                        //it is box remove alarm

                        instance.DecodeUSCh(chrs, 4, ref d, ref i, ref r, 0);
                        if (instance.fV == 0)
                        {
                            stsRtnVal = instance.cmdErrorControl();
                        }
                        else
                        {
                            // The box index is offset by 20 before it is passed, so r = 2 sends
                            // 22.
                            stsRtnVal = instance.cmdErrorControl(d, (byte)(r + 20));
                        }


                        if (stsRtnVal == 1)
                        {

                            boxStr = instance.BoxIdStr(r);

                            unitIdStr = (d + 1).ToString();
                            boxStr = instance.InSqar("Unit Id: " + unitIdStr) + instance.InSqar("Box: " + boxStr);

                            instance4.AddStatusComment(ConstData.CurrStsStrs[57] + ": " + boxStr, 17, "Yellow", false);
                            if (instance.fV != 0)
                            {
                                // Sets bit r of this unit's box-removed mask, with r masked to
                                // 0–31; r = 3 ORs in 8, and r = 35 also sets bit 3.
                                instance.boxRemovedFlag[d] |= 1 << (r & 0x1f);
                            }
                        }
                    }
                }
            }

            return stsRtnVal;
        }

        /// <summary>
        /// Maps message ids 0–4 to fixed texts in ConstData; any other id gives an empty string.
        /// </summary>
        public static string frm5GetStrMsg(byte msg_id)
        {
            string message;
     

            switch (msg_id)
            {
                case 0:
                    message = ConstData.TextForFrm5[0];
                    break;

                case 1:
                    message = ConstData.TextForFrm5[1];
                    break;

                case 2:
                    message = ConstData.LwbStdText[10];
                    break;

                case 3:
                    message = ConstData.TextForFrm5[2];
                    break;

                case 4:
                    message = ConstData.portComErrMsgs[4];
                    break;

                default:

                    message = "";

                    break;

            }

            return message ;                
        }

        /// <summary>
        /// Writes the value straight to the main form's RcvCmplt property.
        /// </summary>
        public static void frm5SetRcvCmpltFlag(bool value)
        {
            ((Form1) System.Windows.Forms.Application.OpenForms["Form1"]).RcvCmplt = value;
        }

        public static void frm5LocationChanged(Point pt)
        {
            ((Form1) System.Windows.Forms.Application.OpenForms["Form1"]).Form5LocationChanged(pt);
        }

    }
}
