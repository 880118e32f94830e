// Stand-in for DevExpress: not the vendor's code. Finds a control by ID anywhere in the control tree
// (exporters name the grid they export by ID).
using System.Web.UI;

namespace DevExpress.StandIn
{
    internal static class ControlSearch
    {
        public static Control FindById(Control from, string id)
        {
            if (string.IsNullOrEmpty(id) || from == null) return null;
            // Nearest first: each parent up from this control, searched with all its children.
            for (var c = from.Parent; c != null; c = c.Parent)
            {
                var found = Search(c, id);
                if (found != null) return found;
            }
            return null;
        }

        static Control Search(Control root, string id)
        {
            if (root.ID == id) return root;
            foreach (Control child in root.Controls)
            {
                var found = Search(child, id);
                if (found != null) return found;
            }
            return null;
        }
    }
}
