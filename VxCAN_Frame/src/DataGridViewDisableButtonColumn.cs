using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace VxCAN_Frame
{
    /// <summary>
    /// A button column whose cells are DataGridViewDisableButtonCell, so that each button can be
    /// greyed out on its own, as RxAdvTrigger does with its Delete buttons while a rule is edited.
    /// </summary>
    public class DataGridViewDisableButtonColumn : DataGridViewButtonColumn
    {
        public DataGridViewDisableButtonColumn()
        {
            this.CellTemplate = new DataGridViewDisableButtonCell();
        }
    }

    /// <summary>
    /// A button cell that is enabled by default. A disabled cell paints its background and border
    /// as usual and its button as a disabled button.
    /// </summary>
    public class DataGridViewDisableButtonCell : DataGridViewButtonCell
    {
        private bool enabledValue = true;

        public bool Enabled
        {
            get { return enabledValue; }
            set { enabledValue = value; }
        }

        // The grid makes its cells by cloning the column's template, so the copy keeps Enabled.
        public override object Clone()
        {
            DataGridViewDisableButtonCell cell = (DataGridViewDisableButtonCell)base.Clone();
            cell.Enabled = this.Enabled;
            return cell;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates elementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            if (this.Enabled)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue,
                    errorText, cellStyle, advancedBorderStyle, paintParts);
                return;
            }

            if ((paintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
            {
                using (SolidBrush cellBackground = new SolidBrush(cellStyle.BackColor))
                {
                    graphics.FillRectangle(cellBackground, cellBounds);
                }
            }
            if ((paintParts & DataGridViewPaintParts.Border) == DataGridViewPaintParts.Border)
            {
                PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
            }

            // The button fills the cell inside its borders and padding, as an enabled one does.
            Rectangle buttonArea = cellBounds;
            Rectangle buttonAdjustment = this.BorderWidths(advancedBorderStyle);
            buttonArea.X += buttonAdjustment.X + cellStyle.Padding.Left;
            buttonArea.Y += buttonAdjustment.Y + cellStyle.Padding.Top;
            buttonArea.Width -= buttonAdjustment.Width + cellStyle.Padding.Horizontal;
            buttonArea.Height -= buttonAdjustment.Height + cellStyle.Padding.Vertical;
            ButtonRenderer.DrawButton(graphics, buttonArea, formattedValue as string, cellStyle.Font, false,
                PushButtonState.Disabled);
        }
    }
}
