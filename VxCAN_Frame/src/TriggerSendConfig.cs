using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace VxCAN_Frame
{
    /// <summary>
    /// The Send action's dialog. It edits the CAN messages that one Send rule sends: the rows of
    /// AdvTxDt whose Relation is this rule's. A copy is edited, and only Save hands it back in
    /// AdvTxDt; Cancel closes with AdvTxDt as it was.
    /// </summary>
    public class TriggerSendConfig : Form
    {
        private DataGridView DGV_TxMsg;
        private Button Btn_AddMsg;
        private Button Btn_Save;
        private Button Btn_Cancel;
        private DataTable TxDt;
        private System.ComponentModel.IContainer components = null;

        public DataTable AdvTxDt { get; set; }
        public Int16 Relation { get; set; }
        public bool Save { get; set; }

        public TriggerSendConfig()
        {
            InitializeComponent();
        }

        private void TriggerSendConfig_Load(object sender, EventArgs e)
        {
            // The columns are what GroupSend.SetGroupMsg takes per message: ID and Data0 to Data7
            // as hex text, Times and Interval (ms) as UInt32. They are added to the handed table
            // only when it has none, as RxAdvTrigger does for DTRxAdv.
            if (AdvTxDt.Columns.Count == 0)
            {
                AdvTxDt.Columns.Add("Relation", typeof(Int16));
                AdvTxDt.Columns.Add("ID", typeof(string)).DefaultValue = "000";
                AdvTxDt.Columns.Add("Mode", typeof(byte)).DefaultValue = 0;
                AdvTxDt.Columns.Add("RTR", typeof(byte)).DefaultValue = 0;
                AdvTxDt.Columns.Add("Len", typeof(byte)).DefaultValue = 8;
                for (int i = 0; i < 8; i++)
                    AdvTxDt.Columns.Add("Data" + i, typeof(string)).DefaultValue = "00";
                AdvTxDt.Columns.Add("Times", typeof(UInt32)).DefaultValue = 1;
                AdvTxDt.Columns.Add("Interval", typeof(UInt32)).DefaultValue = 0;
            }

            // Rows added in the grid take this rule's Relation, so they stay in its filtered view.
            TxDt = AdvTxDt.Copy();
            TxDt.Columns["Relation"].DefaultValue = Relation;
            DataView dv = new DataView(TxDt);
            dv.RowFilter = "Relation = " + Relation;
            DGV_TxMsg.DataSource = dv;
            DGV_TxMsg.Columns["Relation"].ReadOnly = true;
            DGV_TxMsg.AutoResizeColumns();
            DGV_TxMsg.Columns["ID"].Width = 80;
        }

        // Mono's grid adds two rows for one click on its new-row line, so rows are added here.
        private void Btn_AddMsg_Click(object sender, EventArgs e)
        {
            TxDt.Rows.Add(TxDt.NewRow());
        }

        private void Btn_Save_Click(object sender, EventArgs e)
        {
            // A row still being typed in is committed before the copy is handed back.
            DGV_TxMsg.EndEdit();
            BindingContext[DGV_TxMsg.DataSource].EndCurrentEdit();
            AdvTxDt = TxDt;
            Save = true;
            this.Close();
        }

        private void Btn_Cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.DGV_TxMsg = new System.Windows.Forms.DataGridView();
            this.Btn_AddMsg = new System.Windows.Forms.Button();
            this.Btn_Save = new System.Windows.Forms.Button();
            this.Btn_Cancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.DGV_TxMsg)).BeginInit();
            this.SuspendLayout();
            // 
            // DGV_TxMsg
            // 
            this.DGV_TxMsg.AllowUserToAddRows = false;
            this.DGV_TxMsg.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGV_TxMsg.Location = new System.Drawing.Point(12, 12);
            this.DGV_TxMsg.Name = "DGV_TxMsg";
            this.DGV_TxMsg.RowTemplate.Height = 24;
            this.DGV_TxMsg.Size = new System.Drawing.Size(760, 300);
            this.DGV_TxMsg.TabIndex = 0;
            // 
            // Btn_AddMsg
            // 
            this.Btn_AddMsg.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.Btn_AddMsg.Location = new System.Drawing.Point(12, 320);
            this.Btn_AddMsg.Name = "Btn_AddMsg";
            this.Btn_AddMsg.Size = new System.Drawing.Size(130, 28);
            this.Btn_AddMsg.TabIndex = 3;
            this.Btn_AddMsg.Text = "Add Message";
            this.Btn_AddMsg.UseVisualStyleBackColor = true;
            this.Btn_AddMsg.Click += new System.EventHandler(this.Btn_AddMsg_Click);
            // 
            // Btn_Save
            // 
            this.Btn_Save.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.Btn_Save.Location = new System.Drawing.Point(566, 320);
            this.Btn_Save.Name = "Btn_Save";
            this.Btn_Save.Size = new System.Drawing.Size(100, 28);
            this.Btn_Save.TabIndex = 1;
            this.Btn_Save.Text = "Save";
            this.Btn_Save.UseVisualStyleBackColor = true;
            this.Btn_Save.Click += new System.EventHandler(this.Btn_Save_Click);
            // 
            // Btn_Cancel
            // 
            this.Btn_Cancel.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.Btn_Cancel.Location = new System.Drawing.Point(672, 320);
            this.Btn_Cancel.Name = "Btn_Cancel";
            this.Btn_Cancel.Size = new System.Drawing.Size(100, 28);
            this.Btn_Cancel.TabIndex = 2;
            this.Btn_Cancel.Text = "Cancel";
            this.Btn_Cancel.UseVisualStyleBackColor = true;
            this.Btn_Cancel.Click += new System.EventHandler(this.Btn_Cancel_Click);
            // 
            // TriggerSendConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 360);
            this.Controls.Add(this.Btn_Cancel);
            this.Controls.Add(this.Btn_Save);
            this.Controls.Add(this.Btn_AddMsg);
            this.Controls.Add(this.DGV_TxMsg);
            this.Name = "TriggerSendConfig";
            this.Text = "Trigger to Send messages";
            this.Load += new System.EventHandler(this.TriggerSendConfig_Load);
            ((System.ComponentModel.ISupportInitialize)(this.DGV_TxMsg)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
