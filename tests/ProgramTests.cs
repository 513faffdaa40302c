/*
 * Builds rules and their messages through the real dialog, adds two more rules by hand, and checks
 * that SendRules puts on the port only the messages of enabled Send rules that have messages.
 */
using System.Data;
using System.Drawing;
using VxCAN_Frame;
using Xunit;

public class ProgramTests
{
    [Fact]
    public void AfterSaveSettingEachEnabledSendRulesMessagesGoOutOnThePort()
    {
        using (Port port = new Port(31))
        {
            DataTable rules, messages;
            using (Dialog d = new Dialog())
            {
                d.Add("ID", "=", "001");
                d.Action("Send", Dialog.Messages("Btn_Save", "123", "7FF"));
                d.Click("Btn_InsertRule");
                d.Add("ID", "=", "002");
                // The second rule has no action picked, so it is not a Send rule and adds no
                // messages.
                d.Click("Btn_InsertRule");
                d.Click("Btn_SaveSetting");
                rules = d.Form.DTRxAdv;
                messages = d.Form.AdvTxDt;
            }
            // A disabled Send rule and a Send rule with no messages send nothing.
            DataRow copy = messages.NewRow();
            // The copy gives Relation 5 a message, so only the rule's false Enable keeps it from
            // going out. Relation 6 has no message row at all.
            copy.ItemArray = messages.Rows[0].ItemArray;
            copy["Relation"] = (short)5;
            messages.Rows.Add(copy);
            rules.Rows.Add(false, "ID='003'", "Send", "", "", Color.White, (short)5);
            rules.Rows.Add(true, "ID='004'", "Send", "", "", Color.White, (short)6);

            Program.SendRules(port.Number, rules, messages);

            // Messages given only an ID keep the column defaults (Len 8, Data 00, Times 1), so
            // each is sent once.
            Assert.Equal(new[] { "123 8 00-00-00-00-00-00-00-00", "7FF 8 00-00-00-00-00-00-00-00" }, port.Received());
        }
    }
}
