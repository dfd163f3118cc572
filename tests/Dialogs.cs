using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Answers the modal dialogs that a product call opens, in order, from inside their own
    /// message loop, so that no dialog is left to block a test.
    /// </summary>
    internal static class Dialogs
    {
        // Answers can open dialogs of their own; only the innermost call answers at a time.
        private static int depth;
        // A closed message box can stay listed as open for a while; it is never answered twice.
        private static readonly HashSet<Form> handled = new HashSet<Form>();

        /// <summary>
        /// Runs action. Each modal form that opens meanwhile goes to the next answer, which may
        /// work the form and returns the result that closes it (None when the answer closed it
        /// itself). Returns the caption and text of every dialog answered.
        /// </summary>
        public static List<string> Answer(Action action, params Func<Form, DialogResult>[] answers)
        {
            var seen = new List<string>();
            Exception failure = null;
            int level = ++depth;
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    if (level != depth)
                        return;
                    Form dialog = Application.OpenForms.Cast<Form>()
                        .FirstOrDefault(f => f.Modal && f.Visible && !handled.Contains(f));
                    if (dialog == null)
                        return;
                    handled.Add(dialog);
                    timer.Stop();
                    seen.Add(dialog.Text + "|" + string.Join("|", Texts(dialog)));
                    DialogResult result = DialogResult.Cancel;
                    try
                    {
                        Assert.True(seen.Count <= answers.Length, "unexpected dialog: " + seen.Last());
                        result = answers[seen.Count - 1](dialog);
                    }
                    catch (Exception ex)
                    {
                        // Thrown out of a message loop it would be lost; it is rethrown below.
                        failure = failure ?? ex;
                    }
                    // A dialog is closed through its own button where it has one, as a user would.
                    // Mono's message box gives its No button the Cancel result, so the text decides first.
                    Button button = dialog.Controls.OfType<Button>().FirstOrDefault(b => b.Text == result.ToString())
                        ?? dialog.Controls.OfType<Button>().FirstOrDefault(b => b.DialogResult == result);
                    if (button != null)
                        button.PerformClick();
                    else if (result != DialogResult.None)
                        dialog.DialogResult = result;
                    timer.Start();
                };
                timer.Start();
                try
                {
                    action();
                }
                finally
                {
                    depth--;
                }
            }
            if (failure != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
            Assert.Equal(answers.Length, seen.Count);
            return seen;
        }

        public static Func<Form, DialogResult> Reply(DialogResult result)
        {
            return f => result;
        }

        // A message box keeps its text in a private string field rather than in a control.
        private static IEnumerable<string> Texts(Form form)
        {
            foreach (Control control in form.Controls)
                yield return control.Text;
            for (Type t = form.GetType(); t != typeof(Form); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.FieldType == typeof(string) && field.GetValue(form) is string text)
                        yield return text;
                }
            }
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "solvitro-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public static object Call(object owner, string name, params object[] args)
        {
            Type type = owner as Type ?? owner.GetType();
            MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length);
            return method.Invoke(owner is Type ? null : owner, args);
        }
    }
}
