/*
 * Hosts controls on a visible form and feeds them input by invoking their non-public On...
 * handlers through reflection, without real window messages. Show must be called first so the
 * controls have a form and have painted. Down, Move, Up, Click, Type and KeyUp then go through
 * Call, and Field reads private fields. The assembly attribute runs tests one at a time, so tests
 * do not run at the same time while using static state such as the translation table, or while
 * showing forms and pumping messages.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EMR.Winform.Tests
{
    /// <summary>
    /// Shows controls on a form and gives them input through their own mouse and key handlers.
    /// </summary>
    internal static class Ui
    {
        public static Form Show(params Control[] controls)
        {
            // A fixed 1000 by 700 client area, placed at the screen origin.
            var form = new Form { ClientSize = new Size(1000, 700), StartPosition = FormStartPosition.Manual, Location = Point.Empty };
            form.Controls.AddRange(controls);
            form.Show();
            // Pumps pending messages and then forces a paint, so the first paint has run before
            // the caller sends input.
            Application.DoEvents();
            form.Refresh();
            return form;
        }

        /// <summary>
        /// Searches from the runtime type up through its base types, looking only at the members
        /// declared at each level, so a derived override is found before the base method. The first
        /// method whose name and parameter count match is invoked. Argument types are not compared.
        /// If nothing matches it throws MissingMethodException. An exception from the invoked
        /// method arrives wrapped in TargetInvocationException.
        /// </summary>
        public static object Call(object target, string method, params object[] args)
        {
            var type = target.GetType();
            while (type != null)
            {
                foreach (var info in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (info.Name == method && info.GetParameters().Length == args.Length)
                    {
                        return info.Invoke(target, args);
                    }
                }
                type = type.BaseType;
            }
            throw new MissingMethodException(target.GetType().Name, method);
        }

        /// <summary>
        /// Walks up the base types until one declares a non-public instance field with this name,
        /// then reads it from the target and casts it to T.
        /// </summary>
        public static T Field<T>(object target, string name)
        {
            var type = target.GetType();
            while (type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic) == null)
            {
                type = type.BaseType;
            }
            return (T)type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        public static void Down(Control control, int x, int y, MouseButtons button = MouseButtons.Left)
        {
            // Down and Up report one click, while Move reports none. The wheel delta is always 0.
            Call(control, "OnMouseDown", new MouseEventArgs(button, 1, x, y, 0));
        }

        public static void Move(Control control, int x, int y, MouseButtons button = MouseButtons.Left)
        {
            Call(control, "OnMouseMove", new MouseEventArgs(button, 0, x, y, 0));
        }

        public static void Up(Control control, int x, int y, MouseButtons button = MouseButtons.Left)
        {
            Call(control, "OnMouseUp", new MouseEventArgs(button, 1, x, y, 0));
        }

        /// <summary>
        /// A left click as the window system reports it: down, up, click and mouse click.
        /// </summary>
        public static void Click(Control control, int x, int y)
        {
            var e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
            Call(control, "OnMouseDown", e);
            Call(control, "OnMouseUp", e);
            Call(control, "OnClick", e);
            Call(control, "OnMouseClick", e);
            Application.DoEvents();
        }

        public static void Type(Control control, string text)
        {
            foreach (var c in text)
            {
                // Each character becomes its own KeyPress, with no KeyDown or KeyUp around it.
                Call(control, "OnKeyPress", new KeyPressEventArgs(c));
            }
        }

        public static void KeyUp(Control control, Keys key)
        {
            Call(control, "OnKeyUp", new KeyEventArgs(key));
        }

        public static bool CommandKey(Control control, Keys key)
        {
            var message = new Message();
            // Passes an empty Message together with the key, and returns ProcessCmdKey's result.
            return (bool)Call(control, "ProcessCmdKey", message, key);
        }
    }
}
