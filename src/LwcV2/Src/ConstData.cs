/*
 * Holds the program's fixed English texts and two lookup tables as static arrays that other code
 * reads by index. Most arrays are built by Tbl from index/text pairs, so unused indexes hold ""
 * and each array's length is fixed by its size argument rather than by how many texts it lists.
 * The rest are plain array initialisers, read in order. MOD_STR and IOTYPE_TBL share the same
 * index, so one module type number reads its display name from the first and its input/output kind
 * from the second.
 */
using System;
namespace LwcV2
{
    //定型文・定数テーブル
    public class ConstData
    {
        //添字:文字列 の組から表を作る (使わない添字は "")
        private static string[] Tbl(int size, params object[] idxText)
        {
            // Every slot starts as "" so indexes left out of the pairs read as an empty string
            // instead of null.
            string[] t = new string[size];
            for (int i = 0; i < size; i++) t[i] = "";
            // Arguments are read two at a time as a boxed int index followed by its string. A
            // missing text at the end, an index of size or more, or a wrong argument type throws
            // while the static arrays are being initialised. For example, Tbl(12, 0, "LWB-LWC", 1,
            // "Firmware Update", ...) gives a 12-entry array whose entry 2 is "".
            for (int i = 0; i < idxText.Length; i += 2) t[(int)idxText[i]] = (string)idxText[i + 1];
            return t;
        }

        /// <summary>
        /// The size 62 leaves room for the highest index used, 61. Each Tbl call below follows the
        /// same rule: its size is one more than its largest index.
        /// </summary>
        public static readonly string[] CurrStsStrs = Tbl(62,
            15, "Applying channel settings...",
            16, "Executing: ABCDE...",
            20, "Sending head amp settings...",
            21, "Deleting all group numbers...",
            22, "Changing the serial format...",
            23, "Sending routing settings...",
            37, "Serial format was changed",
            39, "Serial format could not be changed.",
            51, "LWB-LWC: LWB firmware update mode was ended.",
            56, "Module error was cleared",
            57, "Box removal alarm was cleared",
            59, "Completed.",
            61, "LWB-LWC window was closed.");

        /// <summary>
        /// Entries 5 to 7 and 10 to 21 are empty, so 23 entries cover index 22 ("---").
        /// </summary>
        public static readonly string[] TextForFrm3 = Tbl(23,
            0, "Clock settings", 1, "Initialize all channel parameters", 2, "Unit status",
            3, "Initialize names", 4, "Delete all routings", 8, "Ch Name", 9, "Routing Name", 22, "---");

        public static readonly string[] TextForFrm5 = { "Clear error", "Go to Ch", "Install" };

        /// <summary>
        /// These entries are read by position, so adding or removing one shifts every later index.
        /// </summary>
        public static readonly string[] TextForFrm7 = {
            "Edit / Monitor ", "Close ", "modified", "Change order ", "Order: Routing No.", "Order: Input Ch",
            "Monitor Mode", "Edit Mode", "Status", "Input Ch Name", "Output Ch Name",
            "Print", "Page Setup", "Print Preview", "Print" };

        /// <summary>
        /// Position 12 is deliberately "" in a list read by position, which keeps the later entries
        /// at their indexes.
        /// </summary>
        public static readonly string[] TextForFrm8 = {
            "The following keywords were detected.", "Unit and module configuration", "GPI settings",
            "Clock settings", "Routing numbers", "Head amp (mic) parameters", "Audio I/O module parameters",
            "4-wire intercom parameters", "2-wire intercom parameters", "Commentary / remote box parameters",
            "Audio box parameters", "Group numbers", "", "MADI settings", "Names of routing numbers",
            "GPI names", "Keep this setting", "NRN only" };

        public static readonly string[] LwbStdText = Tbl(12,
            0, "LWB-LWC", 1, "Firmware Update", 3, "Remove", 4, "M1", 8, "Apply",
            9, "Copy input name to output", 10, "Cancel", 11, "M2");

        public static readonly string[] TextOther = Tbl(10,
            0, "Add", 1, "Start", 3, "Ch Name", 4, "Select all", 9, "+48V only");

        public static readonly string[] MenuTexts = Tbl(12,
            0, "Preferences", 1, "Auto Backup", 2, "Copy CP Gain", 3, "Auto-assign routing No.",
            4, "Fader-on threshold (%)", 5, "Monitor-call threshold (dB)", 6, "Level colour thresholds (dB)",
            7, "E2P Mask of LWB", 11, "Save");

        /// <summary>
        /// Entries 6 and 7 end in a carriage return, so text joined after them starts on a new
        /// line.
        /// </summary>
        public static readonly string[] WarMsgs = Tbl(63,
            6, "The settings were changed after the last save.\r",
            7, "This operation cannot be undone.\r",
            8, "Please check: ",
            19, "Save the settings to this file first?",
            20, "Save the settings to a file first?",
            22, "With this firmware the serial port unit cannot be set to none. Select a unit.",
            25, "Select the clock master unit, the clock source and the sampling frequency.",
            61, "all units should use the same serial format.",
            62, "The serial format settings of the units do not match.");

        /// <summary>
        /// Entries 0 and 3 hold the same text under separate indexes. Entries 8 and 18 carry a
        /// second line after "\r".
        /// </summary>
        public static readonly string[] WarMsgsFrm7 = Tbl(19,
            0, "The routing changes have not been applied. Discard them?",
            1, "Apply or discard the routing changes before changing the order.",
            2, "Only A3 or A4 paper can be used.",
            3, "The routing changes have not been applied. Discard them?",
            4, "This channel is already routed to this routing number.",
            5, "This channel is already routed to another routing number.",
            6, "This routing number already has an input channel.",
            7, "The channel could not be routed.",
            8, "Route all selected outputs to this routing number?\r(No: one routing number per output)",
            9, "Continue with the remaining channels?",
            10, "Use the following routing numbers for the remaining channels?",
            11, "This input has a group number. Delete the group number as well?",
            15, "Output channels cannot be dropped on this row.",
            16, "There is no unused routing number.",
            17, "No routing number row was found.",
            18, "Copy input channel names to routing number names?\r(Yes: overwrite all, No: only empty names)");

        public static readonly string[] ErrMsgs2 = Tbl(23,
            22, "Internal error: the routing list does not match the unit data.");

        /// <summary>
        /// Entry 3 is a file-dialog filter in the Windows Forms "description|pattern" form,
        /// offering *.mot files first and then all files.
        /// </summary>
        public static readonly string[] FrmUpMsg = Tbl(23,
            0, "Preparing the firmware update",
            1, "Press Start to update the LWB firmware.",
            2, "Select the new firmware file (MOT).",
            3, "MOT file (*.mot)|*.mot|All files (*.*)|*.*",
            4, "The firmware file was opened.",
            5, "An error occurred during the firmware update.",
            6, "The firmware file was sent",
            7, "Sending the firmware file",
            8, "Units updated at the same time",
            9, "Writing the firmware",
            10, "The firmware was received",
            11, "Writing the firmware to all units",
            13, "Update finished. ",
            15, "This file may not be for this unit. Continue?",
            16, "Restart",
            17, "Restart all units.", 18, "Turn all units off and on.",
            19, "Restart the unit.", 20, "Turn the unit off and on.",
            21, "firmware", 22, "FPGA data");

        public static readonly string[] portComErrMsgs = {
            "Cannot open the serial port.", "The serial port is not available.", "Send error.",
            "Receive error.", "No response from the unit." };

        /// <summary>
        /// Eleven capital letters, A at index 0 up to K at index 10.
        /// </summary>
        public static readonly string[] ASCII_ABC = { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K" };

        //モジュール種別名 (添字 = type)
        public static readonly string[] MOD_STR = Tbl(25,
            0, "---", 1, "MIC IN", 2, "LINE IN", 3, "LINE OUT", 4, "AES3 IN", 5, "AES3 OUT", 6, "2W INTCM S",
            7, "AES3 I/O", 12, "2W INTCM D", 13, "4W INTCM", 22, "COMM.", 23, "MADI", 24, "GPI");

        //0:なし 1:入力 2:出力 3:入出力 4:インターカム
        public static readonly byte[] IOTYPE_TBL = {
            0, 1, 1, 2, 1, 2, 4, 3, 0, 0, 0, 0, 4, 4, 0, 0, 0, 0, 0, 0, 0, 0, 0, 3, 0 };
    }
}
