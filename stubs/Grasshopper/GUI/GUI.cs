// Stand-in for Grasshopper: the GUI pieces the plug-in's context menus use (menu text box, gradient menu item,
// digit-scroller event) and the colour gradient. Real Windows Forms items; written from the plug-in's calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Grasshopper.GUI
{
    /// <summary>A text box added to a drop-down menu; forwards its KeyDown with itself as sender.</summary>
    public class GH_MenuTextBox
    {
        public delegate void KeyDownEventHandler(GH_MenuTextBox sender, KeyEventArgs e);

        public event KeyDownEventHandler KeyDown;

        public GH_MenuTextBox(ToolStripDropDown menu, string text, bool lockOnFocus)
        {
            TextBoxItem = new ToolStripTextBox { Text = text, Tag = this };
            TextBoxItem.KeyDown += (s, e) => KeyDown?.Invoke(this, e);
            menu.Items.Add(TextBoxItem);
        }

        /// <summary>The menu item holding the text.</summary>
        public ToolStripTextBox TextBoxItem { get; }
        public string Text { get { return TextBoxItem.Text; } set { TextBoxItem.Text = value; } }
    }

    /// <summary>A menu item showing a gradient preset.</summary>
    public class GH_GradientMenuItem : ToolStripMenuItem
    {
        public GH_GradientMenuItem() { }

        public Grasshopper.GUI.Gradient.GH_Gradient Gradient { get; set; }
        public int Index { get; set; }
    }
}

namespace Grasshopper.GUI.Base
{
    public class GH_DigitScrollerEventArgs : EventArgs
    {
        public GH_DigitScrollerEventArgs(decimal value) { Value = value; }

        public decimal Value { get; }
    }
}

namespace Grasshopper.GUI.Gradient
{
    /// <summary>Colour gradient: colours at parameters, linearly interpolated, clamped at the ends.</summary>
    public class GH_Gradient
    {
        private readonly List<KeyValuePair<double, Color>> m_grips;

        public GH_Gradient(IEnumerable<double> parameters, IEnumerable<Color> colours)
        {
            m_grips = parameters.Zip(colours, (t, c) => new KeyValuePair<double, Color>(t, c)).OrderBy(g => g.Key).ToList();
        }

        public Color ColourAt(double t)
        {
            if (m_grips.Count == 0) return Color.Transparent;
            if (t <= m_grips[0].Key) return m_grips[0].Value;
            for (int i = 1; i < m_grips.Count; i++)
            {
                if (t > m_grips[i].Key) continue;
                var a = m_grips[i - 1]; var b = m_grips[i];
                double f = b.Key == a.Key ? 1.0 : (t - a.Key) / (b.Key - a.Key);
                Func<int, int, int> mix = (x, y) => (int)Math.Round(x + (y - x) * f);
                return Color.FromArgb(mix(a.Value.A, b.Value.A), mix(a.Value.R, b.Value.R), mix(a.Value.G, b.Value.G), mix(a.Value.B, b.Value.B));
            }
            return m_grips[m_grips.Count - 1].Value;
        }
    }
}
