// Stand-in for the outside library ListViewEmbeddedControls: a ListView that shows a control over
// one sub-item cell of a row (AddEmbeddedControl), keeps it on that cell when the list repaints or
// a column is resized, and drops it once its row has left the list (e.g. after Items.Clear()).
using System.Collections.Generic;
using System.Windows.Forms;

namespace ListViewEmbeddedControls
{
    public class ListViewEx : ListView
    {
        private const int WM_PAINT = 0x000F;

        class EmbeddedControl
        {
            public Control Control;
            public int Column;
            public ListViewItem Item;
        }

        private readonly List<EmbeddedControl> embeddedControls = new List<EmbeddedControl>();

        public void AddEmbeddedControl(Control c, int col, int row)
        {
            embeddedControls.Add(new EmbeddedControl { Control = c, Column = col, Item = Items[row] });
            Controls.Add(c);
            PlaceEmbeddedControls();
        }

        private void PlaceEmbeddedControls()
        {
            foreach (EmbeddedControl ec in embeddedControls.ToArray())
            {
                if (ec.Item.ListView != this)
                {
                    embeddedControls.Remove(ec);
                    Controls.Remove(ec.Control);
                    continue;
                }
                ec.Control.Bounds = ec.Item.SubItems[ec.Column].Bounds;
            }
        }

        protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
        {
            base.OnColumnWidthChanged(e);
            PlaceEmbeddedControls();
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_PAINT)
                PlaceEmbeddedControls();
            base.WndProc(ref m);
        }
    }
}
