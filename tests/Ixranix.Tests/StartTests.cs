using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Ixranix.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowStartsWithEveryMenuItemReachingItsHandler()
        {
            using (var form = new Form1())
            {
                var menu = Priv.Get<MenuStrip>(form, "mainMenu");
                Assert.Equal(new[] { "File", "Data", "View", "Charts", "Maps", "Reports", "Tools", "Help" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text.Replace("&", "")));
                // A bare item must report no handler, or the check below could pass by default.
                Assert.False(HasClickHandler(new ToolStripMenuItem()));
                // Only leaves need a handler; items with drop-downs just open submenus.
                Assert.Empty(Leaves(menu.Items).Where(i => !HasClickHandler(i)).Select(i => i.Text.Replace("&", "")));

                var toolBarItem = Priv.Get<ToolStripMenuItem>(form, "ToolBarMenuItem");
                bool shown = toolBarItem.Checked;
                // The toolbar item must toggle its checked state on each click.
                toolBarItem.PerformClick();
                Assert.NotEqual(shown, toolBarItem.Checked);

                // The status bar shows the licence state: here, the engine's refusal.
                Assert.True(Form1.DataStore.ErrorFlag);
                Assert.Equal(Form1.DataStore.ErrorMsg, Priv.Get<ToolStripStatusLabel>(form, "statusLabel").Text);
            }
        }

        /// <summary>
        /// Recurses through every level; OfType skips separators and other non-menu items.
        /// </summary>
        private static IEnumerable<ToolStripMenuItem> Leaves(ToolStripItemCollection items)
        {
            foreach (ToolStripMenuItem item in items.OfType<ToolStripMenuItem>())
            {
                if (item.DropDownItems.Count == 0)
                    yield return item;
                foreach (ToolStripMenuItem leaf in Leaves(item.DropDownItems))
                    yield return leaf;
            }
        }

        private static bool HasClickHandler(ToolStripItem item)
        {
            // WinForms keeps Click handlers in Component.Events under the private static key
            // ClickEvent; this reflection breaks if the framework renames either member.
            object key = typeof(ToolStripItem).GetField("ClickEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var events = (EventHandlerList)typeof(Component).GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(item);
            return events[key] != null;
        }
    }
}
