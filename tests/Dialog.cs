using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VxCAN_Frame;
using Xunit;

// Drives the real Advanced Reception dialog as a user does: it is shown with its two tables, its
// controls are set and its buttons clicked; a modal dialog that it opens is answered from a timer.
class Dialog : IDisposable
{
    public readonly RxAdvTrigger Form;

    public Dialog(DataTable rules = null, DataTable messages = null)
    {
        Form = new RxAdvTrigger();
        Form.DTRxAdv = rules ?? new DataTable();
        Form.AdvTxDt = messages ?? new DataTable();
        Form.Show();
    }

    public T Get<T>(string name) where T : Control
    {
        return (T)Form.Controls[name];
    }

    public TextBox QuickView { get { return Get<TextBox>("Tx_QuickView"); } }
    public DataGridView Grid { get { return Get<DataGridView>("DGV_RxAdv"); } }
    public DataTable Rules { get { return Form.DTRxAdv; } }

    public bool Enabled(string name)
    {
        return Get<Control>(name).Enabled;
    }

    public void Click(string button)
    {
        Assert.True(Enabled(button), button + " is disabled");
        Get<Button>(button).PerformClick();
    }

    // Picks the field, operator and value and clicks Add/Replace.
    public void Add(string field, string op, string value)
    {
        ComboBox type = Get<ComboBox>("CB_Type");
        type.SelectedIndex = type.Items.IndexOf(field);
        Get<ComboBox>("CB_Operator").Text = op;
        Get<TextBox>("Tx_Value").Text = value;
        Click("Btn_Add");
    }

    public void Select(int start, int length)
    {
        QuickView.Select(start, length);
    }

    // A drag with the left button, raised on the text box as the mouse does: pressed over the
    // anchor (the text box puts the caret there), released with the selection as the mouse left it.
    public void Drag(int anchor, int start, int length)
    {
        Point at = QuickView.GetPositionFromCharIndex(anchor);
        MouseEventArgs left = new MouseEventArgs(MouseButtons.Left, 1, at.X + 1, at.Y + 1, 0);
        Raise("OnMouseDown", left);
        Select(start, length);
        Raise("OnMouseMove", left);
        Raise("OnMouseUp", left);
    }

    void Raise(string name, MouseEventArgs e)
    {
        typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(QuickView, new object[] { e });
    }

    // Picks an action; Color and Send open their modal dialog, which answer closes.
    public void Action(string action, Action<Form> answer = null)
    {
        ComboBox events = Get<ComboBox>("CB_Event");
        if (answer != null) OnModal(answer);
        events.SelectedIndex = events.Items.IndexOf(action);
    }

    // A click on a grid cell, as the grid raises it.
    public void CellClick(string column, int row)
    {
        Grid.CurrentCell = Grid[column, row];
        typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(Grid, new object[] { new DataGridViewCellEventArgs(Grid.Columns[column].Index, row) });
    }

    // Calls answer with the next modal form that opens on this thread.
    public static void OnModal(Action<Form> answer)
    {
        Timer timer = new Timer();
        timer.Interval = 50;
        timer.Tick += (s, e) =>
        {
            Form modal = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
            if (modal == null) return;
            timer.Stop();
            timer.Dispose();
            answer(modal);
        };
        timer.Start();
    }

    // Answers TriggerSendConfig: adds a message for each ID, then clicks the button (Btn_Save or
    // Btn_Cancel).
    public static Action<Form> Messages(string button, params string[] ids)
    {
        return f =>
        {
            DataGridView grid = (DataGridView)f.Controls["DGV_TxMsg"];
            foreach (string id in ids)
            {
                ((Button)f.Controls["Btn_AddMsg"]).PerformClick();
                grid["ID", grid.Rows.Count - 1].Value = id;
            }
            ((Button)f.Controls[button]).PerformClick();
        };
    }

    public void Dispose()
    {
        Form.Close();
        Form.Dispose();
    }
}
