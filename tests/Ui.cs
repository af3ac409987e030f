/*
 * Field reads a private instance field by reflection, which is how the tests reach designer
 * controls such as txt_path. Run builds the form with create on a new thread, calls whenShown from
 * its Shown event, and checks for other visible forms every 200 ms. Any exception from that thread
 * is thrown again on the test thread once it ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    // Runs a form's message loop on its own STA thread, closing every other form that opens
    // (message boxes, modal dialogs) and noting its text; returns those notes.
    static class Ui
    {
        public static T Field<T>(object owner, string name)
        {
            // A private field declared on a base type is not found, and a wrong name makes
            // GetField return null, so GetValue throws NullReferenceException.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        public static List<string> Run(Func<Form> create, Action<Form> whenShown)
        {
            var dialogs = new List<string>();
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    Form main = create();
                    var timer = new System.Windows.Forms.Timer { Interval = 200 };
                    timer.Tick += (s, e) =>
                    {
                        // ToList copies the forms first, because Close changes
                        // Application.OpenForms during the loop.
                        foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != main && f.Visible).ToList())
                        {
                            FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                            dialogs.Add(text == null ? form.GetType().Name : (string)text.GetValue(form));
                            form.Close();
                        }
                    };
                    timer.Start();
                    // whenShown must close main, directly or through what it clicks, or
                    // Application.Run never returns and the Join below fails after 60 seconds.
                    main.Shown += (s, e) => whenShown(main);
                    Application.Run(main);
                    timer.Dispose();
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(60000), "the form did not close");
            if (error != null)
                throw error;
            return dialogs;
        }
    }
}
