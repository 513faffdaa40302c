/*
 * Drives RxAdvTrigger through Dialog. The tests check how the condition text in Tx_QuickView is
 * built, edited and verified, how rules are inserted, modified and deleted in DTRxAdv, how a Send
 * rule's messages are kept in AdvTxDt under its Relation, and how Remark colours come back. Each
 * test opens a fresh dialog and reads the results from the text box, the button states and the two
 * tables.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VxCAN_Frame;
using Xunit;

public class RxAdvTriggerTests
{
    [Fact]
    public void ConditionIsBuiltPaddedAndInsertedWithStop()
    {
        using (Dialog d = new Dialog())
        {
            TextBox value = d.Get<TextBox>("Tx_Value");
            d.Get<ComboBox>("CB_mode").SelectedIndex = 1;
            value.Focus();
            value.Text = "1F";
            // Moving focus off Tx_Value is what pads the value: with CB_mode at index 1, 1F
            // becomes eight digits.
            d.Get<Button>("Btn_Add").Focus();
            Assert.Equal("0000001F", value.Text);
            d.Get<ComboBox>("CB_Operator").Text = ">=";
            d.Click("Btn_Add");
            // Each added condition ends with a space.
            Assert.Equal("ID>='0000001F' ", d.QuickView.Text);
            // No action was picked, so the rule is inserted as Stop with Relation -1, a white
            // Remark2, and the quick view is cleared.
            d.Click("Btn_InsertRule");
            DataRow rule = d.Rules.Rows[0];
            Assert.Equal(true, rule["Enable"]);
            Assert.Equal("ID>='0000001F' ", rule["Condition"]);
            Assert.Equal("Stop", rule["Action"]);
            Assert.Equal("Trigger to Stop", rule["Remark"]);
            Assert.Equal("Color [A=255, R=255, G=255, B=255]", rule["Remark2"]);
            Assert.Equal((short)-1, rule["Relation"]);
            Assert.Equal("", d.QuickView.Text);
        }
    }

    [Fact]
    public void AndOrParenthesesBackspaceAndClearEditTheRule()
    {
        using (Dialog d = new Dialog())
        {
            d.Add("ID", "=", "001");
            d.Click("Btn_And");
            d.Add("ID", "=", "002");
            d.Click("Btn_Or");
            // Insert stays disabled while the text ends with an operator.
            Assert.False(d.Enabled("Btn_InsertRule"));
            d.Add("ID", "=", "003");
            Assert.Equal("ID='001' AND ID='002' OR ID='003'", d.QuickView.Text);

            // 21 characters cover "ID='001' AND ID='002'" (8 + 5 + 8), and Parenthesis wraps them
            // in "( " and " )".
            d.Select(0, 21);
            d.Click("Btn_Parenthesis");
            Assert.Equal("( ID='001' AND ID='002' ) OR ID='003'", d.QuickView.Text);
            // In the wrapped text OR stands at 26 and 27, and And replaces the selected operator.
            d.Select(26, 2);
            d.Click("Btn_And");
            Assert.Equal("( ID='001' AND ID='002' ) AND ID='003'", d.QuickView.Text);

            // A selected parenthesis takes its partner with it.
            d.Select(0, 1);
            d.Click("Btn_Backspace");
            Assert.Equal("ID='001' AND ID='002' AND ID='003' ", d.QuickView.Text);
            // The rule is complete again, so Insert is enabled. Modify stays disabled because no
            // rule was loaded from the grid.
            Assert.True(d.Enabled("Btn_InsertRule"));
            Assert.False(d.Enabled("Btn_ModifyRule"));

            d.Select(13, 8);
            d.Click("Btn_Parenthesis");
            Assert.Equal("ID='001' AND ( ID='002' ) AND ID='003'", d.QuickView.Text);
            // ID='003' starts at 30, after "ID='001' AND ( ID='002' ) AND ".
            d.Select(30, 8);
            d.Click("Btn_Parenthesis");
            Assert.Equal("ID='001' AND ( ID='002' ) AND ( ID='003' )", d.QuickView.Text);
            // Index 41 is the last ")", so only the second pair goes and the first stays.
            d.Select(41, 1);
            d.Click("Btn_Backspace");
            Assert.Equal("ID='001' AND ( ID='002' ) AND ID='003' ", d.QuickView.Text);

            // An operator cut from the middle is put back at the caret.
            d.Select(26, 3);
            d.Click("Btn_Backspace");
            Assert.Equal("ID='001' AND ( ID='002' ) ID='003'", d.QuickView.Text);
            // With the operator gone, two conditions stand side by side, so Insert is disabled
            // until And fills the gap.
            Assert.False(d.Enabled("Btn_InsertRule"));
            d.Click("Btn_And");
            Assert.Equal("ID='001' AND ( ID='002' ) AND ID='003'", d.QuickView.Text);
            Assert.True(d.Enabled("Btn_InsertRule"));

            // Clear returns to the starting state, where only a condition can be added.
            d.Click("Btn_Clear");
            Assert.Equal("", d.QuickView.Text);
            Assert.True(d.Enabled("Btn_Add"));
            Assert.False(d.Enabled("Btn_And") || d.Enabled("Btn_InsertRule"));
        }
    }

    [Fact]
    public void BackspaceOfTheLastConditionLeavesTheOperatorOrTheParentheses()
    {
        using (Dialog d = new Dialog())
        {
            d.Add("ID", "=", "000");
            d.Click("Btn_Or");
            d.Select(0, 8);
            // Removing the only condition leaves the lone OR. Add is enabled for a new condition,
            // but the rule is incomplete.
            d.Click("Btn_Backspace");
            Assert.Equal("OR", d.QuickView.Text);
            Assert.True(d.Enabled("Btn_Add"));
            Assert.False(d.Enabled("Btn_InsertRule"));

            d.Click("Btn_Clear");
            d.Add("ID", "=", "000");
            d.Click("Btn_Parenthesis");
            // In "( ID='000' )" the condition starts at 2, so removing it leaves the empty pair.
            d.Select(2, 8);
            d.Click("Btn_Backspace");
            Assert.Equal("( )", d.QuickView.Text);
            Assert.False(d.Enabled("Btn_InsertRule"));
        }
    }

    [Fact]
    public void DragToTheRightSnapsToWholeTokens()
    {
        using (Dialog d = new Dialog())
        {
            d.Add("ID", "=", "001");
            d.Click("Btn_And");
            d.Add("ID", "=", "002");
            d.Click("Btn_Or");
            d.Add("ID", "=", "003");
            Action<int, int, int, string> drags = (anchor, start, length, selected) =>
            {
                d.Drag(anchor, start, length);
                Assert.Equal(selected, d.QuickView.SelectedText);
            };
            // In "ID='001' AND ID='002' OR ID='003'" the second condition spans 13 to 20, OR 22 to
            // 23 and the third condition 25 to 32.
            drags(13, 13, 8, "ID='002'");
            // A selection inside a condition grows to the whole condition.
            drags(14, 14, 6, "ID='002'");
            // Ending at 23 takes in the O of OR, so the selection grows to the whole operator.
            drags(13, 13, 10, "ID='002' OR");
            drags(0, 0, 21, "ID='001' AND ID='002'");
            // Stopping one character short of the condition's end still takes all of it.
            drags(0, 0, 20, "ID='001' AND ID='002'");
            drags(25, 25, 8, "ID='003'");

            d.Drag(13, 13, 8);
            // Parenthesis wraps the snapped selection, not the raw one.
            d.Click("Btn_Parenthesis");
            Assert.Equal("ID='001' AND ( ID='002' ) OR ID='003'", d.QuickView.Text);
        }
    }

    [Fact]
    public void VerifyRuleAcceptsOnlyWellFormedRules()
    {
        using (Dialog d = new Dialog())
        {
            // VerifyRule is private, so it is called by reflection on the text put into the quick
            // view.
            MethodInfo verify = typeof(RxAdvTrigger).GetMethod("VerifyRule", BindingFlags.NonPublic | BindingFlags.Instance);
            Func<string, bool> verifies = rule =>
            {
                d.QuickView.Text = rule;
                return (bool)verify.Invoke(d.Form, null);
            };
            // Nested parentheses, mixed AND and OR, and the fields ID, Mode, RTR, Length and Data7
            // all pass.
            Assert.True(verifies("( ID='7FF' AND ( Mode='1' OR RTR>='0' ) ) OR Length<='8' AND Data7='FF'"));
            // Rejected in turn: a trailing operator, a leading operator, an unclosed parenthesis,
            // a missing operator, two operators in a row and an unknown field.
            Assert.False(verifies("ID='001' AND"));
            Assert.False(verifies("OR ID='001'"));
            Assert.False(verifies("( ID='001' AND ID='002'"));
            Assert.False(verifies("ID='001' ID='002'"));
            Assert.False(verifies("ID='001' AND OR ID='002'"));
            Assert.False(verifies("IX='001' AND ID='002'"));

            // A value that is not hex is reported in a message box, and a good condition after it
            // does not make the rule valid.
            string reported = null;
            // Set before the call, because the message box is modal and would block VerifyRule
            // until closed.
            Dialog.OnModal(f => { reported = f.Text; f.Close(); });
            Assert.False(verifies("Data0='' OR Data1='01'"));
            Assert.NotNull(reported);
        }
    }

    [Fact]
    public void SendRuleKeepsItsMessagesUnderTheNextFreeRelation()
    {
        using (Dialog d = new Dialog())
        {
            // A rule with no action picked takes Relation -1, so 0 is still free for the Send
            // rule.
            d.Add("ID", "=", "001");
            d.Click("Btn_InsertRule");

            TriggerSendConfig config = null;
            d.Add("ID", "=", "002");
            d.Action("Send", f => { config = (TriggerSendConfig)f; Dialog.Messages("Btn_Save", "123", "456")(f); });
            d.Click("Btn_InsertRule");
            // The Send dialog is given Relation 0, the first free one, and both saved messages
            // carry it.
            Assert.Equal(0, config.Relation);
            Assert.Equal(new object[] { (short)0, (short)0 }, d.Form.AdvTxDt.Select().Select(m => m["Relation"]));
            Assert.Equal(new object[] { "123", "456" }, d.Form.AdvTxDt.Select().Select(m => m["ID"]));
            Assert.Equal("Trigger to Send messages", d.Rules.Rows[1]["Remark"]);

            // Cancel hands nothing back; the rule still takes the next Relation.
            d.Add("ID", "=", "003");
            d.Action("Send", f => { config = (TriggerSendConfig)f; Dialog.Messages("Btn_Cancel", "789")(f); });
            d.Click("Btn_InsertRule");
            Assert.Equal(1, config.Relation);
            Assert.Equal((short)1, d.Rules.Rows[2]["Relation"]);
            // Only the two messages saved earlier remain.
            Assert.Equal(2, d.Form.AdvTxDt.Select().Length);
        }
    }

    [Fact]
    public void ModifyRuleWritesTheRuleBackAndDropsALeftSendList()
    {
        using (Dialog d = new Dialog())
        {
            d.Add("ID", "=", "001");
            d.Action("Send", Dialog.Messages("Btn_Save", "123"));
            d.Click("Btn_InsertRule");
            d.Add("ID", "=", "002");
            d.Click("Btn_InsertRule");

            // A click on the Send rule loads it and opens its message list.
            Dialog.OnModal(Dialog.Messages("Btn_Cancel"));
            d.CellClick("Condition", 0);
            Assert.Equal("ID='001' ", d.QuickView.Text);
            Assert.True(d.Enabled("Btn_ModifyRule"));
            // While a rule is loaded for editing, every Delete button is disabled.
            Assert.All(d.Grid.Rows.Cast<DataGridViewRow>(), r => Assert.False(((DataGridViewDisableButtonCell)r.Cells["Delete"]).Enabled));

            d.Click("Btn_Clear");
            d.Add("Mode", "=", "1");
            d.Action("Log");
            // The rule is no longer Send, so Modify sets its Relation to -1, removes its saved
            // messages from AdvTxDt and enables the Delete buttons again.
            d.Click("Btn_ModifyRule");
            DataRow rule = d.Rules.Rows[0];
            Assert.Equal("Mode='1' ", rule["Condition"]);
            Assert.Equal("Log", rule["Action"]);
            Assert.Equal("Trigger to Log", rule["Remark"]);
            Assert.Equal((short)-1, rule["Relation"]);
            Assert.Empty(d.Form.AdvTxDt.Select());
            Assert.All(d.Grid.Rows.Cast<DataGridViewRow>(), r => Assert.True(((DataGridViewDisableButtonCell)r.Cells["Delete"]).Enabled));
        }
    }

    [Fact]
    public void DeleteButtonRemovesTheRule()
    {
        using (Dialog d = new Dialog())
        {
            d.Add("ID", "=", "001");
            d.Click("Btn_InsertRule");
            d.Add("ID", "=", "002");
            d.Click("Btn_InsertRule");
            // A header click (row -1, as .NET raises it; Mono's grid raises none) neither deletes
            // nor loads a rule.
            MethodInfo cellClick = typeof(RxAdvTrigger).GetMethod("DGV_RxAdv_CellClick", BindingFlags.NonPublic | BindingFlags.Instance);
            // Both columns are tried with row -1, passed straight to the handler.
            foreach (string column in new[] { "Delete", "Condition" })
                cellClick.Invoke(d.Form, new object[] { d.Grid, new DataGridViewCellEventArgs(d.Grid.Columns[column].Index, -1) });
            Assert.Equal(2, d.Rules.Rows.Count);
            Assert.False(d.Enabled("Btn_ModifyRule"));
            d.CellClick("Delete", 0);
            // Select skips the deleted row, so only the second rule is left.
            Assert.Equal(new object[] { "ID='002' " }, d.Rules.Select().Select(r => r["Condition"]));
            Assert.Equal(1, d.Grid.Rows.Count);
        }
    }

    [Fact]
    public void RemarkCellsGetTheirColoursBackFromRemark2()
    {
        DataTable rules;
        using (Dialog d = new Dialog())
        {
            d.Add("ID", "=", "001");
            d.Click("Btn_InsertRule");
            rules = d.Rules;
        }
        // A colour other than the default white, so the check below cannot pass by chance.
        rules.Rows[0]["Remark2"] = "Color [A=255, R=10, G=20, B=30]";
        using (Dialog d = new Dialog(rules))
        {
            // The reopened dialog paints the Remark cell from the Remark2 text.
            Assert.Equal(Color.FromArgb(255, 10, 20, 30), d.Grid["Remark", 0].Style.BackColor);
            // Working out a new Send rule's Relation keeps the grid's colours.
            d.Add("ID", "=", "002");
            // Picking Send works out a new Relation even when the message dialog is cancelled, and
            // the cell colour must survive it.
            d.Action("Send", Dialog.Messages("Btn_Cancel"));
            Assert.Equal(Color.FromArgb(255, 10, 20, 30), d.Grid["Remark", 0].Style.BackColor);
        }
    }
}
