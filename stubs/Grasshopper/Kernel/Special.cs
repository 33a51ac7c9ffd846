// Stand-in for Grasshopper: special canvas objects the plug-in talks to (value list, gradient presets).
// Written from the plug-in's calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Special
{
    public enum GH_ValueListMode { CheckList, DropDown, Sequence, Cycle }

    public class GH_ValueListItem
    {
        /// <param name="expression">Value of the item: a number, or else text (quotes are removed).</param>
        public GH_ValueListItem(string name, string expression)
        {
            Name = name;
            Expression = expression;
        }

        public string Name { get; set; }
        public string Expression { get; set; }
        public bool Selected { get; set; }

        public IGH_Goo Value
        {
            get
            {
                if (double.TryParse(Expression, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return new GH_Number(d);
                return new GH_String(Expression.Trim().Trim('"'));
            }
        }
    }

    /// <summary>A stand-alone parameter whose output is the value of its selected item(s).</summary>
    public class GH_ValueList : GH_Param
    {
        /// <summary>A new list holds One..Four with the first item selected, as when dropped on a canvas.</summary>
        public GH_ValueList() : base("Value List", "Value List", "List", "Provides a list of preset values to choose from", GH_ParamAccess.list)
        {
            Category = "Params";
            SubCategory = "Input";
            ListItems = new List<GH_ValueListItem>
            {
                new GH_ValueListItem("One", "1") { Selected = true },
                new GH_ValueListItem("Two", "2"),
                new GH_ValueListItem("Three", "3"),
                new GH_ValueListItem("Four", "4")
            };
        }

        public override Guid ComponentGuid { get { return new Guid("ee537bbc-0751-49cc-a662-999912f4e2dc"); } }
        public List<GH_ValueListItem> ListItems { get; }
        public GH_ValueListMode ListMode { get; set; } = GH_ValueListMode.DropDown;

        /// <summary>Check list: every selected item; otherwise the first selected item (or the first item).</summary>
        internal override void CollectData()
        {
            VolatileData.Clear();
            var selected = ListItems.Where(i => i.Selected).ToList();
            if (ListMode != GH_ValueListMode.CheckList)
                selected = selected.Take(1).DefaultIfEmpty(ListItems.FirstOrDefault()).Where(i => i != null).ToList();
            foreach (var item in selected) VolatileData.Append(item.Value, new GH_Path(0));
        }
    }

    public class GH_GradientControl
    {
        /// <summary>A fresh list of the preset gradients on each call.</summary>
        public static List<GH_Gradient> GradientPresets
        {
            get
            {
                Func<double[], Color[], GH_Gradient> g = (t, c) => new GH_Gradient(t, c);
                return new List<GH_Gradient>
                {
                    g(new[] { 0.0, 0.25, 0.5, 0.75, 1.0 }, new[] { Color.FromArgb(45, 51, 87), Color.FromArgb(75, 107, 169), Color.FromArgb(173, 203, 249), Color.FromArgb(254, 244, 84), Color.FromArgb(234, 126, 0) }),
                    g(new[] { 0.0, 1.0 }, new[] { Color.Black, Color.White }),
                    g(new[] { 0.0, 0.5, 1.0 }, new[] { Color.Red, Color.Yellow, Color.Green }),
                    g(new[] { 0.0, 0.25, 0.5, 0.75, 1.0 }, new[] { Color.Blue, Color.Cyan, Color.Lime, Color.Yellow, Color.Red }),
                    g(new[] { 0.0, 0.5, 1.0 }, new[] { Color.Blue, Color.White, Color.Red }),
                    g(new[] { 0.0, 0.33, 0.67, 1.0 }, new[] { Color.Black, Color.DarkRed, Color.Orange, Color.White }),
                    g(new[] { 0.0, 0.5, 1.0 }, new[] { Color.DarkGreen, Color.Beige, Color.SaddleBrown }),
                    g(new[] { 0.0, 1.0 }, new[] { Color.White, Color.Black }),
                    g(new[] { 0.0, 0.5, 1.0 }, new[] { Color.Cyan, Color.White, Color.Magenta }),
                    g(new[] { 0.0, 0.2, 0.4, 0.6, 0.8, 1.0 }, new[] { Color.Purple, Color.Blue, Color.Green, Color.Yellow, Color.Orange, Color.Red })
                };
            }
        }
    }
}
