using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Infralution.Controls.VirtualTree;

// What the tests of the shell's and the analyzer's windows share: their private fields, the cells
// of their tree grids, and the answers to their dialogs.
public static class TestWindows
{
    // Runs body on its own STA thread (the analyzer's windows live there) and fails when it does
    // not end within the time, e.g. because a message box waits.
    public static void RunUi(Action body, int seconds = 60)
    {
        Exception error = null;
        Thread thread = new Thread(() =>
        {
            try { body(); }
            catch (Exception ex) { error = ex; }
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.IsBackground = true;
        thread.Start();
        if (!thread.Join(seconds * 1000))
            throw new TimeoutException("the analyzer did not finish within " + seconds + " s");
        if (error != null)
            throw new Exception(error.Message, error);
    }

    // a private field (or a static one, of a type), e.g. Field<SummaryView>(form, "summaryView")
    public static T Field<T>(object owner, string name)
    {
        for (Type type = owner as Type ?? owner.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            if (field != null)
                return (T)field.GetValue(owner is Type ? null : owner);
        }
        throw new MissingFieldException(owner.ToString(), name);
    }

    // the text a tree-grid cell shows (GetBinding, then GetCellData, as the grid paints it)
    public static string Cell(VirtualTree tree, Row row, string column)
    {
        object binding = typeof(VirtualTree).GetMethod("BindingOf", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, new object[] { row });
        CellData data = (CellData)typeof(VirtualTree).GetMethod("CellDataOf", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, new object[] { row, Col(tree, column), binding });
        return data.Value == null ? "" : string.Format(data.Format ?? "{0}", data.Value);
    }

    public static Column Col(VirtualTree tree, string name)
    {
        foreach (Column column in tree.Columns)
            if (column.Name == name)
                return column;
        throw new ArgumentException(name);
    }

    // runs an action that shows a message box and returns the box's text (closing it when its
    // modal loop on this thread is idle; no timer: Mono's X11 timers race with other window threads)
    public static string MessageOf(Action action)
    {
        string text = null;
        Thread thread = Thread.CurrentThread;
        EventHandler idle = delegate
        {
            if (Thread.CurrentThread != thread || text != null)
                return;
            foreach (Form open in Application.OpenForms)
            {
                if (open.GetType().Name != "MessageBoxForm" || !open.Visible)
                    continue;
                FieldInfo field = open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                text = field == null ? open.Text : (string)field.GetValue(open);
                open.Close();
                return;
            }
        };
        WhileIdle(idle, action);
        return text;
    }

    // Answers the modal dialogs that an action opens on this thread, in their order, as a user
    // does: an answer that is a button's text clicks it, else it is typed as a file dialog's file
    // name and opened or saved.
    public static void Answer(Action action, params string[] answers)
    {
        Queue<string> queue = new Queue<string>(answers);
        EventHandler idle = delegate
        {
            foreach (Form open in new List<Form>(Application.OpenForms.Cast<Form>()))
            {
                if (queue.Count == 0 || !open.Visible || !open.Modal)
                    continue;
                Button button = Descendants(open).OfType<Button>().FirstOrDefault(b => b.Visible && b.Text.Replace("&", "") == queue.Peek());
                ComboBox name = Descendants(open).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                if (button == null && name != null)
                {
                    name.Text = queue.Peek();
                    button = Descendants(open).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save");
                }
                if (button != null)
                {
                    queue.Dequeue();
                    button.PerformClick();
                    return;
                }
            }
        };
        WhileIdle(idle, action);
        Xunit.Assert.Equal(new string[0], queue.ToArray());
    }

    // runs an action with a handler of the idle times of its modal loops
    static void WhileIdle(EventHandler idle, Action action)
    {
        Application.Idle += idle;
        try
        {
            action();
        }
        finally
        {
            Application.Idle -= idle;
        }
    }

    static IEnumerable<Control> Descendants(Control control)
    {
        foreach (Control child in control.Controls)
        {
            yield return child;
            foreach (Control descendant in Descendants(child))
                yield return descendant;
        }
    }
}
