/*
 * Builds receive-trigger rules for CAN frames as text expressions and keeps them, with an action,
 * in a DataTable bound to a grid. CB_Type, CB_Operator and Tx_Value compose one condition such as
 * "ID='1A3'". Add puts it into Tx_QuickView, and And, Or, Parenthesis and Backspace edit that
 * text. After each edit the handlers re-enable buttons by whether a condition or an operator is
 * expected next, and VerifyRule decides whether Insert or Modify may run. CB_Event sets the shared
 * fields Relation, triColor and Remark, which Insert or Modify then write into DTRxAdv. DTRxAdv
 * must be assigned before the form loads, because Load reads its Columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace VxCAN_Frame
{
    /// <summary>
    /// Holds two caller-supplied tables, DTRxAdv for the rules and AdvTxDt for send lists keyed by
    /// Relation. Its editing state lives in plain fields that the event handlers read and write in
    /// turn.
    /// </summary>
    public class RxAdvTrigger : Form
    {
        /// <summary>
        /// Its SelectedIndex picks the field being tested. The item order ID, Mode, RTR, Length,
        /// Data0 to Data7 is what the index switches in CB_Type_SelectedIndexChanged and
        /// Tx_Value_Validated rely on.
        /// </summary>
        private ComboBox CB_Type;
        /// <summary>
        /// Its text is pasted directly between the field name and the quoted value with no spaces,
        /// so "ID" and "&gt;=" give "ID&gt;='…'". VerifyRule's fixed offsets depend on that layout.
        /// </summary>
        private ComboBox CB_Operator;
        /// <summary>
        /// Holds the hex value of the condition. Its MaxLength and default text are reset whenever
        /// the field type or ID mode changes.
        /// </summary>
        private TextBox Tx_Value;
        private Button Btn_Add;
        /// <summary>
        /// The expression being edited. It is read-only, so every change comes from the buttons and
        /// mouse handlers, and each of them keeps tokens separated by single spaces.
        /// </summary>
        private TextBox Tx_QuickView;
        private Button Btn_And;
        private Button Btn_InsertRule;
        private Button Btn_Or;
        private Button Btn_Parenthesis;
        /// <summary>
        /// Chooses the action stored with a rule. Changing its index runs
        /// CB_Event_SelectedIndexChanged, which may open a colour or send-list dialog.
        /// </summary>
        private ComboBox CB_Event;
        private Button Btn_Clear;
        private Button Btn_Backspace;
        private Button Btn_ModifyRule;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        /// <summary>
        /// Enabled only by a double-click that leaves a selection. It lets the user drop the
        /// selection without editing it.
        /// </summary>
        private Button Btn_CancelSelected;
        /// <summary>
        /// Bound to DTRxAdv. Its columns are built in Load and are addressed by Name, for example
        /// DGV_RxAdv["Condition", i].
        /// </summary>
        private DataGridView DGV_RxAdv;
        private Button Btn_SaveSetting;
        /// <summary>
        /// The rule table, supplied by the owner of the form through DTRxAdv. Its columns are added
        /// in Load only if it arrives without any.
        /// </summary>
        DataTable dtRxAdv;

        /// <summary>
        /// Lets the owner pass the rule table in before showing the form and read it back after the
        /// form closes.
        /// </summary>
        public DataTable DTRxAdv
        {
            get { return dtRxAdv; }
            set { dtRxAdv = value; }
        }
        /// <summary>
        /// Send-list rows for all rules. Rows belong to a rule through a Relation column with the
        /// same number as the rule's Relation.
        /// </summary>
        DataTable advTxDt;

        /// <summary>
        /// Replaced by the table from TriggerSendConfig when that dialog closes with Save set.
        /// </summary>
        public DataTable AdvTxDt
        {
            get { return advTxDt; }
            set { advTxDt = value; }
        }
        /// <summary>
        /// True from a grid cell click until a successful Modify. While it is set, Insert stays
        /// disabled, the grid is disabled and the Delete buttons are off.
        /// </summary>
        private bool ModifyFlag = false;
        /// <summary>
        /// Grid row index of the rule being edited. It is meaningful only while ModifyFlag is true.
        /// </summary>
        private int ModifyIndex = 0;
        /// <summary>
        /// Text written to the Remark column by Insert and Modify. Each action case in
        /// CB_Event_SelectedIndexChanged sets it.
        /// </summary>
        private string Remark = string.Empty;
        /// <summary>
        /// Group number that ties a rule to its AdvTxDt rows. It is -1 for any action but Send and
        /// 0 or more for Send.
        /// </summary>
        private Int16 Relation = -1;
        /// <summary>
        /// Caret position when the mouse went down. HandleSelected uses it as the anchor of a drag
        /// and updates it.
        /// </summary>
        private int LastStartPosition = 0;
        /// <summary>
        /// Set by a left-button mouse move and cleared on MouseUp, so a plain click never snaps the
        /// selection.
        /// </summary>
        private bool DragFlag = false;
        /// <summary>
        /// Mirrors the action index last handled in CB_Event_SelectedIndexChanged.
        /// </summary>
        private int TriggerIdx = 0;
        /// <summary>
        /// Colour stored with the next inserted or modified rule. Load sets it to white before any
        /// rule can be inserted.
        /// </summary>
        private Color triColor = new Color();
        /// <summary>
        /// Switches the ID value between 3 and 8 hex digits. It is enabled only while CB_Type is on
        /// ID.
        /// </summary>
        private ComboBox CB_mode;
        /// <summary>
        /// Designer container released in Dispose. Nothing in the shown code assigns it, so it
        /// stays null here.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public RxAdvTrigger()
        {
            // Creates the controls and wires every handler. Grid columns and table columns are
            // added later, in RxAdvTrigger_Load.
            InitializeComponent();
        }

        /// <summary>
        /// Runs when the form is first shown. It sets the initial editing state, builds the grid
        /// columns, makes sure DTRxAdv has its columns, binds the grid and restores each rule's
        /// highlight colour.
        /// </summary>
        private void RxAdvTrigger_Load(object sender, EventArgs e)
        {
            // An empty expression needs a condition first, so only Add starts enabled.
            Btn_Add.Enabled = true;
            Btn_And.Enabled = false;
            Btn_Or.Enabled = false;
            Btn_Parenthesis.Enabled = false;
            Btn_InsertRule.Enabled = false;
            Btn_ModifyRule.Enabled = false;
            Btn_CancelSelected.Enabled = false;

            CB_Event.Enabled = false;
            TriggerIdx = 0;
            Relation = -1;

            // These are the same values as case 0 of CB_Event_SelectedIndexChanged. A rule
            // inserted before the action is touched is therefore stored as Stop, with a white
            // highlight.
            triColor = Color.White;
            Remark = "Trigger to Stop";

            // Each grid column gets a Name for cell lookups and a DataPropertyName for binding.
            // Both must equal the DTRxAdv column names added below.
            DataGridViewCheckBoxColumn DGV_00 = new DataGridViewCheckBoxColumn();
            DGV_00.HeaderText = "Enable";
            DGV_00.Name = "Enable";
            DGV_00.Width = 40;
            DGV_00.DataPropertyName = "Enable";
            DGV_RxAdv.Columns.Add(DGV_00);
            DGV_00.Dispose();

            DataGridViewTextBoxColumn DGV_01 = new DataGridViewTextBoxColumn();
            DGV_01.HeaderText = "Condition";
            DGV_01.DataPropertyName = "Condition";
            DGV_01.Name = "Condition";
            DGV_01.Width = 150;
            DGV_RxAdv.Columns.Add(DGV_01);

            DataGridViewTextBoxColumn DGV_02 = new DataGridViewTextBoxColumn();
            DGV_02.HeaderText = "Action";
            DGV_02.DataPropertyName = "Action";
            DGV_02.Name = "Action";
            DGV_02.Width = 40;
            DGV_RxAdv.Columns.Add(DGV_02);

            DataGridViewTextBoxColumn DGV_03 = new DataGridViewTextBoxColumn();
            DGV_03.HeaderText = "Remark";
            DGV_03.Width = 150;
            DGV_03.DataPropertyName = "Remark";
            DGV_03.Name = "Remark";
            DGV_RxAdv.Columns.Add(DGV_03);
            DGV_03.Dispose();

            DataGridViewTextBoxColumn DGV_04 = new DataGridViewTextBoxColumn();
            DGV_04.HeaderText = "Remark2";
            DGV_04.Width = 150;
            DGV_04.DataPropertyName = "Remark2";
            DGV_04.Name = "Remark2";
            // Remark2, tColor and Relation are hidden but still bound. Btn_ModifyRule_Click writes
            // them through grid cells, and CB_Event_SelectedIndexChanged reads Relation back from
            // them.
            DGV_04.Visible = false;
            DGV_RxAdv.Columns.Add(DGV_04);
            DGV_04.Dispose();

            DataGridViewTextBoxColumn DGV_05 = new DataGridViewTextBoxColumn();
            DGV_05.HeaderText = "tColor";
            DGV_05.Visible = false;
            DGV_05.DataPropertyName = "tColor";
            DGV_05.Name = "tColor";
            DGV_RxAdv.Columns.Add(DGV_05);
            DGV_05.Dispose();

            DataGridViewTextBoxColumn DGV_06 = new DataGridViewTextBoxColumn();
            DGV_06.HeaderText = "Relation";
            DGV_06.Visible = false;
            DGV_06.DataPropertyName = "Relation";
            DGV_06.Name = "Relation";
            DGV_RxAdv.Columns.Add(DGV_06);
            DGV_06.Dispose();

            // A button column type whose cells are cast to DataGridViewDisableButtonCell in the
            // CellClick and Modify handlers to switch Enabled on and off.
            DataGridViewDisableButtonColumn btnColumn = new DataGridViewDisableButtonColumn();
            btnColumn.HeaderText = "Delete";
            btnColumn.Text = "Delete";
            // The column has no DataPropertyName, so it is not bound. Every row shows the column's
            // own "Delete" text.
            btnColumn.UseColumnTextForButtonValue = true;
            btnColumn.Name = "Delete";
            btnColumn.Width = 45;
            DGV_RxAdv.Columns.Add(btnColumn);
            btnColumn.Dispose();

            // The table may arrive already filled from an earlier session. Its columns are added
            // only once, so existing rules and their column types are kept.
            if (DTRxAdv.Columns.Count == 0)
            {
                // Insert adds rows by position, so this column order (Enable, Condition, Action,
                // Remark, Remark2, tColor, Relation) must match the argument order in
                // Btn_InsertRule_Click.
                DTRxAdv.Columns.Add("Enable", typeof(bool));
                DTRxAdv.Columns.Add("Condition", typeof(string));
                DTRxAdv.Columns.Add("Action", typeof(string));
                DTRxAdv.Columns.Add("Remark", typeof(string));
                DTRxAdv.Columns.Add("Remark2", typeof(string));
                // tColor is typed as Color and is not a string. Remark2 keeps the same colour as
                // text, and the Load loop reads that text to restore the cell background.
                DTRxAdv.Columns.Add("tColor", typeof(Color));
                // Relation is numeric, so the "Relation DESC" sort in
                // CB_Event_SelectedIndexChanged orders groups by number rather than as text.
                DTRxAdv.Columns.Add("Relation", typeof(Int16));
            }
            // Binding matches grid columns to table columns through DataPropertyName. The names
            // here must match the names added to DTRxAdv.
            DGV_RxAdv.DataSource = DTRxAdv;

            // Grid row i is taken to show table row i, which holds for the freshly bound, unsorted
            // view.
            for (int i = 0; i < DTRxAdv.Rows.Count; i++)
            {
                // Color.Empty.ToString() gives "Color [Empty]". Rows holding that text have no
                // numeric pieces and must skip the index parsing below.
                if (DTRxAdv.Rows[i]["Remark2"].ToString() != Color.Empty.ToString())
                {
                    // Given "Color [A=255, R=0, G=128, B=0]", the indexes below yield 255, 0, 128
                    // and 0.
                    string str = DTRxAdv.Rows[i]["Remark2"].ToString();
                    // Remark2 holds text such as "Color [A=255, R=10, G=20, B=30]". Splitting on
                    // the bracket, '=', ',' and the letters of "Color", "A", "R", "G" and "B"
                    // leaves many empty pieces. The numbers land at fixed indexes: 8 holds A
                    // (255), 11 holds R (10), 14 holds G (20) and 17 holds B (30). Any change to
                    // the Remark2 format string in Btn_InsertRule_Click or Btn_ModifyRule_Click
                    // moves these indexes.
                    int cA = Convert.ToUInt16(str.Split('[', ']', '=', 'C', 'o', 'l', 'r', 'A', 'R', 'G', 'B', ',').GetValue(8));
                    int cR = Convert.ToUInt16(str.Split('[', ']', '=', 'C', 'o', 'l', 'r', 'A', 'R', 'G', 'B', ',').GetValue(11));
                    int cG = Convert.ToUInt16(str.Split('[', ']', '=', 'C', 'o', 'l', 'r', 'A', 'R', 'G', 'B', ',').GetValue(14));
                    int cB = Convert.ToUInt16(str.Split('[', ']', '=', 'C', 'o', 'l', 'r', 'A', 'R', 'G', 'B', ',').GetValue(17));
                    // Cell styles are not stored in the table, so each rule's highlight must be
                    // applied again every time the form loads.
                    DGV_RxAdv["Remark", i].Style.BackColor = Color.FromArgb(cA, cR, cG, cB);
                }
            }

            // A forced collection after building the grid columns. The disposed column objects
            // above stay in use by the grid, which holds its own references to them.
            GC.Collect();
        }

        /// <summary>
        /// Builds one condition token from the three inputs and places it in the expression. A
        /// selection is replaced by the token, which is the "Replace" part of the button text. Then
        /// it sets which buttons may follow, and whether the rule may be inserted.
        /// </summary>
        private void Btn_Add_Click(object sender, EventArgs e)
        {
            // With nothing selected, the new condition goes where the caret is: at the front, in
            // the middle, or at the end. Spaces are normalised so that tokens stay separated by
            // exactly one space, which VerifyRule depends on.
            if (Tx_QuickView.SelectedText == string.Empty)
            {
                // With the caret at the start, the token is prepended with one trailing space, and
                // the rest is trimmed so no double space appears.
                if (Tx_QuickView.SelectionStart == 0)
                    Tx_QuickView.Text = CB_Type.Text + CB_Operator.Text + "'" + Tx_Value.Text + "' " + Tx_QuickView.Text.Trim();
                else if (Tx_QuickView.SelectionStart != Tx_QuickView.Text.Length)
                {
                    string FrontString = string.Empty;
                    string BackString = string.Empty;

                    // The text is cut at the caret, and both halves are trimmed so that exactly
                    // one space ends up on each side of the new token.
                    FrontString = Tx_QuickView.Text.Substring(0, Tx_QuickView.SelectionStart).Trim();
                    BackString = Tx_QuickView.Text.Substring(Tx_QuickView.SelectionStart).Trim();

                    Tx_QuickView.Text = FrontString + " " + CB_Type.Text + CB_Operator.Text + "'" + Tx_Value.Text + "' " + BackString;
                }
                else
                {
                    // On an empty box the token goes in through SelectedText, which also leaves
                    // the caret right after it.
                    if (Tx_QuickView.Text.Length > 0)
                        Tx_QuickView.Text = Tx_QuickView.Text.Trim() + " " + CB_Type.Text + CB_Operator.Text + "'" + Tx_Value.Text + "'";
                    else
                        Tx_QuickView.SelectedText = CB_Type.Text + CB_Operator.Text + "'" + Tx_Value.Text + "'";
                }
            }
            else
                Tx_QuickView.SelectedText = CB_Type.Text + CB_Operator.Text + "'" + Tx_Value.Text + "'";

            // If the text now starts or ends with a dangling AND or OR, another condition is still
            // needed. The caret is moved to that side and only Add is left enabled. Otherwise an
            // operator or parentheses may follow.
            if (Tx_QuickView.Text.Length >= 2)
                if (Tx_QuickView.Text.Substring(0, 3).Contains("AND") || Tx_QuickView.Text.Substring(0, 2).Contains("OR"))
                {
                    // A leading AND or OR needs a condition in front of it. The caret is moved to
                    // 0, so the next Add takes the prepend branch.
                    Btn_Add.Enabled = true;
                    Btn_And.Enabled = false;
                    Btn_Or.Enabled = false;
                    Btn_Parenthesis.Enabled = false;

                    Tx_QuickView.SelectionStart = 0; Tx_QuickView.SelectionLength = 0;

                    Btn_Add.Focus();
                }
                else if (Tx_QuickView.Text.Substring(Tx_QuickView.Text.Length - 3, 3).Contains("AND") || Tx_QuickView.Text.Substring(Tx_QuickView.Text.Length - 2, 2).Contains("OR"))
                {
                    // A trailing operator needs a condition after it. The caret is moved to the
                    // end, so the next Add appends.
                    Btn_Add.Enabled = true;
                    Btn_And.Enabled = false;
                    Btn_Or.Enabled = false;
                    Btn_Parenthesis.Enabled = false;

                    Tx_QuickView.SelectionStart = Tx_QuickView.Text.Length;
                    Tx_QuickView.SelectionLength = 0;

                    Btn_Add.Focus();
                }
                else
                {
                    // The expression ends in a condition, so only an operator or parentheses may
                    // follow, and Add is disabled until one is added.
                    Btn_Add.Enabled = false;
                    Btn_And.Enabled = true;
                    Btn_Or.Enabled = true;
                    Btn_Parenthesis.Enabled = true;

                    Tx_QuickView.SelectionStart = Tx_QuickView.Text.Length;
                    Tx_QuickView.SelectionLength = 0;

                    Btn_And.Focus();
                }

            // Insert follows VerifyRule. Modify stays enabled during edit mode even when the text
            // does not yet verify, because Btn_ModifyRule_Click verifies the text again before
            // writing.
            if (VerifyRule())
            {
                Btn_InsertRule.Enabled = true;
                if (ModifyFlag) Btn_ModifyRule.Enabled = true;
                else Btn_ModifyRule.Enabled = false;
                // The action can be picked only once the expression verifies.
                CB_Event.Enabled = true;
            }
            else
            {
                Btn_InsertRule.Enabled = false;
                if (ModifyFlag) Btn_ModifyRule.Enabled = true;
                else Btn_ModifyRule.Enabled = false;
                CB_Event.Enabled = false;
            }
        }

        /// <summary>
        /// Wraps the whole expression or the selected span in "( " and " )". Since the text then
        /// ends in a closing parenthesis or a condition, an operator is expected next.
        /// </summary>
        private void Btn_Parenthesis_Click(object sender, EventArgs e)
        {
            // With no selection, the whole expression is wrapped. With a partial selection, only
            // the selected span is wrapped, and the text before and after it is kept with single
            // spaces around the parentheses.
            if (Tx_QuickView.SelectionLength == 0)

                Tx_QuickView.Text = "( " + Tx_QuickView.Text.Trim() + " )";

            else
            {
                if (Tx_QuickView.SelectionLength != Tx_QuickView.Text.Length)
                {
                    if (Tx_QuickView.SelectionStart == 0)
                    {
                        // The selection starts at 0, so everything after it is the tail. For
                        // "ID='1' AND RTR='0'" with "ID='1'" selected, the result is "( ID='1' )
                        // AND RTR='0'".
                        string B = Tx_QuickView.Text.Substring(Tx_QuickView.SelectionLength);
                        Tx_QuickView.Text = "( " + Tx_QuickView.SelectedText.Trim() + " ) " + B.Trim();
                    }
                    else
                    {
                        if (Tx_QuickView.Text.Length == Tx_QuickView.SelectionStart + Tx_QuickView.SelectionLength)
                        {
                            // The selection runs to the end, so everything before it is the head,
                            // and the new parenthesis pair closes the text.
                            string F = Tx_QuickView.Text.Substring(0, Tx_QuickView.Text.Length - Tx_QuickView.SelectionLength);
                            Tx_QuickView.Text = F.Trim() + " ( " + Tx_QuickView.SelectedText.Trim() + " )";
                        }
                        else
                        {
                            // A selection in the middle is wrapped, and single spaces are kept
                            // between head, parentheses and tail.
                            string F = Tx_QuickView.Text.Substring(0, Tx_QuickView.SelectionStart);
                            string B = Tx_QuickView.Text.Substring(Tx_QuickView.SelectionStart + Tx_QuickView.SelectionLength);
                            Tx_QuickView.Text = F.Trim() + " ( " + Tx_QuickView.SelectedText.Trim() + " ) " + B.Trim();
                        }
                    }
                }
                else
                {
                    Tx_QuickView.Text = "( " + Tx_QuickView.Text.Trim() + " )";
                }
            }

            // The caret goes to the end, so a following And or Or appends.
            Tx_QuickView.SelectionStart = Tx_QuickView.Text.Length;
            Tx_QuickView.SelectionLength = 0;

            // A closing parenthesis ends the text or the wrapped span, so a condition cannot
            // follow directly and Add is disabled.
            Btn_Add.Enabled = false;
            Btn_And.Enabled = true;
            Btn_Or.Enabled = true;
            Btn_Parenthesis.Enabled = true;
            // As in the other handlers, Insert is offered for a new rule and Modify for an edited
            // one.
            if(ModifyFlag)
            {
                Btn_InsertRule.Enabled = false;
                Btn_ModifyRule.Enabled = true;
                CB_Event.Enabled = true;
            }
            else
            {
                Btn_InsertRule.Enabled = true;
                Btn_ModifyRule.Enabled = false;
                CB_Event.Enabled = true;
            }

            if (Tx_QuickView.SelectionLength > 0)
                Btn_CancelSelected.Enabled = false;
        }

        /// <summary>
        /// Adds AND at the caret, or flips a selected OR. Button states then follow from whether
        /// the text now needs another condition.
        /// </summary>
        private void Btn_And_Click(object sender, EventArgs e)
        {
            // With a selection, pressing And turns a selected "OR" into "AND" in place. Any other
            // selected text is left as it is, and only the button state is recomputed from the
            // last token.
            if (Tx_QuickView.SelectedText != string.Empty)
            {
                // Only a selection of exactly "OR" is replaced. A double-click on an operator
                // token gives such a selection.
                if (Tx_QuickView.SelectedText == "OR") { Tx_QuickView.SelectedText = "AND"; }

                // The last token decides the state. A trailing operator still needs a condition,
                // so Insert, Modify and the action box are disabled.
                String[] Rules = Tx_QuickView.Text.Trim().Split(' ');
                if (Rules[Rules.Length - 1] == "AND" || Rules[Rules.Length - 1] == "OR")
                {
                    Btn_Add.Enabled = true;
                    Btn_And.Enabled = false;
                    Btn_Or.Enabled = false;
                    Btn_Parenthesis.Enabled = false;
                    Btn_InsertRule.Enabled = false;
                    Btn_ModifyRule.Enabled = false;
                    CB_Event.Enabled = false;
                }
                else
                {
                    Btn_Add.Enabled = false;
                    Btn_And.Enabled = true;
                    Btn_Or.Enabled = true;
                    Btn_Parenthesis.Enabled = true;
                    if (ModifyFlag)
                    {
                        Btn_InsertRule.Enabled = false;
                        Btn_ModifyRule.Enabled = true;
                        CB_Event.Enabled = true;
                    }
                    else
                    {
                        Btn_InsertRule.Enabled = true;
                        Btn_ModifyRule.Enabled = false;
                        CB_Event.Enabled = true;
                    }
                }
            }
            else
            {
                // With the caret at the end, AND is appended and a condition must follow, so only
                // Add is enabled. With the caret in the middle, AND is inserted between existing
                // tokens and the expression is treated as complete.
                if (Tx_QuickView.SelectionStart == Tx_QuickView.Text.Length)
                {
                    // The trailing space is removed later by the Trim in Btn_Add_Click, which then
                    // appends the condition with one space.
                    Tx_QuickView.Text = Tx_QuickView.Text.Trim() + " AND ";
                    Btn_Add.Enabled = true;
                    Btn_And.Enabled = false;
                    Btn_Or.Enabled = false;
                    Btn_Parenthesis.Enabled = false;
                    Btn_InsertRule.Enabled = false;
                    Btn_ModifyRule.Enabled = false;
                    CB_Event.Enabled = false;
                }
                else
                {
                    // The caret position splits the text. For "ID='1' RTR='0'" with the caret at
                    // 7, the result is "ID='1' AND RTR='0'".
                    string F = Tx_QuickView.Text.Substring(0, Tx_QuickView.SelectionStart);
                    string B = Tx_QuickView.Text.Substring(Tx_QuickView.SelectionStart);
                    Tx_QuickView.Text = F.Trim() + " AND " + B.Trim();
                    Btn_Add.Enabled = false;
                    Btn_And.Enabled = true;
                    Btn_Or.Enabled = true;
                    Btn_Parenthesis.Enabled = true;
                    if (ModifyFlag)
                    {
                        Btn_InsertRule.Enabled = false;
                        Btn_ModifyRule.Enabled = true;
                        CB_Event.Enabled = true;
                    }
                    else
                    {
                        Btn_InsertRule.Enabled = true;
                        Btn_ModifyRule.Enabled = false;
                        CB_Event.Enabled = true;
                    }
                }
                // Typing an operator ends any double-click selection workflow, so Cancel Selected
                // is turned off.
                if (Btn_CancelSelected.Enabled) Btn_CancelSelected.Enabled = false;
            }

            // The caret is put at the end, so a following Add appends the next condition.
            Tx_QuickView.SelectionStart = Tx_QuickView.Text.Length;
            Tx_QuickView.SelectionLength = 0;

            if (Tx_QuickView.SelectionLength > 0)
                Btn_CancelSelected.Enabled = false;
        }

        /// <summary>
        /// Adds OR at the caret, or flips a selected AND, and then sets button states from the last
        /// token, as Btn_And_Click does.
        /// </summary>
        private void Btn_Or_Click(object sender, EventArgs e)
        {
            // This mirrors Btn_And_Click: a selected "AND" is turned into "OR" in place.
            if (Tx_QuickView.SelectedText != string.Empty)
            {
                // Only an exact "AND" selection is swapped, so the spacing around it stays as it
                // was.
                if (Tx_QuickView.SelectedText == "AND") { Tx_QuickView.SelectedText = "OR"; }

                String[] Rules = Tx_QuickView.Text.Trim().Split(' ');
                if (Rules[Rules.Length - 1] == "AND" || Rules[Rules.Length - 1] == "OR")
                {
                    Btn_Add.Enabled = true;
                    Btn_And.Enabled = false;
                    Btn_Or.Enabled = false;
                    Btn_Parenthesis.Enabled = false;
                    Btn_InsertRule.Enabled = false;
                    Btn_ModifyRule.Enabled = false;
                    CB_Event.Enabled = false;
                }
                else
                {
                    Btn_Add.Enabled = false;
                    Btn_And.Enabled = true;
                    Btn_Or.Enabled = true;
                    Btn_Parenthesis.Enabled = true;
                    if (ModifyFlag)
                    {
                        Btn_InsertRule.Enabled = false;
                        Btn_ModifyRule.Enabled = true;
                        CB_Event.Enabled = true;
                    }
                    else
                    {
                        Btn_InsertRule.Enabled = true;
                        Btn_ModifyRule.Enabled = false;
                        CB_Event.Enabled = true;
                    }
                }
                // As with the unselected path in Btn_And_Click, Cancel Selected is turned off once
                // an operator has been handled.
                if (Btn_CancelSelected.Enabled) Btn_CancelSelected.Enabled = false;
            }
            else
            {
                // Unlike And, inserting OR always leaves only Add enabled, whether OR is appended
                // or inserted in the middle.
                if (Tx_QuickView.SelectionStart == Tx_QuickView.Text.Length)
                    Tx_QuickView.Text = Tx_QuickView.Text.Trim() + " OR ";
                else
                {
                    // The text is split at the caret, and the operator is placed between the
                    // trimmed halves with single spaces.
                    string F = Tx_QuickView.Text.Substring(0, Tx_QuickView.SelectionStart);
                    string B = Tx_QuickView.Text.Substring(Tx_QuickView.SelectionStart);
                    Tx_QuickView.Text = F.Trim() + " OR " + B.Trim();
                }
                // Inserted OR is treated as needing a condition after it, even in the middle, so
                // Insert and the action box stay off until Add verifies the rule.
                Btn_Add.Enabled = true;
                Btn_And.Enabled = false;
                Btn_Or.Enabled = false;
                Btn_Parenthesis.Enabled = false;
                Btn_InsertRule.Enabled = false;
                Btn_ModifyRule.Enabled = false;
                CB_Event.Enabled = false;
            }

            // The caret is moved to the end in every branch, so the next Add appends.
            Tx_QuickView.SelectionStart = Tx_QuickView.Text.Length;
            Tx_QuickView.SelectionLength = 0;

            if (Tx_QuickView.SelectionLength > 0)
                Btn_CancelSelected.Enabled = false;
        }

        /// <summary>
        /// Empties the expression and returns the buttons to the start state. ModifyFlag and
        /// ModifyIndex are left as they are, so an edit in progress continues.
        /// </summary>
        private void Btn_Clear_Click(object sender, EventArgs e)
        {
            Tx_QuickView.Clear();
            Btn_Add.Enabled = true;
            Btn_And.Enabled = false;
            Btn_Or.Enabled = false;
            Btn_Parenthesis.Enabled = false;
            Btn_InsertRule.Enabled = false;
            Btn_ModifyRule.Enabled = false;
            CB_Event.Enabled = false;
        }

        /// <summary>
        /// This checks the rule text built in Tx_QuickView. It returns true only when parentheses
        /// are balanced, each condition has a known name, an operator and one quoted hex value, and
        /// conditions alternate with AND or OR. Empty text returns false.
        /// </summary>
        private bool VerifyRule()
        {
            // For "( ID='1A3' OR Data0>'0F' ) AND RTR='0'", the counts give 1 and 1, each
            // condition parses as hex, and conditions and operators alternate, so the method
            // returns true.
            bool result = false;

            // Empty text has no tokens, so it is rejected before Split runs.
            if (Tx_QuickView.Text.Length == 0) return false;

            string[] Rules = Tx_QuickView.Text.Trim().Split(' ');

            // The rule is split on single spaces, so every operator, parenthesis and condition
            // must be its own space-separated token. A rule may not start or end with AND or OR.
            if (Rules[0] == "AND" || Rules[0] == "OR" || Rules[Rules.Length - 1] == "AND" || Rules[Rules.Length - 1] == "OR") return false;

            // Both counters run over the whole token list before any token is checked on its own.
            int OpenCount = 0;
            int CloseCount = 0;
            int QuoteCount = 0;
            int TokenLength = 0;
            string strValue = string.Empty;

            for (int i = 0; i < Rules.Length; i++)
            {
                // Only a token that is exactly "(" or ")" is counted. A parenthesis glued to a
                // condition would be seen as part of that token instead.
                if (Rules[i] == "(") OpenCount++;
                if (Rules[i] == ")") CloseCount++;
            }
            // Only the counts of "(" and ")" are compared here, so ") (" passes this step.
            // Ordering is left to the later checks.
            if (OpenCount == CloseCount) result = true;
            else return result;

            // Each token is checked according to its first character. The first failing token ends
            // the method at once.
            for (int i = 0; i < Rules.Length; i++)
            {
                if (Rules[i].Length > 0)
                {
                    switch (Rules[i].Substring(0, 1))
                    {
                        // An opening parenthesis needs no check here. Its pairing was covered by
                        // the counts above.
                        case "(":
                            break;
                        case ")":
                            // A closing parenthesis that is not the last token must be followed by
                            // AND, OR or another ")".
                            if (i != Rules.Length - 1)
                                if (Rules[i + 1] != "AND" && Rules[i + 1] != "OR" && Rules[i + 1] != ")")
                                    result = false;
                                else
                                    result = true;
                            break;
                        case "I":
                            // The first letter alone picks the case, so "ID" must appear somewhere
                            // in the token for it to count as an ID condition.
                            if (!Rules[i].Contains("ID")) return false;
                            QuoteCount = 0;
                            for (int j = 0; j < Rules[i].Length; j++)
                            {
                                if (Rules[i].Substring(j, 1) == "'")
                                {
                                    QuoteCount++;
                                }
                            }
                            // A condition must hold exactly one quoted value. Any other quote
                            // count rejects the whole rule at once.
                            if (QuoteCount != 2) return false;

                            // The plain "=" test already covers "<=" and ">=", so any token
                            // holding "=", "<" or ">" passes this step.
                            if (Rules[i].Contains("=") || Rules[i].Contains("<") || Rules[i].Contains(">") || Rules[i].Contains("<=") || Rules[i].Contains(">="))
                                result = true;
                            else
                                result = false;

                            // An operator left as the last character means no value follows it, so
                            // the condition is rejected.
                            if (Rules[i].Substring(Rules[i].Length - 1) == "=" || Rules[i].Substring(Rules[i].Length - 1) == ">" || Rules[i].Substring(Rules[i].Length - 1) == "<")
                                result = false;
                            strValue = string.Empty;
                            TokenLength = Rules[i].Length;
                            // Each token has the form Name, operator, a quote, the value, then a
                            // closing quote. The value is cut out by fixed offsets. For example,
                            // "ID='1A3'" has length 8, so Substring(4, 3) gives "1A3". "ID>='1A3'"
                            // has length 9, so Substring(5, 3) gives the same value. Two-character
                            // operators shift the start by one.
                            if (Rules[i].Contains(">=") || Rules[i].Contains("<=")) strValue = Rules[i].Substring(5, TokenLength - 6);
                            else strValue = Rules[i].Substring(4, TokenLength - 5);

                            // Convert.ToInt32 with base 16 throws on a non-hex character or on an
                            // empty value, such as a token like "ID=''".
                            try
                            {
                                // The value is only checked to be parsable as hexadecimal, and the
                                // parsed number is discarded. A parse failure shows the exception
                                // text and marks the rule invalid.
                                System.Convert.ToInt32(strValue, 16);
                            }
                            catch (Exception s)
                            {
                                MessageBox.Show(s.Message);
                                result = false;
                            }
                            break;
                        // Mode conditions follow the same checks as ID. Only the name length, and
                        // with it the value offsets, differ.
                        case "M":
                            if (!Rules[i].Contains("Mode")) return false;
                            QuoteCount = 0;
                            for (int j = 0; j < Rules[i].Length; j++)
                            {
                                if (Rules[i].Substring(j, 1) == "'")
                                {
                                    QuoteCount++;
                                }
                            }
                            if (QuoteCount != 2) return false;

                            if (Rules[i].Contains("=") || Rules[i].Contains("<") || Rules[i].Contains(">") || Rules[i].Contains("<=") || Rules[i].Contains(">="))
                                result = true;
                            else
                                result = false;

                            if (Rules[i].Substring(Rules[i].Length - 1) == "=" || Rules[i].Substring(Rules[i].Length - 1) == ">" || Rules[i].Substring(Rules[i].Length - 1) == "<")
                                result = false;
                            strValue = string.Empty;
                            TokenLength = Rules[i].Length;
                            // "Mode" is 4 characters, so the value starts at 6 after "='" and at 7
                            // after ">='". For example, "Mode='1'" gives Substring(6, 1), which is
                            // "1".
                            if (Rules[i].Contains(">=") || Rules[i].Contains("<=")) strValue = Rules[i].Substring(7, TokenLength - 8);
                            else strValue = Rules[i].Substring(6, TokenLength - 7);

                            try
                            {
                                System.Convert.ToInt32(strValue, 16);
                            }
                            catch (Exception s)
                            {
                                MessageBox.Show(s.Message);
                                result = false;
                            }
                            break;
                        // RTR conditions follow the same checks as ID, with a three-letter name.
                        case "R":
                            if (!Rules[i].Contains("RTR")) return false;
                            QuoteCount = 0;
                            for (int j = 0; j < Rules[i].Length; j++)
                            {
                                if (Rules[i].Substring(j, 1) == "'")
                                {
                                    QuoteCount++;
                                }
                            }
                            if (QuoteCount != 2) return false;

                            if (Rules[i].Contains("=") || Rules[i].Contains("<") || Rules[i].Contains(">") || Rules[i].Contains("<=") || Rules[i].Contains(">="))
                                result = true;
                            else
                                result = false;

                            if (Rules[i].Substring(Rules[i].Length - 1) == "=" || Rules[i].Substring(Rules[i].Length - 1) == ">" || Rules[i].Substring(Rules[i].Length - 1) == "<")
                                result = false;

                            strValue = string.Empty;
                            TokenLength = Rules[i].Length;
                            // "RTR" is 3 characters, so the value starts at 5, or at 6 with a
                            // two-character operator. "RTR='0'" has length 7, so Substring(5, 1)
                            // gives "0".
                            if (Rules[i].Contains(">=") || Rules[i].Contains("<=")) strValue = Rules[i].Substring(6, TokenLength - 7);
                            else strValue = Rules[i].Substring(5, TokenLength - 6);

                            try
                            {
                                System.Convert.ToInt32(strValue, 16);
                            }
                            catch (Exception s)
                            {
                                MessageBox.Show(s.Message);
                                result = false;
                            }
                            break;
                        // Length conditions follow the same checks, with a six-letter name.
                        case "L":
                            if (!Rules[i].Contains("Length")) return false;
                            QuoteCount = 0;
                            for (int j = 0; j < Rules[i].Length; j++)
                            {
                                if (Rules[i].Substring(j, 1) == "'")
                                {
                                    QuoteCount++;
                                }
                            }
                            if (QuoteCount != 2) return false;

                            if (Rules[i].Contains("=") || Rules[i].Contains("<") || Rules[i].Contains(">") || Rules[i].Contains("<=") || Rules[i].Contains(">="))
                                result = true;
                            else
                                result = false;

                            if (Rules[i].Substring(Rules[i].Length - 1) == "=" || Rules[i].Substring(Rules[i].Length - 1) == ">" || Rules[i].Substring(Rules[i].Length - 1) == "<")
                                result = false;

                            strValue = string.Empty;
                            TokenLength = Rules[i].Length;
                            // "Length" is 6 characters, so the value starts at 8, or at 9 with a
                            // two-character operator. "Length='8'" has length 10, so Substring(8,
                            // 1) gives "8".
                            if (Rules[i].Contains(">=") || Rules[i].Contains("<=")) strValue = Rules[i].Substring(9, TokenLength - 10);
                            else strValue = Rules[i].Substring(8, TokenLength - 9);

                            try
                            {
                                System.Convert.ToInt32(strValue, 16);
                            }
                            catch (Exception s)
                            {
                                MessageBox.Show(s.Message);
                                result = false;
                            }
                            break;
                        // Data conditions follow the same checks, with the five-letter names Data0
                        // to Data7.
                        case "D":
                            if (!Rules[i].Contains("Data")) return false;
                            QuoteCount = 0;
                            for (int j = 0; j < Rules[i].Length; j++)
                            {
                                if (Rules[i].Substring(j, 1) == "'")
                                {
                                    QuoteCount++;
                                }
                            }
                            if (QuoteCount != 2) return false;

                            if (Rules[i].Contains("=") || Rules[i].Contains("<") || Rules[i].Contains(">") || Rules[i].Contains("<=") || Rules[i].Contains(">="))
                                result = true;
                            else
                                result = false;

                            if (Rules[i].Substring(Rules[i].Length - 1) == "=" || Rules[i].Substring(Rules[i].Length - 1) == ">" || Rules[i].Substring(Rules[i].Length - 1) == "<")
                                result = false;

                            strValue = string.Empty;
                            TokenLength = Rules[i].Length;
                            // "Data0" to "Data7" are 5 characters, so the value starts at 7, or at
                            // 8 with a two-character operator. "Data3='FF'" has length 10, so
                            // Substring(7, 2) gives "FF".
                            if (Rules[i].Contains(">=") || Rules[i].Contains("<=")) strValue = Rules[i].Substring(8, TokenLength - 9);
                            else strValue = Rules[i].Substring(7, TokenLength - 8);

                            try
                            {
                                System.Convert.ToInt32(strValue, 16);
                            }
                            catch (Exception s)
                            {
                                MessageBox.Show(s.Message);
                                result = false;
                            }
                            break;
                        // A token starting with "A" must be exactly "AND". Anything else, such as
                        // "ANDX", fails.
                        case "A":
                            if (Rules[i] != "AND") result = false;
                            break;
                        case "O":
                            if (Rules[i] != "OR") result = false;
                            break;
                        default:
                            break;
                    }
                    // A token that failed its checks rejects the rule, so that a later token
                    // cannot set result back to true.
                    if (!result) return false;
                }
            }

            // This final pass skips parentheses and checks that conditions and operators
            // alternate. Two conditions or two operators next to each other end validation with
            // false, and parentheses with no condition in them are no rule.
            string PrevToken = string.Empty;

            // Parentheses are skipped here, so "ID='1' ( AND RTR='0' )" is judged only by the
            // sequence ID, AND, RTR.
            for (int i = 0; i < Rules.Length; i++)
            {
                // The first non-parenthesis token only seeds PrevToken. If a rule has a single
                // condition, result is left as set by the earlier passes.
                if (Rules[i] != "(" && Rules[i] != ")")
                {
                    if (PrevToken == string.Empty)
                    {
                        PrevToken = Rules[i];
                    }
                    else
                    {
                        // Tokens are grouped by their first letter. I, M, R, L and D mark
                        // conditions, and A and O mark operators.
                        string PrevKind = PrevToken.Substring(0, 1);
                        string Kind = Rules[i].Substring(0, 1);

                        switch (PrevKind)
                        {
                            case "I":
                            case "M":
                            case "R":
                            case "L":
                            case "D":
                                if (Kind == "A" || Kind == "O")
                                {
                                    result = true;
                                    PrevToken = Rules[i];
                                }
                                else return false;
                                break;
                            case "A":
                            case "O":
                                if (Kind == "I" || Kind == "M" || Kind == "R" || Kind == "L" || Kind == "D")
                                {
                                    result = true;
                                    PrevToken = Rules[i];
                                }
                                else return false;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            // Text made only of parentheses leaves PrevToken empty, and holds no condition.
            if (PrevToken == string.Empty) return false;
            GC.Collect();
            return result;
        }

        /// <summary>
        /// A rule is appended with Enable set to true. The colour is stored twice: as a Color in
        /// tColor and as text in Remark2, which RxAdvTrigger_Load parses back. Relation links the
        /// rule to rows in AdvTxDt; -1 is used for actions other than Send.
        /// </summary>
        private void Btn_InsertRule_Click(object sender, EventArgs e)
        {
            // A rule is stored only after VerifyRule passes again. The button may have been
            // enabled while the text was different.
            if (VerifyRule())
            {
                // The arguments follow the column order set in Load. Remark2 gets the same text
                // layout that Load parses back by fixed split indexes.
                DTRxAdv.Rows.Add(true, Tx_QuickView.Text, CB_Event.Text, Remark, string.Format("Color [A={0}, R={1}, G={2}, B={3}]",
                    triColor.A, triColor.R, triColor.G, triColor.B), triColor, Relation);

                // The new row is the last grid row, because the grid is bound to DTRxAdv and the
                // row was just appended to the table.
                DGV_RxAdv.Rows[DGV_RxAdv.Rows.Count - 1].Cells["Remark"].Style.BackColor = triColor;

                // After a successful insert the editor returns to the empty state, where a new
                // rule must start with a condition.
                Tx_QuickView.Clear();
                Btn_Add.Enabled = true;
                Btn_And.Enabled = false;
                Btn_Or.Enabled = false;
                Btn_Parenthesis.Enabled = false;
                Btn_InsertRule.Enabled = false;
                Btn_ModifyRule.Enabled = false;
                CB_Event.Enabled = false;

                // Resetting the action to index 0 raises CB_Event_SelectedIndexChanged. That sets
                // Relation back to -1 and the colour back to white for the next rule.
                CB_Event.SelectedIndex = 0;
            }
            else
            {
                // On failure the text is kept for correction, and the buttons are set as if the
                // expression ended in a condition.
                MessageBox.Show("The rule statement is not fitting the format.");

                Btn_Add.Enabled = false;
                Btn_And.Enabled = true;
                Btn_Or.Enabled = true;
                Btn_Parenthesis.Enabled = true;
                if (ModifyFlag)
                {
                    Btn_InsertRule.Enabled = false;
                    Btn_ModifyRule.Enabled = true;
                    CB_Event.Enabled = true;
                }
                else
                {
                    Btn_InsertRule.Enabled = true;
                    Btn_ModifyRule.Enabled = false;
                    CB_Event.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Deleting a selected parenthesis also deletes its partner, so the counts stay balanced.
        /// Any other selection is cut out, with spaces normalised around the gap.
        /// </summary>
        private void Btn_Backspace_Click(object sender, EventArgs e)
        {
            // This branch also matches empty text with no selection (0 equals 0), which simply
            // clears it again.
            if (Tx_QuickView.SelectionLength == Tx_QuickView.Text.Length)
            {
                Tx_QuickView.Clear();
            }
            else
            {
                // With no selection and non-empty text, nothing is removed, and only the button
                // states below are recomputed.
                if (Tx_QuickView.SelectedText != string.Empty)
                {
                    if (Tx_QuickView.SelectedText == "(" || Tx_QuickView.SelectedText == ")")
                    {
                        if (Tx_QuickView.SelectedText == ")")
                        {
                            // Tokens come from the trimmed text, while the selection offset comes
                            // from the untrimmed text. The mapping below assumes the text has no
                            // leading spaces.
                            string[] SplitRules = Tx_QuickView.Text.Trim().Split(' ');
                            int Start = Tx_QuickView.SelectionStart;
                            int Count1 = 0;
                            int Pos1 = 0;
                            int Pos2 = 0;

                            // This maps the character offset of the selection to a token index.
                            // Count1 adds each token's length plus one for the space. For "(
                            // ID='1' )" with the selection at 9, the running ends are 1, 8 and 10,
                            // so token 2 (")") is found.
                            for (int i = 0; i < SplitRules.Length; i++)
                            {
                                Count1 += SplitRules[i].Length;
                                if (Start < Count1)
                                {
                                    Start = Count1 - SplitRules[i].Length;
                                    Pos1 = i; break;
                                }
                                Count1++;
                            }

                            // The matching "(" for a selected ")" is the nearest "(" before it
                            // that no ")" in between has closed.
                            int Depth = 0;
                            // The scan starts on the selected ")" itself, so Depth becomes 1
                            // first. For "( ( A ) OR B )" with the last ")" selected, Depth rises
                            // to 2 at index 3 and falls to 0 at index 0.
                            for (int i = Pos1; i >= 0; i--)
                            {
                                if (SplitRules[i] == ")") Depth++;
                                if (SplitRules[i] == "(" && --Depth == 0)
                                {
                                    Pos2 = i;
                                    break;
                                }
                            }

                            // The text is rebuilt from the remaining tokens, so any uneven spacing
                            // in the old text is normalised.
                            Tx_QuickView.Clear();

                            for (int i = 0; i < SplitRules.Length; i++)
                            {
                                if (i == Pos1 || i == Pos2) continue;
                                // The text is rebuilt with a trailing space after every token. The
                                // caret is then put at the very end.
                                Tx_QuickView.Text += SplitRules[i].Trim() + " ";
                            }

                            Tx_QuickView.SelectionStart = Tx_QuickView.Text.Length;
                        }
                        else
                        {
                            // A selected "(" is mapped to its token index the same way as a
                            // selected ")".
                            string[] SplitRules = Tx_QuickView.Text.Trim().Split(' ');
                            int Start = Tx_QuickView.SelectionStart;
                            int Count1 = 0;
                            int Pos1 = 0;
                            int Pos2 = 0;

                            for (int i = 0; i < SplitRules.Length; i++)
                            {
                                Count1 += SplitRules[i].Length;
                                if (Start < Count1)
                                {
                                    Start = Count1 - SplitRules[i].Length;
                                    Pos1 = i;
                                    break;
                                }
                                Count1++;
                            }

                            int LeftCount = 0; int RightCount = 0;
                            // For a selected "(", the tokens after it are counted, and the first
                            // ")" that closes as many "(" as were opened is removed. For
                            // "( ( A ) OR B )", the first "(" pairs with the last ")".
                            for (int i = Pos1; i < SplitRules.Length; i++)
                            {
                                if (SplitRules[i] == "(") LeftCount++;
                                if (SplitRules[i] == ")")
                                {
                                    RightCount++;
                                    if(RightCount == LeftCount)
                                    {
                                        Pos2 = i; 
                                        break;
                                    }
                                }
                            }

                            Tx_QuickView.Clear();

                            for (int i = 0; i < SplitRules.Length; i++)
                            {
                                if (i == Pos1 || i == Pos2) continue;
                                Tx_QuickView.Text += SplitRules[i].Trim() + " ";
                            }

                            Tx_QuickView.SelectionStart = Tx_QuickView.Text.Length;
                        }
                    }
                    else
                    {
                        // The selection reaches the end of the text, so only the head is kept. Its
                        // trailing space is trimmed, and the caret is put at the new end.
                        if (Tx_QuickView.Text.Length == Tx_QuickView.SelectionStart + Tx_QuickView.SelectionLength)
                        {
                            Tx_QuickView.Text = Tx_QuickView.Text.Substring(0, Tx_QuickView.SelectionStart).Trim();
                            Tx_QuickView.SelectionStart = Tx_QuickView.Text.Length;
                        }
                        else
                        {
                            // The selection starts at 0, so only the tail is kept.
                            if (Tx_QuickView.SelectionStart == 0)
                            {
                                Tx_QuickView.Text = Tx_QuickView.Text.Substring(Tx_QuickView.SelectionLength).Trim();
                                // After the head is cut, a leading operator needs a condition in
                                // front of it. The caret is then moved to 0, which the state
                                // checks below read as needing Add.
                                if (Tx_QuickView.Text.Length >= 3)
                                    if (Tx_QuickView.Text.Substring(0, 3).Contains("AND") || Tx_QuickView.Text.Substring(0, 2).Contains("OR"))
                                    {
                                        Tx_QuickView.SelectionStart = 0;
                                    }
                                    else if (Tx_QuickView.Text.Substring(Tx_QuickView.Text.Length - 3, 3).Contains("AND") || Tx_QuickView.Text.Substring(Tx_QuickView.Text.Length - 2, 2).Contains("OR"))
                                    {
                                        Tx_QuickView.SelectionStart = Tx_QuickView.Text.Length;
                                    }
                                    else
                                    {
                                        Tx_QuickView.SelectionStart = Tx_QuickView.Text.Length;
                                    }
                                else
                                {
                                    // Text shorter than three characters cannot be tested for
                                    // operators, so the caret is put at the start.
                                    Tx_QuickView.SelectionStart = 0;
                                }
                            }
                            else
                            {
                                // The selection is in the middle. Head and tail are joined with
                                // one space, and the caret is put back where the cut began.
                                int start = Tx_QuickView.SelectionStart;
                                string f = Tx_QuickView.Text.Substring(0, start);
                                string b = Tx_QuickView.Text.Substring(start + Tx_QuickView.SelectionLength);
                                Tx_QuickView.Text = f.Trim() + " " + b.Trim();
                                // Focus is given before the caret is set, so the caret is placed
                                // on the focused box.
                                Tx_QuickView.Focus();
                                Tx_QuickView.SelectionStart = start;
                                Tx_QuickView.SelectionLength = 0;
                            }
                        }
                    }
                }
            }

            // A lone operator left after deletion puts the caret at the front, so the checks below
            // treat the text as needing a condition.
            if (Tx_QuickView.Text == "AND" || Tx_QuickView.Text == "OR")
            {
                Tx_QuickView.SelectionStart = 0;
            }

            // Empty text needs a condition first, so the buttons return to the start state.
            if (Tx_QuickView.Text.Length == 0)
            {
                Btn_Add.Enabled = true;
                Btn_And.Enabled = false;
                Btn_Or.Enabled = false;
                Btn_Parenthesis.Enabled = false;
                Btn_InsertRule.Enabled = false;
                Btn_ModifyRule.Enabled = false;
                CB_Event.Enabled = false;
            }
            else
            {
                // The caret position after the deletion decides which side of the text is checked
                // for a dangling operator.
                if (Tx_QuickView.SelectionStart == 0)
                {
                    if (Tx_QuickView.Text.Length >= 3)
                        if (Tx_QuickView.Text.Substring(0, 3).Contains("AND") || Tx_QuickView.Text.Substring(0, 2).Contains("OR"))
                        {
                            Btn_Add.Enabled = true;
                            Btn_And.Enabled = false;
                            Btn_Or.Enabled = false;
                            Btn_Parenthesis.Enabled = false;
                            Btn_InsertRule.Enabled = false;
                            Btn_ModifyRule.Enabled = false;
                            CB_Event.Enabled = false;
                        }
                        else
                        {
                            Btn_Add.Enabled = false;
                            Btn_And.Enabled = true;
                            Btn_Or.Enabled = true;
                            Btn_Parenthesis.Enabled = true;
                            if (ModifyFlag)
                            {
                                Btn_InsertRule.Enabled = false;
                                Btn_ModifyRule.Enabled = true;
                                CB_Event.Enabled = true;
                            }
                            else
                            {
                                Btn_InsertRule.Enabled = true;
                                Btn_ModifyRule.Enabled = false;
                                CB_Event.Enabled = true;
                            }
                        }
                    else
                    {
                        Btn_Add.Enabled = true;
                        Btn_And.Enabled = false;
                        Btn_Or.Enabled = false;
                        Btn_Parenthesis.Enabled = false;
                        Btn_InsertRule.Enabled = false;
                        Btn_ModifyRule.Enabled = false;
                        CB_Event.Enabled = false;
                    }
                }
                else
                {
                    // The caret is in the middle. If the text after it starts with an operator, a
                    // condition belongs at the caret.
                    if (Tx_QuickView.SelectionStart != Tx_QuickView.Text.Length)
                    {
                        if (Tx_QuickView.Text.Substring(Tx_QuickView.SelectionStart).StartsWith("AND") || Tx_QuickView.Text.Substring(Tx_QuickView.SelectionStart).StartsWith("OR"))
                        {
                            Btn_Add.Enabled = true;
                            Btn_And.Enabled = false;
                            Btn_Or.Enabled = false;
                            Btn_Parenthesis.Enabled = false;
                            Btn_InsertRule.Enabled = false;
                            Btn_ModifyRule.Enabled = false;
                            CB_Event.Enabled = false;
                        }
                        else
                        {
                            Btn_Add.Enabled = false;
                            Btn_And.Enabled = true;
                            Btn_Or.Enabled = true;
                            Btn_Parenthesis.Enabled = true;
                            if (ModifyFlag)
                            {
                                Btn_InsertRule.Enabled = false;
                                Btn_ModifyRule.Enabled = true;
                                CB_Event.Enabled = true;
                            }
                            else
                            {
                                Btn_InsertRule.Enabled = true;
                                Btn_ModifyRule.Enabled = false;
                                CB_Event.Enabled = true;
                            }
                        }
                    }
                    else
                    {
                        // The caret is at the end, so the last characters are checked for a
                        // trailing AND or OR.
                        if (Tx_QuickView.Text.Substring(Tx_QuickView.SelectionStart - 3, 3).Contains("AND") || Tx_QuickView.Text.Substring(Tx_QuickView.SelectionStart - 2, 2).Contains("OR"))
                        {
                            Btn_Add.Enabled = true;
                            Btn_And.Enabled = false;
                            Btn_Or.Enabled = false;
                            Btn_Parenthesis.Enabled = false;
                            Btn_InsertRule.Enabled = false;
                            Btn_ModifyRule.Enabled = false;
                            CB_Event.Enabled = false;
                        }
                        else
                        {
                            Btn_Add.Enabled = false;
                            Btn_And.Enabled = true;
                            Btn_Or.Enabled = true;
                            Btn_Parenthesis.Enabled = true;
                            if (ModifyFlag)
                            {
                                Btn_InsertRule.Enabled = false;
                                Btn_ModifyRule.Enabled = true;
                                CB_Event.Enabled = true;
                            }
                            else
                            {
                                Btn_InsertRule.Enabled = true;
                                Btn_ModifyRule.Enabled = false;
                                CB_Event.Enabled = true;
                            }
                        }
                    }
                }
                // Any deletion ends the double-click selection workflow, so Cancel Selected is
                // turned off.
                if (Btn_CancelSelected.Enabled)
                    Btn_CancelSelected.Enabled = false;
            }

            // The final VerifyRule result overrides the Insert/Modify states set above. As in the
            // other handlers, Modify is enabled only while a rule is being edited.
            if (VerifyRule())
            {
                Btn_InsertRule.Enabled = true;
                Btn_ModifyRule.Enabled = ModifyFlag;
                CB_Event.Enabled = true;
            }
            else
            {
                Btn_InsertRule.Enabled = false;
                Btn_ModifyRule.Enabled = false;
                CB_Event.Enabled = false;
            }
        }

        /// <summary>
        /// Only a drag with the left button pressed marks the selection for snapping on MouseUp. A
        /// plain click leaves the caret untouched.
        /// </summary>
        private void Tx_QuickView_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves with no button pressed are ignored, so hovering does not mark a drag.
            if (e.Button == MouseButtons.Left)
            {
                DragFlag = true;
            }
        }

        /// <summary>
        /// This widens a mouse-drag selection to whole space-separated tokens, so operators and
        /// conditions are never half selected. LastStartPosition holds where the drag began (set in
        /// MouseDown). The first branch handles a drag leftwards, the second a drag rightwards.
        /// </summary>
        private void HandleSelected()
        {
            // Count1 walks the running character offset. Each token adds its length, and the space
            // after it adds 1.
            int Count1 = 0;
            // The untrimmed text is split, so the token offsets match the character positions in
            // the TextBox.
            string[] SplitRules = Tx_QuickView.Text.Split(' ');
            // The end is read before SelectionStart is moved, so the later loop still sees where
            // the drag ended.
            int SelectedEnd = Tx_QuickView.SelectionStart + Tx_QuickView.SelectionLength;

            // The drag went left: the anchor is pushed to the end of its token, and the new start
            // is pulled back to the start of its token. For "ID='1' AND" with the anchor at 8, the
            // anchor becomes 10 and a start at 2 becomes 0, giving length 10.
            if (LastStartPosition > Tx_QuickView.SelectionStart)
            {
                for (int i = 0; i < SplitRules.Length; i++)
                {
                    Count1 += SplitRules[i].Length;
                    if (LastStartPosition <= Count1)
                    {
                        LastStartPosition = Count1;
                        break;
                    }

                    Count1++;

                    // An anchor on the space after a token snaps back to that token's end, so the
                    // trailing space stays out of the selection.
                    if (LastStartPosition <= Count1)
                    {
                        LastStartPosition = Count1 - 1;
                        break;
                    }

                }

                Count1 = 0;

                for (int i = 0; i < SplitRules.Length; i++)
                {
                    Count1 += SplitRules[i].Length;
                    if (Tx_QuickView.SelectionStart < Count1)
                    {
                        Count1 -= SplitRules[i].Length;

                        Tx_QuickView.SelectionStart = Count1;

                        if (LastStartPosition - Count1 > 0)
                            Tx_QuickView.SelectionLength = LastStartPosition - Count1;
                        else
                            Tx_QuickView.SelectionLength = 0;
                        break;
                    }
                    Count1++;
                    // A start on a space snaps forward to the next token, so the selection never
                    // begins with a space.
                    if (Tx_QuickView.SelectionStart <= Count1)
                    {
                        Tx_QuickView.SelectionStart = Count1;

                        if (LastStartPosition - Count1 > 0)
                            Tx_QuickView.SelectionLength = LastStartPosition - Count1;
                        else
                            Tx_QuickView.SelectionLength = 0;
                        break;
                    }
                }
            }
            else
            {
                // The drag went right: the start snaps to the beginning of the token under the
                // anchor. The end is pushed to the end of the token in which the drag ended, and the
                // length is counted from the new start.
                for (int i = 0; i < SplitRules.Length; i++)
                {
                    Count1 += SplitRules[i].Length;
                    if (LastStartPosition < Count1)
                    {
                        Count1 -= SplitRules[i].Length;
                        Tx_QuickView.SelectionStart = Count1;
                        break;
                    }
                    Count1++;
                    if (LastStartPosition + 1 == Count1)
                    {
                        Tx_QuickView.SelectionStart = Count1;
                        break;
                    }
                }

                Count1 = 0;

                for (int i = 0; i < SplitRules.Length; i++)
                {
                    Count1 += SplitRules[i].Length;
                    // The end snaps forward to its token's end. For "ID='1' AND RTR='0'" with
                    // start 0 and end 9, the token "AND" ends at 10, so the length is 10.
                    if (SelectedEnd <= Count1)
                    {
                        Count1 -= Tx_QuickView.SelectionStart;
                        if (Count1 < 0) Count1 = 0;

                        Tx_QuickView.SelectionLength = Count1;
                        break;
                    }
                    Count1++;
                    if (SelectedEnd <= Count1)
                    {
                        Count1 -= Tx_QuickView.SelectionStart + 1;
                        if (Count1 < 0) Count1 = 0;
                        Tx_QuickView.SelectionLength = Count1;

                        break;
                    }
                }

                // The snapped start becomes the new anchor for the next drag.
                LastStartPosition = Tx_QuickView.SelectionStart;
            }
        }

        private void Tx_QuickView_MouseDown(object sender, MouseEventArgs e)
        {
            // The caret on mouse down becomes the drag anchor for HandleSelected.
            LastStartPosition = Tx_QuickView.SelectionStart;
        }

        /// <summary>
        /// A double-click selects exactly the one token under the caret. Selecting an operator
        /// enables And/Or so it can be flipped; selecting a condition enables Add so it can be
        /// replaced.
        /// </summary>
        private void Tx_QuickView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                string[] SplitRules = Tx_QuickView.Text.Split(' ');
                int Select_Start = Tx_QuickView.SelectionStart;
                int Count1 = 0;

                for (int i = 0; i < SplitRules.Length; i++)
                {
                    Count1 += SplitRules[i].Length;
                    // Using "<=" means a caret on the space right after a token selects that
                    // token. In "ID='1' AND", the caret at 6 selects "ID='1'".
                    if (Select_Start <= Count1)
                    {
                        Count1 -= SplitRules[i].Length;
                        Tx_QuickView.SelectionStart = Count1;
                        Tx_QuickView.SelectionLength = SplitRules[i].Length;
                        break;
                    }
                    Count1++;
                }

                // An operator selection allows only flipping it with And or Or. A condition
                // selection allows Add to replace it or Parenthesis to wrap it.
                if (Tx_QuickView.SelectedText.Contains("AND") || Tx_QuickView.SelectedText.Contains("OR"))
                {
                    Btn_Add.Enabled = false;
                    Btn_And.Enabled = true;
                    Btn_Or.Enabled = true;
                    Btn_Parenthesis.Enabled = false;
                }
                else
                {
                    Btn_Add.Enabled = true;
                    Btn_And.Enabled = false;
                    Btn_Or.Enabled = false;
                    Btn_Parenthesis.Enabled = true;
                }
                // Insert and the action box follow VerifyRule, and Modify is offered only during
                // edit mode.
                if (VerifyRule())
                {
                    Btn_InsertRule.Enabled = true;
                    if (ModifyFlag) Btn_ModifyRule.Enabled = true;
                    else Btn_ModifyRule.Enabled = false;
                    CB_Event.Enabled = true;
                }
                else
                {
                    Btn_InsertRule.Enabled = false;
                    Btn_ModifyRule.Enabled = false;
                    CB_Event.Enabled = false;
                }
            }

            // Only a double-click turns Cancel Selected on. The other handlers turn it off once
            // they act.
            if (Tx_QuickView.SelectionLength > 0)
                Btn_CancelSelected.Enabled = true;
        }

        private void Tx_QuickView_MouseUp(object sender, MouseEventArgs e)
        {
            // Snapping runs only after a real drag. DragFlag is cleared so the next plain click
            // does not snap.
            if (e.Button == MouseButtons.Left && DragFlag)
            {
                HandleSelected();
                DragFlag = false;
            }
        }

        /// <summary>
        /// This writes the edited rule back into row ModifyIndex. If the action changes away from
        /// Send, the AdvTxDt rows sharing the old Relation are deleted and Relation becomes -1, so
        /// no send list is left tied to the row.
        /// </summary>
        private void Btn_ModifyRule_Click(object sender, EventArgs e)
        {
            // The text is verified again, because Modify stays enabled in edit mode even while the
            // text is invalid.
            if (VerifyRule())
            {
                // Writing through the grid cell updates the bound DTRxAdv row at ModifyIndex.
                DGV_RxAdv["Condition", ModifyIndex].Value = Tx_QuickView.Text;

                // The send list is dropped only when the action moves away from Send. Keeping Send
                // keeps the AdvTxDt rows and their Relation.
                if (DGV_RxAdv["Action", ModifyIndex].Value.ToString() != CB_Event.Text)
                {
                    if (DGV_RxAdv["Action", ModifyIndex].Value.ToString() == "Send")
                    {
                        DataView dv = new DataView(AdvTxDt);
                        // The filter compares Relation as quoted text. A rule with Relation 3
                        // gives "Relation = '3'".
                        dv.RowFilter = "Relation = '" + DGV_RxAdv["Relation", ModifyIndex].Value.ToString() + "'";
                        // Rows are deleted from the end of the view backwards, because deleting
                        // through a filtered DataView shrinks it and shifts the later indexes.
                        for (int j = dv.Count - 1; j >= 0; j--)
                        {
                            dv.Delete(j);
                        }

                        // After the old send list is gone, the rule is written back with no group.
                        Relation = -1;
                    }
                }

                // Relation, action, remark and colour are all written back, so every choice made
                // in CB_Event_SelectedIndexChanged for this row is stored.
                DGV_RxAdv["Relation", ModifyIndex].Value = Relation;
                DGV_RxAdv["Action", ModifyIndex].Value = CB_Event.Text;
                DGV_RxAdv["Remark", ModifyIndex].Value = Remark;
                DGV_RxAdv["tColor", ModifyIndex].Value = triColor;
                // An empty colour leaves the cell's earlier highlight in place, while tColor and
                // Remark2 still get the new value.
                if (triColor != Color.Empty)
                {
                    DGV_RxAdv["Remark", ModifyIndex].Style.BackColor = triColor;
                }
                // Remark2 gets the same text layout that Load splits by fixed indexes to restore
                // the highlight.
                DGV_RxAdv["Remark2", ModifyIndex].Value = string.Format("Color [A={0}, R={1}, G={2}, B={3}]", triColor.A, triColor.R, triColor.G, triColor.B);

                Tx_QuickView.Clear();
                Btn_Add.Enabled = true;
                Btn_And.Enabled = false;
                Btn_Or.Enabled = false;
                Btn_Parenthesis.Enabled = false;
                Btn_InsertRule.Enabled = false;
                if (ModifyFlag) Btn_ModifyRule.Enabled = true;
                else Btn_ModifyRule.Enabled = false;
                CB_Event.Enabled = false;

                // Leaving edit mode re-enables every Delete button. Edit mode disables them in
                // DGV_RxAdv_CellClick so the row being edited cannot be removed.
                ModifyFlag = false;
                // The action box goes back to Stop. Its handler runs only if the index actually
                // changes.
                CB_Event.SelectedIndex = 0;

                // Every Delete button is re-enabled, because none of the rules is being edited any
                // more.
                foreach (DataGridViewRow row in DGV_RxAdv.Rows)
                {
                    DataGridViewDisableButtonCell cell = (DataGridViewDisableButtonCell)row.Cells["Delete"];
                    cell.Enabled = true;
                }

                // Changing Enabled on a cell does not redraw it, so the grid is refreshed to show
                // the buttons as active.
                DGV_RxAdv.Refresh();
            }
            else
            {
                // On failure ModifyFlag stays true, so the user can correct the text and press
                // Modify again.
                MessageBox.Show("The rule statement is not fitting the format.");

                Btn_Add.Enabled = false;
                Btn_And.Enabled = true;
                Btn_Or.Enabled = true;
                Btn_Parenthesis.Enabled = true;
                Btn_InsertRule.Enabled = false;
                if (ModifyFlag) Btn_ModifyRule.Enabled = true;
                else Btn_ModifyRule.Enabled = false;

                CB_Event.Enabled = true;
            }

            // The grid is enabled in both branches. While ModifyFlag is still true, CellClick
            // ignores clicks and Delete.
            DGV_RxAdv.Enabled = true;
            DGV_RxAdv.CurrentCell.Selected = false;
        }

        /// <summary>
        /// Drops the selection, puts the caret at the end, and flips between the condition-expected
        /// and operator-expected button sets.
        /// </summary>
        private void Btn_CancelSelected_Click(object sender, EventArgs e)
        {
            Tx_QuickView.SelectionLength = 0;
            Tx_QuickView.SelectionStart = Tx_QuickView.Text.Length;

            // Add enabled means a condition was double-clicked, so with the caret now at the end
            // an operator is expected. Otherwise an operator was selected, and a condition is
            // expected.
            if (Btn_Add.Enabled == true)
            {
                Btn_Add.Enabled = false;
                Btn_And.Enabled = true;
                Btn_Or.Enabled = true;
                Btn_Parenthesis.Enabled = true;
                if (ModifyFlag)
                {
                    Btn_InsertRule.Enabled = false;
                    Btn_ModifyRule.Enabled = true;
                    CB_Event.Enabled = true;
                }
                else
                {
                    Btn_InsertRule.Enabled = true;
                    Btn_ModifyRule.Enabled = false;
                    CB_Event.Enabled = true;
                }
            }
            else
            {
                Btn_Add.Enabled = true;
                Btn_And.Enabled = false;
                Btn_Or.Enabled = false;
                Btn_Parenthesis.Enabled = false;
                if (ModifyFlag)
                {
                    Btn_InsertRule.Enabled = false;
                    Btn_ModifyRule.Enabled = true;
                    CB_Event.Enabled = true;
                }
                else
                {
                    Btn_InsertRule.Enabled = true;
                    Btn_ModifyRule.Enabled = false;
                    CB_Event.Enabled = true;
                }
            }

            // Once the selection is gone there is nothing left to cancel.
            Btn_CancelSelected.Enabled = false;
        }

        /// <summary>
        /// The index follows the CB_Event item order: Stop, Color, Send, Log. Each case sets the
        /// Remark text and colour that Insert or Modify will store, and only Send keeps a Relation
        /// other than -1.
        /// </summary>
        private void CB_Event_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index follows the CB_Event item order set in InitializeComponent.
            switch (CB_Event.SelectedIndex)
            {
                case 0 :
                    TriggerIdx = 0;
                    Relation = -1;
                    triColor = Color.White;
                    Remark = "Trigger to Stop";
                    break;
                case 1:
                    TriggerIdx = 1;
                    // AllowFullOpen set to false keeps the custom-colour panel from opening, so
                    // only the basic palette is offered.
                    ColorDialog cd = new ColorDialog();
                    cd.AllowFullOpen = false;
                    cd.ShowHelp = true;
                    // When editing, the colour dialog opens on the row's current highlight. Cancel
                    // keeps that colour instead of resetting it.
                    if (ModifyFlag)
                    {
                        // In edit mode the dialog starts from the highlight of the Remark cell in
                        // the edited row.
                        triColor = DGV_RxAdv.Rows[ModifyIndex].Cells["Remark"].Style.BackColor;
                    }
                    else
                    {
                        triColor = Color.White;
                    }
                    cd.Color = triColor;
                    Relation = -1;
                    // Cancel keeps the starting colour: the row's current colour while editing,
                    // white for a new rule.
                    if (cd.ShowDialog() != DialogResult.Cancel)
                    {
                        triColor = cd.Color;
                    }

                    Remark = "Trigger to Show Color";
                    break;
                case 2:
                    TriggerIdx = 2;
                    // Send opens a modal dialog that edits AdvTxDt for this Relation. AdvTxDt is
                    // taken back only when that dialog reports Save, in
                    // _TriggerSendConfig_FormClosing.
                    TriggerSendConfig _TriggerSendConfig = new TriggerSendConfig();
                    // The handler is attached before ShowDialog, so the dialog's Save state is
                    // read as it closes.
                    _TriggerSendConfig.FormClosing += new FormClosingEventHandler(_TriggerSendConfig_FormClosing);
                    // The dialog gets the current AdvTxDt and the group number it should edit.
                    _TriggerSendConfig.AdvTxDt = AdvTxDt;
                    // An edited row keeps its own Relation. A new group number is worked out only
                    // if the row had none (-1) or the table is empty, where numbering starts at 0.
                    if (ModifyFlag)
                    {
                        Relation = Convert.ToInt16(DGV_RxAdv["Relation", ModifyIndex].Value.ToString());
                        if (Relation == -1)
                        {
                            // The highest Relation of all rules plus one gives a fresh group. With
                            // Relations -1, 0 and 2, the new group is 3. The edited row exists, so
                            // the sorted view has at least one row.
                            Relation = Convert.ToInt16(new DataView(DTRxAdv, "", "Relation DESC", DataViewRowState.CurrentRows)[0]["Relation"].ToString());
                            Relation++;
                        }
                    }
                    else
                    {
                        // An empty rule table starts numbering at 0. If every existing rule has
                        // -1, the sorted top is -1 and the new group is also 0.
                        if (DTRxAdv.Rows.Count == 0) Relation = 0;
                        else
                        {
                            Relation = Convert.ToInt16(new DataView(DTRxAdv, "", "Relation DESC", DataViewRowState.CurrentRows)[0]["Relation"].ToString());
                            Relation++;
                        }
                    }
                    
                    _TriggerSendConfig.Relation = Relation;

                    // ShowDialog blocks until the dialog closes, so the FormClosing handler has
                    // run before Dispose.
                    _TriggerSendConfig.ShowDialog();
                    _TriggerSendConfig.Dispose();

                    // Send rules keep a white highlight. Their group number is the only state set
                    // for this case.
                    triColor = Color.White;
                    Remark = "Trigger to Send messages";
                    break;
                case 3:
                    TriggerIdx = 3;
                    Relation = -1;
                    triColor = Color.White;
                    Remark = "Trigger to Log";
                    break;
                default:
                    break;
            }
        }

        void _TriggerSendConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            // AdvTxDt is replaced only when the dialog's Save flag is set. Closing without saving
            // keeps the previous table.
            if (((TriggerSendConfig)sender).Save)
            {
                AdvTxDt = ((TriggerSendConfig)sender).AdvTxDt;
            }
        }

        /// <summary>
        /// A click on any column except the first (Enable) and the Delete buttons starts editing
        /// that row. While editing, the grid is disabled and other clicks are ignored. A Delete
        /// button removes the rule from DTRxAdv, the table the grid is bound to. A click on a
        /// column header (row -1) is left to the grid.
        /// </summary>
        private void DGV_RxAdv_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Row index -1 is a column header, and no rule row matches it.
            if (e.RowIndex < 0) return;
            // Columns are told apart by header text and position. Column 0 is the Enable checkbox,
            // which does not start an edit.
            if (DGV_RxAdv.Columns[e.ColumnIndex].HeaderText != "Delete" && e.ColumnIndex != 0)
            {
                if (ModifyFlag == false)
                {
                    ModifyFlag = true;
                    ModifyIndex = e.RowIndex;
                    // The stored condition is loaded into the editor, so the editing buttons work
                    // on it as on a new rule.
                    Tx_QuickView.Text = DGV_RxAdv["Condition", e.RowIndex].Value.ToString();
                    // ModifyFlag is set before this, so if the action change runs
                    // CB_Event_SelectedIndexChanged, its Color and Send branches read the edited
                    // row.
                    CB_Event.Text = DGV_RxAdv["Action", e.RowIndex].Value.ToString();

                    CB_Event.Enabled = true;
                    Btn_ModifyRule.Enabled = true;
                    // The grid stays disabled until Modify succeeds, so ModifyIndex keeps pointing
                    // at the same row.
                    DGV_RxAdv.Enabled = false;

                    // Delete is turned off for every row during edit mode, because removing any
                    // row could shift the index of the row being edited.
                    foreach(DataGridViewRow row in DGV_RxAdv.Rows)
                    {
                        DataGridViewDisableButtonCell cell = (DataGridViewDisableButtonCell)row.Cells["Delete"];
                        cell.Enabled = false;
                    }

                    DGV_RxAdv.Refresh();
                }
            }
            else if (DGV_RxAdv.Columns[e.ColumnIndex].HeaderText == "Delete")
            {
                // The row is removed from DTRxAdv through its bound DataRowView, and the grid
                // drops it through binding.
                if (ModifyFlag == false)
                    DTRxAdv.Rows.Remove(((DataRowView)DGV_RxAdv.Rows[e.RowIndex].DataBoundItem).Row);
            }
        }

        private void Btn_SaveSetting_Click(object sender, EventArgs e)
        {
            // Closing is all it does. The rules are already held in DTRxAdv, which the owner reads
            // through the property.
            this.Close();
        }

        /// <summary>
        /// Index order follows the CB_Type items: 0 is ID, 1 to 3 are Mode, RTR and Length, and 4
        /// to 11 are Data0 to Data7. Each type sets how many hex digits the value may have.
        /// </summary>
        private void CB_Type_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only ID uses the 11-bit or 29-bit choice. Every other field disables CB_mode.
            if (CB_Type.SelectedIndex == 0)
                CB_mode.Enabled = true;
            else
                CB_mode.Enabled = false;

            switch (CB_Type.SelectedIndex)
            {
                case 0 :
                    // An 11-bit ID takes up to three hex digits, so the default is "000".
                    Tx_Value.MaxLength = 3;
                    Tx_Value.Text = "000";
                    // Setting CB_mode back to 0 may run CB_mode_SelectedIndexChanged, which
                    // applies the same width again.
                    CB_mode.SelectedIndex = 0;
                    CB_mode.Enabled = true;
                    break;
                case 1 :
                case 2:
                case 3 :
                    // Mode, RTR and Length each take one hex digit.
                    Tx_Value.MaxLength = 1;
                    Tx_Value.Text = "0";
                    CB_mode.SelectedIndex = 0;
                    CB_mode.Enabled = false;
                    break;
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                    // Each data byte takes two hex digits, from "00" to "FF".
                    Tx_Value.MaxLength = 2;
                    Tx_Value.Text = "00";
                    CB_mode.SelectedIndex = 0;
                    CB_mode.Enabled = false;
                    break;
            }
        }

        /// <summary>
        /// Mode index 0 is 11-bit CAN ID (3 hex digits, at most 7FF in range of the width) and
        /// index 1 is 29-bit CAN ID (8 hex digits).
        /// </summary>
        private void CB_mode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This handler runs whenever CB_mode changes. For fields other than ID, it resets the
            // value width for the current type instead.
            if (CB_Type.SelectedIndex == 0)
            {
                switch (CB_mode.SelectedIndex)
                {
                    case 0 :
                        Tx_Value.MaxLength = 3;
                        Tx_Value.Text = "000";
                        break;
                    case 1 :
                        // A 29-bit ID takes up to eight hex digits.
                        Tx_Value.MaxLength = 8;
                        Tx_Value.Text = "00000000";
                        break;
                }
            }
            else if (CB_Type.SelectedIndex >= 4 && CB_Type.SelectedIndex <= 11)
            {
                Tx_Value.MaxLength = 2;
                Tx_Value.Text = "00";     
            }
            else
            {
                Tx_Value.MaxLength = 1;
                Tx_Value.Text = "0";
            }
        }

        /// <summary>
        /// KeyPress filters typed characters only, so text put in by other means is not checked
        /// here.
        /// </summary>
        private void Tx_Value_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only hex digits, in either case, and backspace (char 8) are let through. Every other
            // key press is swallowed.
            e.Handled = ("0123456789ABCDEF" + (char)8).IndexOf(char.ToUpper(e.KeyChar)) < 0;
        }

        /// <summary>
        /// The value is zero-padded to the width of the chosen field. For example, "1F" becomes
        /// "01F" for an 11-bit ID and "0000001F" for a 29-bit ID. A value wider than the format is
        /// kept, since the X formats never truncate.
        /// </summary>
        private void Tx_Value_Validated(object sender, EventArgs e)
        {
            // An empty value is left as it is, and Btn_Add_Click would then build a token such as
            // "ID=''", which VerifyRule rejects.
            if (Tx_Value.Text != string.Empty)
            {
                // KeyPress limits typed characters to hex digits, so the parse expects hex. Text
                // pasted in is not filtered by KeyPress.
                long xVal = Int64.Parse(Tx_Value.Text, System.Globalization.NumberStyles.HexNumber);

                // The pad width follows the field type, and for ID also the mode.
                switch (CB_Type.SelectedIndex)
                {
                    case 0:
                        if (CB_mode.SelectedIndex == 0)
                        {
                            // "1F" as an 11-bit ID is padded to "01F", which is three digits.
                            Tx_Value.Text = String.Format("{0:X3}", xVal);
                        }
                        else
                        {
                            Tx_Value.Text = String.Format("{0:X8}", xVal);
                        }
                        break;
                    case 1:
                    case 2:
                    case 3:
                        // A one-digit field stays one digit. "A" stays "A", while a wider value
                        // keeps all its digits.
                        Tx_Value.Text = String.Format("{0:X1}", xVal);
                        break;
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                        Tx_Value.Text = String.Format("{0:X2}", xVal);
                        break;
                }
            }            
        }

        /// <summary>
        /// Releases the designer container, if there is one, and then the form's own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls and wires every event handler. The item order of
        /// CB_Type, CB_Event and CB_mode set here fixes the indexes used by the switch statements
        /// above.
        /// </summary>
        private void InitializeComponent()
        {
            this.CB_Type = new System.Windows.Forms.ComboBox();
            this.CB_Operator = new System.Windows.Forms.ComboBox();
            this.Tx_Value = new System.Windows.Forms.TextBox();
            this.Btn_Add = new System.Windows.Forms.Button();
            this.Tx_QuickView = new System.Windows.Forms.TextBox();
            this.Btn_And = new System.Windows.Forms.Button();
            this.Btn_InsertRule = new System.Windows.Forms.Button();
            this.Btn_Or = new System.Windows.Forms.Button();
            this.Btn_Parenthesis = new System.Windows.Forms.Button();
            this.CB_Event = new System.Windows.Forms.ComboBox();
            this.Btn_Clear = new System.Windows.Forms.Button();
            this.Btn_Backspace = new System.Windows.Forms.Button();
            this.Btn_ModifyRule = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.Btn_CancelSelected = new System.Windows.Forms.Button();
            this.DGV_RxAdv = new System.Windows.Forms.DataGridView();
            this.Btn_SaveSetting = new System.Windows.Forms.Button();
            this.CB_mode = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.DGV_RxAdv)).BeginInit();
            this.SuspendLayout();
            // 
            // CB_Type
            // 
            this.CB_Type.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.CB_Type.FormattingEnabled = true;
            this.CB_Type.Items.AddRange(new object[] {
            "ID",
            "Mode",
            "RTR",
            "Length",
            "Data0",
            "Data1",
            "Data2",
            "Data3",
            "Data4",
            "Data5",
            "Data6",
            "Data7"});
            this.CB_Type.Location = new System.Drawing.Point(11, 36);
            this.CB_Type.Name = "CB_Type";
            this.CB_Type.Size = new System.Drawing.Size(70, 24);
            this.CB_Type.TabIndex = 0;
            this.CB_Type.Text = "ID";
            this.CB_Type.SelectedIndexChanged += new System.EventHandler(this.CB_Type_SelectedIndexChanged);
            // 
            // CB_Operator
            // 
            this.CB_Operator.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.CB_Operator.FormattingEnabled = true;
            this.CB_Operator.Items.AddRange(new object[] {
            "=",
            ">",
            "<",
            ">=",
            "<="});
            this.CB_Operator.Location = new System.Drawing.Point(226, 36);
            this.CB_Operator.Name = "CB_Operator";
            this.CB_Operator.Size = new System.Drawing.Size(48, 24);
            this.CB_Operator.TabIndex = 1;
            this.CB_Operator.Text = "=";
            // 
            // Tx_Value
            // 
            this.Tx_Value.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.Tx_Value.Location = new System.Drawing.Point(11, 73);
            this.Tx_Value.Name = "Tx_Value";
            this.Tx_Value.Size = new System.Drawing.Size(101, 27);
            this.Tx_Value.TabIndex = 2;
            this.Tx_Value.Text = "000";
            this.Tx_Value.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Tx_Value.Validated += new System.EventHandler(this.Tx_Value_Validated);
            this.Tx_Value.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Tx_Value_KeyPress);
            // 
            // Btn_Add
            // 
            this.Btn_Add.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.Btn_Add.Location = new System.Drawing.Point(120, 73);
            this.Btn_Add.Name = "Btn_Add";
            this.Btn_Add.Size = new System.Drawing.Size(100, 32);
            this.Btn_Add.TabIndex = 3;
            this.Btn_Add.Text = "Add/Replace";
            this.Btn_Add.UseVisualStyleBackColor = true;
            this.Btn_Add.Click += new System.EventHandler(this.Btn_Add_Click);
            // 
            // Tx_QuickView
            // 
            this.Tx_QuickView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.Tx_QuickView.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.Tx_QuickView.Location = new System.Drawing.Point(12, 208);
            this.Tx_QuickView.Multiline = true;
            this.Tx_QuickView.Name = "Tx_QuickView";
            this.Tx_QuickView.ReadOnly = true;
            this.Tx_QuickView.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.Tx_QuickView.Size = new System.Drawing.Size(323, 50);
            this.Tx_QuickView.TabIndex = 4;
            this.Tx_QuickView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.Tx_QuickView_MouseDoubleClick);
            this.Tx_QuickView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Tx_QuickView_MouseDown);
            this.Tx_QuickView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Tx_QuickView_MouseMove);
            this.Tx_QuickView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Tx_QuickView_MouseUp);
            // 
            // Btn_And
            // 
            this.Btn_And.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.Btn_And.Location = new System.Drawing.Point(12, 132);
            this.Btn_And.Name = "Btn_And";
            this.Btn_And.Size = new System.Drawing.Size(47, 32);
            this.Btn_And.TabIndex = 6;
            this.Btn_And.Text = "And";
            this.Btn_And.UseVisualStyleBackColor = true;
            this.Btn_And.Click += new System.EventHandler(this.Btn_And_Click);
            // 
            // Btn_InsertRule
            // 
            this.Btn_InsertRule.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.Btn_InsertRule.Location = new System.Drawing.Point(99, 308);
            this.Btn_InsertRule.Name = "Btn_InsertRule";
            this.Btn_InsertRule.Size = new System.Drawing.Size(105, 25);
            this.Btn_InsertRule.TabIndex = 3;
            this.Btn_InsertRule.Text = "Insert Rule";
            this.Btn_InsertRule.UseVisualStyleBackColor = true;
            this.Btn_InsertRule.Click += new System.EventHandler(this.Btn_InsertRule_Click);
            // 
            // Btn_Or
            // 
            this.Btn_Or.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.Btn_Or.Location = new System.Drawing.Point(65, 132);
            this.Btn_Or.Name = "Btn_Or";
            this.Btn_Or.Size = new System.Drawing.Size(47, 32);
            this.Btn_Or.TabIndex = 6;
            this.Btn_Or.Text = "Or";
            this.Btn_Or.UseVisualStyleBackColor = true;
            this.Btn_Or.Click += new System.EventHandler(this.Btn_Or_Click);
            // 
            // Btn_Parenthesis
            // 
            this.Btn_Parenthesis.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.Btn_Parenthesis.Location = new System.Drawing.Point(118, 132);
            this.Btn_Parenthesis.Name = "Btn_Parenthesis";
            this.Btn_Parenthesis.Size = new System.Drawing.Size(47, 32);
            this.Btn_Parenthesis.TabIndex = 6;
            this.Btn_Parenthesis.Text = "( )";
            this.Btn_Parenthesis.UseVisualStyleBackColor = true;
            this.Btn_Parenthesis.Click += new System.EventHandler(this.Btn_Parenthesis_Click);
            // 
            // CB_Event
            // 
            this.CB_Event.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.CB_Event.FormattingEnabled = true;
            this.CB_Event.Items.AddRange(new object[] {
            "Stop",
            "Color",
            "Send",
            "Log"});
            this.CB_Event.Location = new System.Drawing.Point(12, 309);
            this.CB_Event.Name = "CB_Event";
            this.CB_Event.Size = new System.Drawing.Size(81, 24);
            this.CB_Event.TabIndex = 0;
            this.CB_Event.Text = "Stop";
            this.CB_Event.SelectedIndexChanged += new System.EventHandler(this.CB_Event_SelectedIndexChanged);
            // 
            // Btn_Clear
            // 
            this.Btn_Clear.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.Btn_Clear.Location = new System.Drawing.Point(171, 132);
            this.Btn_Clear.Name = "Btn_Clear";
            this.Btn_Clear.Size = new System.Drawing.Size(62, 32);
            this.Btn_Clear.TabIndex = 7;
            this.Btn_Clear.Text = "Clear";
            this.Btn_Clear.UseVisualStyleBackColor = true;
            this.Btn_Clear.Click += new System.EventHandler(this.Btn_Clear_Click);
            // 
            // Btn_Backspace
            // 
            this.Btn_Backspace.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.Btn_Backspace.Location = new System.Drawing.Point(239, 132);
            this.Btn_Backspace.Name = "Btn_Backspace";
            this.Btn_Backspace.Size = new System.Drawing.Size(96, 32);
            this.Btn_Backspace.TabIndex = 7;
            this.Btn_Backspace.Text = "Backspace";
            this.Btn_Backspace.UseVisualStyleBackColor = true;
            this.Btn_Backspace.Click += new System.EventHandler(this.Btn_Backspace_Click);
            // 
            // Btn_ModifyRule
            // 
            this.Btn_ModifyRule.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.Btn_ModifyRule.Location = new System.Drawing.Point(214, 308);
            this.Btn_ModifyRule.Name = "Btn_ModifyRule";
            this.Btn_ModifyRule.Size = new System.Drawing.Size(100, 25);
            this.Btn_ModifyRule.TabIndex = 10;
            this.Btn_ModifyRule.Text = "Modify Rule";
            this.Btn_ModifyRule.UseVisualStyleBackColor = true;
            this.Btn_ModifyRule.Click += new System.EventHandler(this.Btn_ModifyRule_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.label2.Location = new System.Drawing.Point(9, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(347, 16);
            this.label2.TabIndex = 9;
            this.label2.Text = "Hint 1: Add/Replace condition statement in your rule .";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.label3.Location = new System.Drawing.Point(11, 108);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(328, 16);
            this.label3.TabIndex = 9;
            this.label3.Text = "Hint 2: Add logical operator statement in your rule.";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.label4.Location = new System.Drawing.Point(12, 264);
            this.label4.MaximumSize = new System.Drawing.Size(310, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(308, 32);
            this.label4.TabIndex = 9;
            this.label4.Text = "Hint 3: Add action statement in the rule list after finishing setting your rule.";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.label5.Location = new System.Drawing.Point(12, 347);
            this.label5.MaximumSize = new System.Drawing.Size(310, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(306, 48);
            this.label5.TabIndex = 9;
            this.label5.Text = "Hint 4: When received CAN message and your rule was been handled, the action will" +
                " be triggered.";
            // 
            // Btn_CancelSelected
            // 
            this.Btn_CancelSelected.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.Btn_CancelSelected.Location = new System.Drawing.Point(12, 170);
            this.Btn_CancelSelected.Name = "Btn_CancelSelected";
            this.Btn_CancelSelected.Size = new System.Drawing.Size(153, 32);
            this.Btn_CancelSelected.TabIndex = 6;
            this.Btn_CancelSelected.Text = "Cancel Selected";
            this.Btn_CancelSelected.UseVisualStyleBackColor = true;
            this.Btn_CancelSelected.Click += new System.EventHandler(this.Btn_CancelSelected_Click);
            // 
            // DGV_RxAdv
            // 
            this.DGV_RxAdv.AllowUserToAddRows = false;
            this.DGV_RxAdv.AllowUserToDeleteRows = false;
            this.DGV_RxAdv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGV_RxAdv.Location = new System.Drawing.Point(358, 12);
            this.DGV_RxAdv.Name = "DGV_RxAdv";
            this.DGV_RxAdv.ReadOnly = true;
            this.DGV_RxAdv.RowHeadersVisible = false;
            this.DGV_RxAdv.RowTemplate.Height = 24;
            this.DGV_RxAdv.Size = new System.Drawing.Size(469, 337);
            this.DGV_RxAdv.TabIndex = 11;
            this.DGV_RxAdv.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DGV_RxAdv_CellClick);
            // 
            // Btn_SaveSetting
            // 
            this.Btn_SaveSetting.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.Btn_SaveSetting.Location = new System.Drawing.Point(358, 355);
            this.Btn_SaveSetting.Name = "Btn_SaveSetting";
            this.Btn_SaveSetting.Size = new System.Drawing.Size(469, 28);
            this.Btn_SaveSetting.TabIndex = 12;
            this.Btn_SaveSetting.Text = "Save Setting";
            this.Btn_SaveSetting.UseVisualStyleBackColor = true;
            this.Btn_SaveSetting.Click += new System.EventHandler(this.Btn_SaveSetting_Click);
            // 
            // CB_mode
            // 
            this.CB_mode.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.CB_mode.FormattingEnabled = true;
            this.CB_mode.Items.AddRange(new object[] {
            "11-bits CAN ID",
            "29-bits CAN ID"});
            this.CB_mode.Location = new System.Drawing.Point(86, 36);
            this.CB_mode.Name = "CB_mode";
            this.CB_mode.Size = new System.Drawing.Size(134, 24);
            this.CB_mode.TabIndex = 0;
            this.CB_mode.Text = "11-bits CAN ID";
            this.CB_mode.SelectedIndexChanged += new System.EventHandler(this.CB_mode_SelectedIndexChanged);
            // 
            // RxAdvTrigger
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(839, 404);
            this.Controls.Add(this.Btn_SaveSetting);
            this.Controls.Add(this.DGV_RxAdv);
            this.Controls.Add(this.Btn_ModifyRule);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.Btn_Backspace);
            this.Controls.Add(this.Btn_Clear);
            this.Controls.Add(this.Btn_Parenthesis);
            this.Controls.Add(this.Btn_Or);
            this.Controls.Add(this.Btn_CancelSelected);
            this.Controls.Add(this.Btn_And);
            this.Controls.Add(this.Tx_QuickView);
            this.Controls.Add(this.Btn_InsertRule);
            this.Controls.Add(this.Btn_Add);
            this.Controls.Add(this.Tx_Value);
            this.Controls.Add(this.CB_Operator);
            this.Controls.Add(this.CB_Event);
            this.Controls.Add(this.CB_mode);
            this.Controls.Add(this.CB_Type);
            this.Name = "RxAdvTrigger";
            this.Text = "Advanced Reception";
            this.Load += new System.EventHandler(this.RxAdvTrigger_Load);
            ((System.ComponentModel.ISupportInitialize)(this.DGV_RxAdv)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
